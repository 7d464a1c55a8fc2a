/*
 * Holds a named constant of type int, float or string. Each constructor sets the type and fills
 * only the matching value field. The other getters return their field defaults (0, 0f or null), so
 * a caller should check Type before reading a value. Print renders the constant as one indented
 * line of text.
 */
namespace ScriptLanguage.Shared
{
    public class ConstantDefinition
    {
        private DataType type;
        private string name;

        private float valFloat;
        private int valInteger;
        private string valString;

        public ConstantDefinition(string name, int value)
        {
            this.name = name;
            type = DataType.DataTypeInt;

            valInteger = value;
        }

        public ConstantDefinition(string name, float value)
        {
            this.name = name;
            type = DataType.DataTypeFloat;

            valFloat = value;
        }

        public ConstantDefinition(string name, string value)
        {
            this.name = name;
            type = DataType.DataTypeString;

            valString = value;
        }

        public DataType Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return name; }
        }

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

        public string Print(int n)
        {
            string res = string.Empty;
            // Indentation is four spaces per level, so n = 2 gives eight spaces.
            for (int i = 0; i < n; i++)
            {
                res += "    ";
            }

            // The switch reads the enum held by the DataType. A type outside these three cases
            // adds nothing after the indent, so the result is only the indentation, with no
            // newline.
            switch (Type.Type)
            {
                case DataType.DataTypeEnum.TYPE_INT:
                    {
                        res += string.Format("Constant int: {0}\n", GetInt());
                    }
                    break;
                case DataType.DataTypeEnum.TYPE_FLOAT:
                    {
                        res += string.Format("Constant float: {0}\n", GetFloat());
                    }
                    break;
                case DataType.DataTypeEnum.TYPE_STRING:
                    {
                        res += string.Format("Constant string: {0}\n", GetString());
                    }
                    break;
            }

            return res;
        }
    }
}
