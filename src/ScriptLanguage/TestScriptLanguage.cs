/*
 * Smoke-tests the whole pipeline. It loads the program named TestProgram with the standard
 * library's object definitions and calls int#main(TestClass) with a new TestClass. It logs success
 * only when the call returns the int 314.
 */
using UnityEngine;

using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using ScriptLanguage.Libraries;


namespace ScriptLanguage
{
    class TestScriptLanguage
    {

	    public TestScriptLanguage()
	    {
	    }	

	    public static void Test()
	    {
            ProgramDefinition pd = ScriptLanguageUtils.GetProgram("TestProgram", StandardLibrary.GetStandardObjectDefinitions());

            if (pd != null)
            {
                Variable ret = ScriptLanguageUtils.CallFunction(pd, "int#main(TestClass)", new Variable[] {
                new Variable(new TestClass())});
                // A null result is reported as a failure, just like a wrong value.
                if (ret == null || ret.GetInt() != 314)
                {
                    Debug.LogError("Invalid return value in int#main() call, expected 314 but got " + (ret != null ? ret.GetInt().ToString() : "null"));
                }
                else
                {
                    Debug.Log("TestScriptLanguage.Test() OK!");
                }

             }
             else
             {
                 Debug.LogError("No TestProgram found");
             }
	    }

    }
}
