/*
 * Builds Function values in three ways. CreateFunction makes a script function with an empty
 * bytecode list. CreateNativeFunction and CreateObjectFunction parse a text signature through
 * PrvParseSignature, which splits it at the parentheses, resolves each type name with
 * PrvFindDataType and passes the results to the single private constructor. That constructor
 * computes FullName once from the values it is given. Only script functions carry an
 * InstructionsList and only native ones a delegate; the other field stays null.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.VirtualMachine;

namespace ScriptLanguage.Shared
{
    /// <summary>
    /// A callable function: a script function with its bytecode, a native C# function, or a
    /// function of a script object. FullName is the mangled name "ret#Name(type,type)" that the
    /// compiler and the callers look functions up by.
    /// </summary>
    public class Function
    {
        /// <summary>
        /// CreateFunction alone makes FUNCTION_INTERNAL, CreateNativeFunction alone
        /// FUNCTION_NATIVE, and CreateObjectFunction alone FUNCTION_OBJECT.
        /// </summary>
        public enum FuncionTypeEnum
        {
            FUNCTION_INTERNAL,
            FUNCTION_NATIVE,
            FUNCTION_OBJECT,
        }

        /// <summary>
        /// A native function reads its arguments from the stack's current frame (slot 0 is the
        /// first) and writes its result into returnValue.
        /// </summary>
        public delegate void NativeFunctionDelegate(Process process, Stack stack, Variable returnValue);

        private string functionName;
        private string fullName;
        private DataType returnType;
        private List<VariableDefinition> parameters;
        private FuncionTypeEnum functionType;
        /// <summary>
        /// Holds the count passed to CreateFunction; for a parsed signature it equals the parameter
        /// count.
        /// </summary>
        private int numberOfVariables;
        /// <summary>
        /// Set only by CreateFunction, so it is null for native and object functions; Print allows
        /// for that.
        /// </summary>
        private InstructionsList instructionsList;
        private NativeFunctionDelegate nativeFunction;

        private Function(FuncionTypeEnum functionType, string name, DataType returnType, List<VariableDefinition> parameters, int numberOfVariables)
        {
            this.functionType = functionType;
            this.functionName = name;
            this.returnType = returnType;
            this.parameters = parameters;
            this.numberOfVariables = numberOfVariables;

            // Return type int, name Add and parameters (int a, float b) give "int#Add(int,float)",
            // and a void Main with no parameters gives "void#Main()". Parameter names are left
            // out, so signatures that differ only in names collide, while the return type is part
            // of the name.
            fullName = returnType.Name + "#" + name + "(";
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i != 0)
                    fullName += ",";
                fullName += parameters[i].Type.Name;
            }
            fullName += ")";
        }

        /// <summary>
        /// A script function with an empty body for the code generator to fill.
        /// </summary>
        public static Function CreateFunction(string name, DataType returnType, List<VariableDefinition> parameters, int numberOfVariables)
        {
            Function function = new Function(FuncionTypeEnum.FUNCTION_INTERNAL, name, returnType, parameters, numberOfVariables);
            function.instructionsList = new InstructionsList(0);
            return function;
        }

        /// <summary>
        /// signature is "type Name(type name, ...)"; object types are looked up by name in
        /// definitions.
        /// </summary>
        public static Function CreateNativeFunction(string signature, NativeFunctionDelegate nativeFunction, List<ScriptObjectDefinition> definitions)
        {
            Function function = PrvParseSignature(FuncionTypeEnum.FUNCTION_NATIVE, signature, definitions);
            function.nativeFunction = nativeFunction;
            return function;
        }

        public static Function CreateObjectFunction(string signature, List<ScriptObjectDefinition> definitions)
        {
            return PrvParseSignature(FuncionTypeEnum.FUNCTION_OBJECT, signature, definitions);
        }

        private static Function PrvParseSignature(FuncionTypeEnum functionType, string signature, List<ScriptObjectDefinition> definitions)
        {
            // open is the first '(' and close the last ')'. A missing '(' gives open -1, and a
            // missing ')' gives close -1, below any open, so both throw. "void f)(" also throws,
            // with close 6 before open 7. Text after the last ')' is ignored.
            int open = signature.IndexOf('(');
            int close = signature.LastIndexOf(')');
            if (open < 0 || close < open)
                throw new ArgumentException("Invalid function signature: " + signature);

            string[] head = PrvSplitWords(signature.Substring(0, open));
            // The text before '(' must split into exactly two words, return type then name: " int
            // Add " passes, while "Add" or "static int Add" throws.
            if (head.Length != 2)
                throw new ArgumentException("Invalid function signature: " + signature);

            List<VariableDefinition> parameters = new List<VariableDefinition>();
            string parametersText = signature.Substring(open + 1, close - open - 1);
            // Whitespace-only text means no parameters. Otherwise each comma-separated piece must
            // hold exactly a type and a name, so "int a," throws on its empty last piece.
            if (parametersText.Trim().Length != 0)
            {
                foreach (string parameterText in parametersText.Split(','))
                {
                    string[] parameter = PrvSplitWords(parameterText);
                    if (parameter.Length != 2)
                        throw new ArgumentException("Invalid parameter in function signature: " + signature);
                    parameters.Add(new VariableDefinition(PrvFindDataType(parameter[0], definitions, signature), parameter[1], false));
                }
            }

            // Parameters are resolved before the return type, so an unknown parameter type is
            // reported first. The variable count passed is just the parameter count.
            return new Function(functionType, head[1], PrvFindDataType(head[0], definitions, signature), parameters, parameters.Count);
        }

        private static string[] PrvSplitWords(string text)
        {
            // Only spaces and tabs separate words; a newline stays inside the word it touches.
            return text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static DataType PrvFindDataType(string name, List<ScriptObjectDefinition> definitions, string signature)
        {
            // Built-in names are tried first and compared with case-sensitive ==, so "Int" is
            // unknown and an object definition named "int" is never reached. With null definitions
            // only built-ins resolve, and the first definition with a matching name wins.
            if (name == DataType.DataTypeInt.Name)
                return DataType.DataTypeInt;
            if (name == DataType.DataTypeFloat.Name)
                return DataType.DataTypeFloat;
            if (name == DataType.DataTypeString.Name)
                return DataType.DataTypeString;
            if (name == DataType.DataTypeVoid.Name)
                return DataType.DataTypeVoid;
            if (definitions != null)
            {
                foreach (ScriptObjectDefinition definition in definitions)
                {
                    if (definition.Name == name)
                        return definition.DataType;
                }
            }
            throw new ArgumentException("Unknown data type " + name + " in function signature: " + signature);
        }

        public string FullName
        {
            get { return fullName; }
        }

        public string FunctionName
        {
            get { return functionName; }
        }

        public DataType ReturnType
        {
            get { return returnType; }
        }

        public List<VariableDefinition> Parameters
        {
            get { return parameters; }
        }

        public FuncionTypeEnum FunctionType
        {
            get { return functionType; }
        }

        public int NumberOfVariables
        {
            get { return numberOfVariables; }
        }

        public InstructionsList InstructionsList
        {
            get { return instructionsList; }
        }

        public NativeFunctionDelegate NativeFunction
        {
            get { return nativeFunction; }
        }

        /// <summary>
        /// The number of arguments the call takes off the stack.
        /// </summary>
        public int GetParameters()
        {
            return parameters.Count;
        }

        public string Print(int n)
        {
            // Indents four spaces per level n; parameters are printed one level deeper.
            string tabs = string.Empty;
            for (int i = 0; i < n; i++)
                tabs += "    ";

            // Instructions shows GetInstructions, a count of bytecode slots rather than opcodes,
            // and 0 for functions with no bytecode.
            string res = string.Format("{0}Function: {1}, Type: {2}, Variables: {3}, Instructions: {4}\n", tabs, fullName, functionType, numberOfVariables, instructionsList != null ? instructionsList.GetInstructions() : 0);
            foreach (VariableDefinition parameter in parameters)
            {
                res += parameter.Print(n + 1);
            }
            return res;
        }
    }
}
