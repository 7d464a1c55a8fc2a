/*
 * Describes one object type that scripts can use: its name, the variables and functions it
 * exposes, its constants, and a DataType built from the definition itself. Process looks up
 * members here by string. FindFunction matches the full name when a script calls an object
 * function, and FindVariable matches the name when a script reads or writes an object variable.
 */
using System.Collections.Generic;

namespace ScriptLanguage.Shared
{
    public class ScriptObjectDefinition
    {

        /// <summary>
        /// The lists are kept as the same references the caller passes, not copies, so later
        /// changes to them show through the properties.
        /// </summary>
        public ScriptObjectDefinition(string name, List<VariableDefinition> variables, List<Function> functions, List<ConstantDefinition> constants)
        {
            this.name = name;
            this.variables = variables;
            this.functions = functions;
            this.constants = constants;


            // Runs last, after name and the lists are assigned, because it is handed this
            // definition.
            this.dataType = Shared.DataType.CreateObjectDataType(this);
        }
        public string Name
        {
            get
            {
                return name;
            }
        }

        public DataType DataType
        {
            get
            {
                return dataType;
            }
        }

        public List<Function> Functions
        {
            get
            {
                return functions;
            }
        }

        public List<VariableDefinition> Variables
        {
            get
            {
                return variables;
            }
        }

        public List<ConstantDefinition> Constants
        {
            get
            {
                return constants;
            }
        }


        /// <summary>
        /// Linear, case-sensitive match on FullName. The first match wins, and null means no
        /// function has that full name.
        /// </summary>
        public Function FindFunction(string fullName)
        {
            for (int i = 0; i < functions.Count; ++i)
            {
                if (functions[i].FullName.Equals(fullName))
                    return functions[i];
            }

            return null;
        }

        /// <summary>
        /// Same search as FindFunction but on Name. Process turns a null result into a
        /// RuntimeError.
        /// </summary>
        public VariableDefinition FindVariable(string name)
        {
            for (int i = 0; i < variables.Count; ++i)
            {
                if (variables[i].Name.Equals(name))
                    return variables[i];
            }

            return null;
        }

        private string name;
        private DataType dataType;
        /// <summary>
        /// Field initializers run before the constructor body, so these empty lists are replaced by
        /// the constructor's arguments.
        /// </summary>
        private List<VariableDefinition> variables = new List<VariableDefinition>();
        private List<Function> functions = new List<Function>();
        private List<ConstantDefinition> constants = new List<ConstantDefinition>();


    }
}
