/*
 * Declares a named, typed variable with a read-only flag, as listed in an object definition.
 * Process finds it by Name and uses its DataType to create the Variable that a script object then
 * fills in.
 */
using System;

namespace ScriptLanguage.Shared
{
    public class VariableDefinition
    {
        /// <summary>
        /// readOnly is false unless the caller passes true.
        /// </summary>
        public VariableDefinition(DataType type, string name, bool readOnly = false)
        {
            this.type = type;
            this.name = name;
            this.readOnly = readOnly;
        }

        public DataType Type
        {
            get
            {
                return type;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public bool Readonly
        {
            get
            {
                return this.readOnly;
            }
        }

        /// <summary>
        /// Indents four spaces per level and spells out the type. A type outside the four cases
        /// leaves the type text empty, for example "Name: x, Data Type: ".
        /// </summary>
        public string Print(int n)
        {
            string tabs = string.Empty;
            for (int i = 0; i < n; ++i)
                tabs += "    ";
            string typeStr = string.Empty;
            switch (Type.Type)
            {
                case DataType.DataTypeEnum.TYPE_INT:
                    typeStr = "int";
                    break;
                case DataType.DataTypeEnum.TYPE_FLOAT:
                    typeStr = "float";
                    break;
                case DataType.DataTypeEnum.TYPE_STRING:
                    typeStr = "string";
                    break;
                case DataType.DataTypeEnum.TYPE_OBJECT:
                    typeStr = "object";
                    break;

            }
            tabs += string.Format("Name: {0}, Data Type: {1}\n", Name, typeStr);

            return tabs;
        }

        private DataType type;
        private string name;
        private bool readOnly;
    }
}
