/*
 * Exposes a script-visible object type with one integer variable, number, which starts at 33.
 * GetStaticDefinition builds the shared ScriptObjectDefinition once and caches it in a static
 * field. GetScriptObjectDefinition returns that field, so it is null until GetStaticDefinition has
 * run. Script reads and writes go through GetVariableValue and SetVariableValue, which both act on
 * number.
 */
using System.Collections.Generic;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;

namespace ScriptLanguage.Libraries
{
    public class TestClass2 : ScriptObject
    {
        private static ScriptObjectDefinition staticDefinition = null;
		private int number = 33;

        public static ScriptObjectDefinition GetStaticDefinition(List<ScriptObjectDefinition> scriptObjectDefinitions)
        {
            if (staticDefinition == null)
            {
                List<VariableDefinition> vars = new List<VariableDefinition>();
                List<Function> funcs = new List<Function>();
                List<ConstantDefinition> constants = new List<ConstantDefinition>();

                vars.Add(new VariableDefinition(DataType.DataTypeInt, "number", false));
                staticDefinition = new ScriptObjectDefinition("TestClass2", vars, funcs, constants);
            }
            return staticDefinition;
        }

        public ScriptObjectDefinition GetScriptObjectDefinition()
        {
            return TestClass2.staticDefinition;
        }

        public void CallFunction(string name, Process process, Stack stack, Variable returnValue)
        {

        }

		public void GetVariableValue(string name, Variable returnValue)
		{
			// Every name reads number, because the definition declares no other variable.
			returnValue.SetInt(number);
		}

		public void SetVariableValue(string name, Variable value)
		{
			number = value.GetInt();
		}
	}
}
