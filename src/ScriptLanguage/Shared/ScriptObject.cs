using ScriptLanguage.VirtualMachine;

namespace ScriptLanguage.Shared
{
    /// <summary>
    /// A C# object that scripts can use: its definition lists the variables and functions the
    /// script sees, and these calls serve them by their short names.
    /// </summary>
    public interface ScriptObject
    {
        ScriptObjectDefinition GetScriptObjectDefinition();
        /// <summary>
        /// The arguments are the current frame's slots 0..n-1 (stack.GetVarInt(0) ...).
        /// </summary>
        void CallFunction(string name, Process process, Stack stack, Variable returnValue);
        void GetVariableValue(string name, Variable returnValue);
        void SetVariableValue(string name, Variable value);
    }
}
