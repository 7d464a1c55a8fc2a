/*
 * Supplies the script runtime's built-in native functions and object definitions, each built once
 * on first request and cached in static lists. GetStandardFunctions turns signature strings into
 * Function entries bound to the static handlers and passes along the object definition list.
 * GetStandardObjectDefinitions adds TestClass2's definition before TestClass's is built, so the
 * list handed to TestClass already contains it. Each handler reads its arguments from the stack by
 * position and writes any result into returnValue. TestClass is a ScriptObject whose variables,
 * functions and constant are declared in its definition and reached at run time by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ScriptLanguage.VirtualMachine;
using ScriptLanguage.Shared;

namespace ScriptLanguage.Libraries
{
    public class StandardLibrary
    {
        /// <summary>
        /// Both stay null until first requested. After that, every caller gets the same list
        /// instance.
        /// </summary>
        static List<Function> externalFunctions = null;
        static List<ScriptObjectDefinition> externalObjectDefinitions = null;

        public StandardLibrary()
        {
        }

        public static List<Function> GetStandardFunctions()
        {
            if (externalFunctions == null)
            {
                externalFunctions = new List<Function>();

                // Each handler reads arguments at the stack index matching its position in the
                // signature; for Clamp, x, min and max are at 0, 1 and 2.
                // GetStandardObjectDefinitions is cached, so these repeated calls reuse one list.
                externalFunctions.Add(Function.CreateNativeFunction("void Log(string message)", FuncLog, GetStandardObjectDefinitions()));
                externalFunctions.Add(Function.CreateNativeFunction("void LogError(string message)", FuncLogError, GetStandardObjectDefinitions()));
                externalFunctions.Add(Function.CreateNativeFunction("string ItoS(int number)", FuncItoS, GetStandardObjectDefinitions()));

                externalFunctions.Add(Function.CreateNativeFunction("int Clamp(int x, int min, int max)", FuncClamp, GetStandardObjectDefinitions()));
                externalFunctions.Add(Function.CreateNativeFunction("int Max(int a, int b)", FuncMax, GetStandardObjectDefinitions()));
                externalFunctions.Add(Function.CreateNativeFunction("int Min(int a, int b)", FuncMin, GetStandardObjectDefinitions()));
            }

            return externalFunctions;
        }

        public static List<ScriptObjectDefinition> GetStandardObjectDefinitions()
        {
            if (externalObjectDefinitions == null)
            {
                externalObjectDefinitions = new List<ScriptObjectDefinition>();

                externalObjectDefinitions.Add(TestClass2.GetStaticDefinition(externalObjectDefinitions));
                externalObjectDefinitions.Add(TestClass.GetStaticDefinition(externalObjectDefinitions));
            }

            return externalObjectDefinitions;
        }

        private static void FuncItoS(Process process, Stack stack, Variable returnValue)
        {
            int a = stack.GetVarInt(0);
            returnValue.SetString(a.ToString());
        }

        private static void FuncLog(Process process, Stack stack, Variable returnValue)
        {
            string message = stack.GetVarString(0);
            // The script call stack from the process is appended so the Unity log shows where in
            // the script the call came from.
            message += "\nScript Call Stack:\n" + process.GetCallStackTrace();
            Debug.Log(message);
        }

        private static void FuncLogError(Process process, Stack stack, Variable returnValue)
        {
            string message = stack.GetVarString(0);
            message += "\nScript Call Stack:\n" + process.GetCallStackTrace();
            Debug.LogError(message);
        }

        private static void FuncMax(Process process, Stack stack, Variable returnValue)
        {
            int a = stack.GetVarInt(0);
            int b = stack.GetVarInt(1);
            returnValue.SetInt(Math.Max(a, b));
        }

        private static void FuncMin(Process process, Stack stack, Variable returnValue)
        {
            int a = stack.GetVarInt(0);
            int b = stack.GetVarInt(1);
            returnValue.SetInt(Math.Min(a, b));
        }

        private static void FuncClamp(Process process, Stack stack, Variable returnValue)
        {
            int x = stack.GetVarInt(0);
            int min = stack.GetVarInt(1);
            int max = stack.GetVarInt(2);
            // Applies the lower bound, then the upper bound. With x=15, min=0, max=10: Max gives
            // 15 and Min gives 10. With x=-3: Max gives 0 and Min gives 0. If min exceeds max, as
            // with x=5, min=8, max=3, the result is 3.
            returnValue.SetInt(Math.Min(Math.Max(x, min), max));
        }
    }

    public class TestClass : ScriptObject
    {
        /// <summary>
        /// Shared by every instance. GetScriptObjectDefinition returns null until
        /// GetStaticDefinition has run once.
        /// </summary>
        static ScriptObjectDefinition staticDefinition = null;

        /// <summary>
        /// Each instance starts with number 33 and its own TestClass2 object.
        /// </summary>
        int number = 33;
        TestClass2 otherObject = new TestClass2();

        public static ScriptObjectDefinition GetStaticDefinition(List<ScriptObjectDefinition> scriptObjectDefinitions)
        {
            if (staticDefinition == null)
            {
                List<VariableDefinition> variables = new List<VariableDefinition>();
                List<Function> functions = new List<Function>();
                List<ConstantDefinition> constants = new List<ConstantDefinition>();

                variables.Add(new VariableDefinition(DataType.DataTypeInt, "number", false));
                variables.Add(new VariableDefinition(DataType.DataTypeInt, "numberReadOnly", true));
                // This variable's type comes from TestClass2's definition, which is built on
                // demand if needed.
                variables.Add(new VariableDefinition(TestClass2.GetStaticDefinition(scriptObjectDefinitions).DataType, "otherObject", false));
                // Read-only. GetVariableValue reports it as 2, and OperatorIndex answers indices 0
                // and 1.
                variables.Add(new VariableDefinition(DataType.DataTypeInt, "Count", true));
                functions.Add(Function.CreateObjectFunction("string DoSomething(string a, string b)", scriptObjectDefinitions));

                functions.Add(Function.CreateObjectFunction("int OperatorIndex(int index)", scriptObjectDefinitions));

                constants.Add(new ConstantDefinition("constantNumber", 1234));

                staticDefinition = new ScriptObjectDefinition("TestClass", variables, functions, constants);
            }

            return staticDefinition;
        }

        public ScriptObjectDefinition GetScriptObjectDefinition()
        {
            return staticDefinition;
        }

        public void CallFunction(string name, Process process, Stack stack, Variable returnValue)
        {
            // Dispatch is by plain name, so each case must match a function name declared in
            // GetStaticDefinition's signatures.
            switch (name)
            {
                case "DoSomething":
                    returnValue.SetString(stack.GetVarString(0) + " - " + stack.GetVarString(1));
                    break;
                case "OperatorIndex":
                    int index = stack.GetVarInt(0);

                    // Index 0 gives 123 and index 1 gives 234. Any other index leaves returnValue
                    // untouched.
                    if (index == 0)
                        returnValue.SetInt(123);
                    else if (index == 1)
                        returnValue.SetInt(234);
                    break;
            }
        }

        public void GetVariableValue(string name, Variable returnValue)
        {
            // A name with no case leaves returnValue as it was.
            switch (name)
            {
                case "otherObject":
                    returnValue.SetObject(otherObject);
                    break;
                case "number":
                    returnValue.SetInt(number);
                    break;
                case "Count":
                    returnValue.SetInt(2);
                    break;
            }
        }

        public void SetVariableValue(string name, Variable value)
        {
            // Only number is stored. otherObject matches an empty case, so writes to it leave the
            // field unchanged.
            switch (name)
            {
                case "otherObject":
                    break;
                case "number":
                    number = value.GetInt();
                    break;
            }
        }
    }
}
