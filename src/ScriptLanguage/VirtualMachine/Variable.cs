using ScriptLanguage.Shared;

namespace ScriptLanguage.VirtualMachine
{
    /// <summary>
    /// One value passed between C# and scripts. Type is fixed when the variable is made; the
    /// setters store the value without changing it, and each getter reads its own field.
    /// </summary>
    public class Variable
    {
        private DataType type;
        private int valInt;
        private float valFloat;
        private string valString = string.Empty;
        private ScriptObject valObject;

        public Variable(DataType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Typed by the object's definition, or as null when there is no object.
        /// </summary>
        public Variable(ScriptObject value)
        {
            type = value != null ? value.GetScriptObjectDefinition().DataType : DataType.DataTypeObjectNull;
            valObject = value;
        }

        public DataType Type
        {
            get { return type; }
        }

        public int GetInt()
        {
            return valInt;
        }

        public void SetInt(int value)
        {
            valInt = value;
        }

        public float GetFloat()
        {
            return valFloat;
        }

        public void SetFloat(float value)
        {
            valFloat = value;
        }

        public string GetString()
        {
            return valString;
        }

        public void SetString(string value)
        {
            valString = value;
        }

        public ScriptObject GetObject()
        {
            return valObject;
        }

        public void SetObject(ScriptObject value)
        {
            valObject = value;
        }

        /// <summary>
        /// A copy with the same type and values.
        /// </summary>
        public Variable Clone()
        {
            return (Variable)MemberwiseClone();
        }
    }
}
