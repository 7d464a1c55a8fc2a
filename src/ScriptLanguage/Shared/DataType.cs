namespace ScriptLanguage.Shared
{
    /// <summary>
    /// A script data type. The built-in types are shared instances and every object definition
    /// makes its own, so types are compared by reference. Name is the type's keyword in scripts
    /// ("int", "float", "string", "void") or the object definition's name.
    /// </summary>
    public class DataType
    {
        public enum DataTypeEnum
        {
            TYPE_INT,
            TYPE_FLOAT,
            TYPE_STRING,
            TYPE_OBJECT,
            TYPE_VOID,
        }

        public static readonly DataType DataTypeInt = new DataType(DataTypeEnum.TYPE_INT, "int");
        public static readonly DataType DataTypeFloat = new DataType(DataTypeEnum.TYPE_FLOAT, "float");
        public static readonly DataType DataTypeString = new DataType(DataTypeEnum.TYPE_STRING, "string");
        /// <summary>
        /// The type of the null literal: an object type, so null compares with any object.
        /// </summary>
        public static readonly DataType DataTypeObjectNull = new DataType(DataTypeEnum.TYPE_OBJECT, "null");
        public static readonly DataType DataTypeVoid = new DataType(DataTypeEnum.TYPE_VOID, "void");

        private DataTypeEnum type;
        private string name;

        private DataType(DataTypeEnum type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public static DataType CreateObjectDataType(ScriptObjectDefinition definition)
        {
            return new DataType(DataTypeEnum.TYPE_OBJECT, definition.Name);
        }

        public DataTypeEnum Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
