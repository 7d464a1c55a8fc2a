/*
 * Holds one literal from a compiled program as an int, a float or a string, and records which in
 * Type. Process reads constant-table entries through the typed getters when an instruction pushes
 * a literal or needs a function or variable name.
 */
namespace ScriptLanguage.Shared
{
    public class SymbolConstant
    {
        public SymbolConstant(int value)
        {
            type = DataType.DataTypeInt;
            valInteger = value;
        }

        public SymbolConstant(float value)
        {
            type = DataType.DataTypeFloat;
            valFloat = value;
        }

        public SymbolConstant(string value)
        {
            type = DataType.DataTypeString;
            valString = value;
        }

        public DataType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// The getters do not check Type. Reading the wrong kind returns that field's default: 0,
        /// 0.0 or null.
        /// </summary>
        public int GetInt()
        {
            return valInteger;
        }

        public float GetFloat()
        {
            return valFloat;
        }

        public string GetString()
        {
            return valString;
        }

        /// <summary>
        /// Indents by four spaces per level. For example, Print(1) on the int 7 gives four spaces,
        /// then "Constant int: 7" and a newline.
        /// </summary>
        public string Print(int n)
        {
            string tabs = string.Empty;
            for (int i = 0; i < n; ++i)
                tabs += "    ";
            switch (Type.Type)
            {
                case DataType.DataTypeEnum.TYPE_INT:
                    tabs += string.Format("Constant int: {0}\n", GetInt());
                    break;
                case DataType.DataTypeEnum.TYPE_FLOAT:
                    tabs += string.Format("Constant float: {0}\n", GetFloat());
                    break;
                case DataType.DataTypeEnum.TYPE_STRING:
                    tabs += string.Format("Constant string: {0}\n", GetString());
                    break;
            }

            return tabs;
        }

        /// <summary>
        /// Only the field matching the constructor used is set; the other two keep their defaults.
        /// </summary>
        private DataType type;
        private float valFloat;
        private int valInteger;
        private string valString;


    }
}
