/*
 * Drives the script language through ScriptLanguageUtils: the built-in self test, a syntax error
 * in a program file read from a temporary Resources folder, compiled programs whose int result is
 * checked, and runtime errors that must answer null. Log output is collected with CaptureLog, so
 * tests can assert on the messages the engine logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ScriptLanguage;
using ScriptLanguage.Libraries;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using UnityEngine;
using Xunit;

// The script language keeps one parser and one process for every caller; the log is the engine's.
[Collection("Engine")]
public class ScriptLanguageTests
{
	/// <summary>
	/// Subscribes to the engine log only while action runs and unsubscribes in finally, even if
	/// action throws. The lock guards the list against messages arriving on another thread.
	/// </summary>
	static List<string> CaptureLog(Action action)
	{
		var lines = new List<string>();
		Application.LogCallback handler = (condition, stackTrace, type) => { lock (lines) lines.Add(condition); };
		Application.logMessageReceived += handler;
		try { action(); }
		finally { Application.logMessageReceived -= handler; }
		return lines;
	}

	[Fact]
	public void SelfTestRunsTestProgramAndLogsOk()
	{
		// The self test is found by its type name in the assembly holding ScriptLanguageUtils and
		// invoked as a static method with no arguments.
		var test = typeof(ScriptLanguageUtils).Assembly.GetType("ScriptLanguage.TestScriptLanguage").GetMethod("Test");

		var log = CaptureLog(() => test.Invoke(null, null));

		Assert.Contains("TestScriptLanguage.Test() OK!", log);
	}

	[Fact]
	public void SyntaxErrorIsLoggedWithIdLineAndColumnAndGetProgramAnswersNull()
	{
		string folder = Path.Combine(Path.GetTempPath(), "script-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "Programs"));
		File.WriteAllText(Path.Combine(folder, "Programs", "BrokenProgram.txt"), "int main()\n{\n\tint x = 1\n  return x;\n}\n");
		string resources = UnityPlayer.ResourcesFolder;
		// GetProgram reads the program by id from this folder; the previous ResourcesFolder is
		// restored in finally.
		UnityPlayer.ResourcesFolder = folder;
		try
		{
			ProgramDefinition program = null;
			var log = CaptureLog(() => program = ScriptLanguageUtils.GetProgram("BrokenProgram", StandardLibrary.GetStandardObjectDefinitions()));

			Assert.Null(program);
			Assert.Contains("BrokenProgram [4, 3] Expected ,", log);
		}
		finally
		{
			UnityPlayer.ResourcesFolder = resources;
			Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// Traced results: the loop adds 0+1+2+3 = 6 and the while adds 10 three times, giving 36. Then
	/// a = 3.5 and b = 3, since 3.5 is truncated into an int, so 35 + 3 = 38. The true comparisons
	/// add 1+2+16+32 = 51. Finally, Clamp(12, 0, 10) gives 10, so s is "n10".
	/// </summary>
	[Theory]
	[InlineData("int fib(int n) { if (n < 2) { return n; } return fib(n - 1) + fib(n - 2); } int f() { return fib(10); }", 55)]
	[InlineData("int f() { int s = 0; for (int i = 0; i < 4; i++) { s += i; } int j = 3; while (j > 0) { s = s + 10; j--; } return s; }", 36)]
	[InlineData("int f() { float a = 7.0 / 2; int b = 7 / 2.0; return (a * 10) + b; }", 38)]
	[InlineData("int f() { int r = 0; if (1 < 2) { r += 1; } if (2 <= 2) { r += 2; } if (3 > 3) { r += 4; } if (2 >= 3) { r += 8; } if (\"a\" != \"b\") { r += 16; } if (-1 == 0 - 1) { r += 32; } return r; }", 51)]
	[InlineData("int f() { string s = \"n\" + ItoS(Clamp(12, 0, 10)); if (s == \"n10\") { return 1; } return 0; }", 1)]
	public void ProgramsFollowTheLanguageRules(string source, int expected)
	{
		ProgramDefinition program = ScriptLanguageUtils.CompileProgram("rules", source, StandardLibrary.GetStandardObjectDefinitions());

		// Functions are addressed by return type, '#', name and parameter list, as in "int#f()".
		Variable result = ScriptLanguageUtils.CallFunction(program, "int#f()", new Variable[0]);

		Assert.Equal(expected, result.GetInt());
	}

	[Theory]
	[InlineData("int f() { int zero = 0; return 1 / zero; }")]
	[InlineData("int f() { int a = 0; while (1) { a++; } return a; }")]
	public void RuntimeErrorAnswersNullWithTraceAndTheNextCallStillRuns(string source)
	{
		// No object definitions are passed, since neither faulty program calls a library function.
		ProgramDefinition program = ScriptLanguageUtils.CompileProgram("faulty", source, null);
		Variable result = null;

		var log = CaptureLog(() => result = ScriptLanguageUtils.CallFunction(program, "int#f()", new Variable[0]));

		Assert.Null(result);
		// The division by zero and the endless loop are both expected to end as a logged runtime
		// error naming function f.
		Assert.Contains(log, line => line.StartsWith("Runtime error: ") && line.Contains("Function: f Type: FUNCTION_INTERNAL"));
		// A new program compiled after the failure must still run, showing the shared process was
		// left usable.
		ProgramDefinition other = ScriptLanguageUtils.CompileProgram("other", "int f() { return 7; }", null);
		Assert.Equal(7, ScriptLanguageUtils.CallFunction(other, "int#f()", new Variable[0]).GetInt());
	}
}
