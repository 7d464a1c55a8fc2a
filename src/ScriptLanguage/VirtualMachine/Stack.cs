using System.Collections.Generic;
using ScriptLanguage.Shared;

namespace ScriptLanguage.VirtualMachine
{
    /// <summary>
    /// The virtual machine's value stack and its stack of function frames. A frame holds the
    /// called function's variable slots (arguments first) and the caller to return to, so a
    /// C# function called from a script can run another script call on the same stack.
    /// </summary>
    public class Stack
    {
        public struct InfoStackFunctions
        {
            /// <summary>
            /// The caller to return to (null for a call made from C#) and its offset.
            /// </summary>
            public Function function;
            public int instruction;
            public Variable[] variables;
        }

        private List<Variable> values = new List<Variable>();
        private List<InfoStackFunctions> functionCalls = new List<InfoStackFunctions>();

        public Stack()
        {
        }

        public void Clear()
        {
            values.Clear();
            functionCalls.Clear();
        }

        /// <summary>
        /// Pushes a copy. A void value is not pushed: void calls leave nothing to pop.
        /// </summary>
        public void PushVariable(Variable variable)
        {
            if (variable.Type == DataType.DataTypeVoid)
                return;
            values.Add(variable.Clone());
        }

        public Variable PopVariable()
        {
            Variable variable = values[values.Count - 1];
            values.RemoveAt(values.Count - 1);
            return variable;
        }

        public void PushInt(int value)
        {
            Variable variable = new Variable(DataType.DataTypeInt);
            variable.SetInt(value);
            values.Add(variable);
        }

        public int PopInt()
        {
            return PopVariable().GetInt();
        }

        public void PushFloat(float value)
        {
            Variable variable = new Variable(DataType.DataTypeFloat);
            variable.SetFloat(value);
            values.Add(variable);
        }

        public float PopFloat()
        {
            return PopVariable().GetFloat();
        }

        public void PushString(string value)
        {
            Variable variable = new Variable(DataType.DataTypeString);
            variable.SetString(value);
            values.Add(variable);
        }

        public string PopString()
        {
            return PopVariable().GetString();
        }

        public void PushObject(ScriptObject value)
        {
            values.Add(new Variable(value));
        }

        public ScriptObject PopObject()
        {
            return PopVariable().GetObject();
        }

        public void Duplicate()
        {
            values.Add(values[values.Count - 1].Clone());
        }

        public void Pop()
        {
            values.RemoveAt(values.Count - 1);
        }

        public void IncrementInt()
        {
            Variable top = values[values.Count - 1];
            top.SetInt(top.GetInt() + 1);
        }

        public void DecrementInt()
        {
            Variable top = values[values.Count - 1];
            top.SetInt(top.GetInt() - 1);
        }

        public int GetNumberOfElementsInStack()
        {
            return values.Count;
        }

        public int GetFunctionCallStackSize()
        {
            return functionCalls.Count;
        }

        /// <summary>
        /// Opens a frame of at least numberOfVariables slots and moves the numberOfParameters
        /// arguments (pushed first to last) from the value stack into slots 0..n-1.
        /// </summary>
        public void PushFunctionCall(int numberOfParameters, int numberOfVariables, Function function, int instruction)
        {
            InfoStackFunctions info = new InfoStackFunctions();
            info.function = function;
            info.instruction = instruction;
            info.variables = new Variable[numberOfVariables > numberOfParameters ? numberOfVariables : numberOfParameters];
            for (int i = numberOfParameters - 1; i >= 0; i--)
            {
                info.variables[i] = PopVariable();
            }
            functionCalls.Add(info);
        }

        public void PopFunctionCall()
        {
            functionCalls.RemoveAt(functionCalls.Count - 1);
        }

        public InfoStackFunctions GetLastFunctionCall()
        {
            return functionCalls[functionCalls.Count - 1];
        }

        /// <summary>
        /// Frame i from the bottom; an index with no frame gives an empty entry.
        /// </summary>
        public InfoStackFunctions GetFunctionCall(int i)
        {
            if (i < 0 || i >= functionCalls.Count)
                return new InfoStackFunctions();
            return functionCalls[i];
        }

        private Variable PrvSlot(int slot)
        {
            Variable[] variables = functionCalls[functionCalls.Count - 1].variables;
            if (variables[slot] == null)
                variables[slot] = new Variable(DataType.DataTypeVoid);
            return variables[slot];
        }

        public int GetVarInt(int slot)
        {
            return PrvSlot(slot).GetInt();
        }

        public float GetVarFloat(int slot)
        {
            return PrvSlot(slot).GetFloat();
        }

        public string GetVarString(int slot)
        {
            return PrvSlot(slot).GetString();
        }

        public ScriptObject GetVarObject(int slot)
        {
            return PrvSlot(slot).GetObject();
        }

        public void SetVarInt(int slot, int value)
        {
            PrvSlot(slot).SetInt(value);
        }

        public void SetVarFloat(int slot, float value)
        {
            PrvSlot(slot).SetFloat(value);
        }

        public void SetVarString(int slot, string value)
        {
            PrvSlot(slot).SetString(value);
        }

        public void SetVarObject(int slot, ScriptObject value)
        {
            PrvSlot(slot).SetObject(value);
        }
    }
}
