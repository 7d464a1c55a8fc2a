/*
 * Loads, compiles, caches and runs script programs. GetProgram looks up an id in a static cache.
 * On a miss it loads the text from the Unity resource Programs/<id>, compiles it through
 * CompileProgram, and caches the result only when compilation succeeded. One static parser, code
 * generator and process are shared by all calls, and each call reconfigures them before use.
 */
using System.Collections.Generic;
using UnityEngine;
using ScriptLanguage.Libraries;
using ScriptLanguage.Shared;
using ScriptLanguage.Compiler;
using ScriptLanguage.VirtualMachine;

namespace ScriptLanguage
{
public class ScriptLanguageUtils {

    private static Dictionary<string, ProgramDefinition> programsCache = new Dictionary<string, ProgramDefinition>();
    private static Parser parser = new Parser();
    private static CodeGenerator codeGenerator = new CodeGenerator();
    private static Process process = new Process();

    public static void ClearCache()
    {
        programsCache.Clear();
    }
    public static ProgramDefinition GetProgram(string id, List<ScriptObjectDefinition> externalObjectDefinitions)
    {
        // A cached program keeps the external definitions from its first successful load, and the
        // list passed now is not used.
        if (programsCache.ContainsKey(id))
            return programsCache[id];

        TextAsset source = Resources.Load<TextAsset>("Programs/" + id);
        if (source == null)
        {
            Debug.LogError("Missing program: " + id);
            return null;
        }

        ProgramDefinition programDefinition = CompileProgram(id, source.text, externalObjectDefinitions);
		// Failed compiles are not cached, so the next request for the same id reloads, recompiles
		// and logs the errors again.
		if (programDefinition != null)
        {
			programsCache.Add (id, programDefinition);
		}

		return programDefinition;
    }

    public static ProgramDefinition CompileProgram(string id, string program, List<ScriptObjectDefinition> externalObjectDefinitions)
    {
        List<ParserError> errors = new List<ParserError>();
        SyntTree syntTree = null;

        // The shared parser must receive the source, the external object definitions and the
        // standard functions before GenSyntTree runs.
        parser.SetProgram(program);
		parser.SetExternalsObjectsDefinitions (externalObjectDefinitions);
        parser.SetExternalsFunctions(StandardLibrary.GetStandardFunctions());

        // Perform syntactic analysis.
        if (parser.GenSyntTree(out syntTree, ref errors))
        {
            // if there are no errors, start generating code
            return codeGenerator.GenerateCode(syntTree, id);
        }
        else
        {
            // there are errors so show them
            foreach (ParserError err in errors)
            {
                // Each error is logged as "id [line, column] message", and the method then returns
                // null.
                Debug.LogError(string.Format("{0} [{1}, {2}] {3}", id, err.line, err.column, err.Message));
            }
        }

        return null;
    }

    public static Variable CallFunction(ProgramDefinition programDefinition, string functionName, Variable[] parameters)
    {
        // The shared process is initialised with this program and the standard functions before
        // every call.
        process.Init(programDefinition, StandardLibrary.GetStandardFunctions());
        return process.CallFunction(functionName, parameters, 9999);
    }

    public static Variable CallFunction(ProgramDefinition programDefinition, Function function, params Variable[] parameters)
    {
        process.Init(programDefinition, StandardLibrary.GetStandardFunctions());
        return process.CallFunction(function, parameters, 9999);
    }
}
}
