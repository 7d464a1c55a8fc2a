/*
 * Executes compiled script functions on a stack machine. Init binds a program, its constant table
 * and a list of external functions, and it must run before any call. CallFunction resolves a
 * function, checks and pushes the arguments, then does one of two things. Bytecode functions are
 * stepped one instruction at a time through PrvRunInstruction until their frame returns, while
 * native and object functions run at once. Each call pushes a frame recording the caller's
 * function and resume offset, and each return restores them. This keeps function, instructionsList
 * and instructionOffset pointing at the running code. Exceptions during a call are logged with a
 * call trace, and the process is then reset.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using ScriptLanguage.Shared;

namespace ScriptLanguage.VirtualMachine
{
    /// <summary>
    /// One Process has a single value stack and a single current position, so nested script calls
    /// all share that stack.
    /// </summary>
    public class Process
    {
        public const int MAX_EXECUTION_STEPS = 9999;

        #region Public methods stuff
        /// <summary>
        /// Starts with an empty stack at offset 0; no program is bound until Init.
        /// </summary>
        public Process()
        {
            stack = new Stack();
            instructionOffset = 0;

        }

        public ProgramDefinition RunningProgram
        {
            get
            {
                return programDefinition;
            }
        }

        /// <summary>
        /// Drops all values and frames and forgets the current function, so the next CallFunction
        /// starts from an empty state instead of resuming inside the failed one.
        /// </summary>
        private void ClearExecution()
        {
            stack.Clear();
            instructionOffset = 0;
            function = null;
            instructionsList = null;
        }

        /// <summary>
        /// Must be called before CallFunction, which reads programDefinition and externalFunctions.
        /// The list is stored by reference, so functions added to it later are found by lookups.
        /// </summary>
        public void Init(ProgramDefinition programDefinition, List<Shared.Function> externalFunctions)
        {
            this.programDefinition = programDefinition;
            this.constantsTable = programDefinition.ConstantsTable;
            this.externalFunctions = externalFunctions;
        }

         /// <summary>
         /// Overload for functions that run without a target object.
         /// </summary>
         public Variable CallFunction(string functionName, Variable[] parameters, int maxSteps)
         {
             return CallFunction(functionName, null, parameters, maxSteps);
         }

        /// <summary>
        /// With a target object, only that object's definition is searched. Otherwise the program's
        /// own functions come first and the external list second, so a program function hides an
        /// external one with the same full name. These lookups happen before the try block of the
        /// overload below, so a RuntimeError for a missing function reaches the caller instead of
        /// being logged.
        /// </summary>
        public Variable CallFunction(string functionName, ScriptObject targetObject, Variable[] parameters, int maxSteps)
        {
            ScriptLanguage.Shared.Function f = null;

            if (targetObject != null)
            {
                f = PrvGetObjectFunction(functionName, targetObject);
            }
            else
            {
                f = programDefinition.FindFunction(functionName);
                if (f == null)
                    f = PrvGetExternalFunction(functionName);
            }

            return CallFunction(f, targetObject, parameters, maxSteps);
        }

        public Variable CallFunction(Shared.Function function, Variable[] parameters, int maxSteps)
        {
            return CallFunction(function, null, parameters, maxSteps);
        }

        /// <summary>
        /// Returns the function's result, or null for a void function, an empty stack, or an
        /// exception raised inside the try. Those exceptions are logged rather than rethrown.
        /// </summary>
        public Variable CallFunction(Shared.Function function, ScriptObject targetObject, Variable[] parameters, int maxSteps)
        {
            Variable ret = null;
            try
            {

                // Arguments must match the declared parameters exactly in count and in DataType.
                // For example, a function taking (int, string) called with a single int fails the
                // count check before anything is pushed.
                if (function.Parameters.Count != parameters.Length)
                    throw new RuntimeError("Invalid number of parameter in function call, expected " + function.Parameters.Count + " but got " + parameters.Length);
                for (int i = 0; i < function.Parameters.Count; ++i)
                    if (function.Parameters[i].Type != parameters[i].Type)
                        throw new RuntimeError("Invalid parameter type " + i + " , expected " + function.Parameters[i].Type + " but got " + parameters[i].Type);

                // Arguments go on in declaration order, so the last parameter is on top when the
                // frame is created.
                for (int i = 0; i < parameters.Length; ++i)
                    stack.PushVariable(parameters[i]);

                if (function.FunctionType == ScriptLanguage.Shared.Function.FuncionTypeEnum.FUNCTION_INTERNAL)
                {
                    // Only creates the frame and points instructionsList at the callee; the loop
                    // below does the executing.
                    PrvCallFunction(function, null);
                    // Call depth including the new frame. Nested calls raise it, and INST_RETURN
                    // from this function drops it below stackSize, which ends the loop.
                    int stackSize = stack.GetFunctionCallStackSize();
                    // The depth test comes first, so finishing the function does not use up a
                    // step. With maxSteps 1 and a one-instruction function, that step runs,
                    // maxSteps becomes 0, and the next test stops on depth. If the function needs
                    // two steps, 0 > 0 fails, maxSteps drops to -1 and the check below throws.
                    while (stack.GetFunctionCallStackSize() >= stackSize && maxSteps-- > 0)
                    {
                        PrvRunInstruction();
                    }

                    if (maxSteps < 0)
                    {
                        throw new RuntimeError("Function exhausted max execution steps");
                    }

                    // INST_RETURN left a non-void result on the stack; popping it here hands it to
                    // the host caller.
                    if (function.ReturnType != ScriptLanguage.Shared.DataType.DataTypeVoid && stack.GetNumberOfElementsInStack() > 0)
                        ret = stack.PopVariable();
                }
                else
                {
                    // Native and object functions run to completion inside PrvCallFunction, which
                    // also restores the caller's frame and pushes the result.
                    ret = PrvCallFunction(function, targetObject);
                }


            }
            catch (Exception e)
            {
                // Builds the trace from the failing function and the current offset. It then pops
                // every remaining frame, printing each frame's recorded caller. Frames with no
                // recorded function, such as one entered while no script function was running, are
                // skipped.
                string trace = string.Empty;
                trace += string.Format("Runtime error: {0}\n", e.Message);
                trace += "Call stack: \n";
                if (function.FunctionType == ScriptLanguage.Shared.Function.FuncionTypeEnum.FUNCTION_INTERNAL)
                    trace += string.Format("\tFunction: {0} Type: {1} Offset: {2}\n", function.FunctionName, function.FunctionType, this.instructionOffset);
                while (stack.GetFunctionCallStackSize() > 0)
                {
                    if (stack.GetLastFunctionCall().function != null)
                        trace += string.Format("\tFunction: {0} Type: {1} Offset: {2}\n", stack.GetLastFunctionCall().function.FunctionName, stack.GetLastFunctionCall().function.FunctionType, stack.GetLastFunctionCall().instruction);
                    stack.PopFunctionCall();
                }
                trace += "\n";

                UnityEngine.Debug.LogException(e);
                UnityEngine.Debug.LogError(trace);
                // The failure can leave values and a half-run position behind, so everything is
                // reset before returning null.
                ClearExecution();
            }
            return ret;

        }

        /// <summary>
        /// Lists the current function and offset, then each frame's recorded caller and resume
        /// offset, newest index first. Unlike the error path, it leaves the frames in place.
        /// </summary>
        public string GetCallStackTrace()
        {
            string ret = string.Empty;
            if (function != null)
                ret += string.Format("\tFunction: {0} Type: {1} Offset: {2}\n", function.FunctionName, function.FunctionType, this.instructionOffset);
            for (int i = stack.GetFunctionCallStackSize(); i >= 0; i--)
            {
                Stack.InfoStackFunctions s = stack.GetFunctionCall(i);
                if (s.function != null)
                    ret += string.Format("\tFunction: {0} Type: {1} Offset: {2}\n", s.function.FunctionName, s.function.FunctionType, s.instruction);
            }

            return ret;
        }

        #endregion

        #region Private methods stuff

        /// <summary>
        /// Shorthand for raising a RuntimeError when the condition holds.
        /// </summary>
        private void ThrowRuntimeErrorIf(bool condition, string descripcion)
        {
            if (condition)
                throw new RuntimeError(descripcion);
        }

        /// <summary>
        /// Linear search by full name over the list given to Init; the first match wins. It throws
        /// rather than returning null, so callers never receive a null function from it.
        /// </summary>
        private Shared.Function PrvGetExternalFunction(string functionName)
        {
            Shared.Function ret = null;
            for (int i = 0; i < this.externalFunctions.Count; ++i)
                if (externalFunctions[i].FullName.Equals(functionName))
                {
                    ret = externalFunctions[i];
                    break;
                }


            if (ret == null)
                throw new RuntimeError("External function not found [" + functionName + "]");

            return ret;
        }

        /// <summary>
        /// Used by INST_CALL_GLOBAL_FUNCTION; the arguments are already on the stack when this
        /// runs.
        /// </summary>
        private Variable PrvCallExternalFunction(string functionName)
        {

            ScriptLanguage.Shared.Function f = PrvGetExternalFunction(functionName);

            return PrvCallFunction(f, null);

        }

        /// <summary>
        /// Raises a RuntimeError for each way the lookup can fail: a null target, a null
        /// definition, or no function with that full name in the definition.
        /// </summary>
        private Shared.Function PrvGetObjectFunction(string functionName, ScriptObject targetObject)
        {

            if (targetObject == null)
                throw new RuntimeError("Can't call object function " + functionName + " because the target object is null");

            ScriptObjectDefinition definition = targetObject.GetScriptObjectDefinition();

            if (definition == null)
                throw new RuntimeError("Object definition returned null when trying to call " + functionName);

            Function function = definition.FindFunction(functionName);
            if (function == null)
                throw new RuntimeError("Object function " + functionName + " not found in " + targetObject.GetScriptObjectDefinition().Name);
            return function;

        }

        /// <summary>
        /// Used by INST_CALL_OBJECT_FUNCTION after the target object has been popped.
        /// </summary>
        private Variable PrvCallObjectFunction(string functionName, ScriptObject targetObject)
        {

            ScriptLanguage.Shared.Function function = PrvGetObjectFunction(functionName, targetObject);
            return PrvCallFunction(function, targetObject);
        }

        /// <summary>
        /// n is the instruction's parameter, an index into the program's function list rather than
        /// a constant-table entry.
        /// </summary>
        private void PrvCallInternalFunction(int n)
        {
            ScriptLanguage.Shared.Function funcToCall = programDefinition.Functions[n];
            PrvCallFunction(funcToCall, null);
        }

        /// <summary>
        /// Pushes a frame holding the callee's parameters and local count, plus the caller's
        /// function and current offset. For internal functions it only switches to the callee's
        /// instructions and returns null, leaving execution to the run loop. Native and object
        /// functions run immediately, write into a fresh Variable of the return type, and return at
        /// once through PrvReturnFromFunction.
        /// </summary>
        private Variable PrvCallFunction(Shared.Function function, ScriptObject targetObject)
        {
            // instructionOffset already points past the call opcode and its parameter here, so a
            // return resumes at the following instruction.
            stack.PushFunctionCall(function.GetParameters(), function.NumberOfVariables, this.function, instructionOffset);

            this.instructionOffset = 0;
            this.instructionsList = null;
            this.function = function;

            if (function.FunctionType == ScriptLanguage.Shared.Function.FuncionTypeEnum.FUNCTION_INTERNAL)
            {
                this.instructionsList = this.function.InstructionsList;
                return null;
            }
            else if (function.FunctionType == ScriptLanguage.Shared.Function.FuncionTypeEnum.FUNCTION_NATIVE)
            {
                // This Variable is non-null even for a void return type, so PrvReturnFromFunction
                // pushes it in every case.
                Variable ret = new Variable(function.ReturnType);
                function.NativeFunction(this, stack, ret);
                PrvReturnFromFunction(ret);
                return ret;
            }
            else if (function.FunctionType == ScriptLanguage.Shared.Function.FuncionTypeEnum.FUNCTION_OBJECT)
            {
                Variable ret = new Variable(function.ReturnType);
                // The object receives the short FunctionName, while the lookup used the full name.
                targetObject.CallFunction(function.FunctionName, this, stack, ret);
                PrvReturnFromFunction(ret);
                return ret;
            }


            return null;
        }

        /// <summary>
        /// Restores the caller recorded in the top frame, then pops that frame. The return value is
        /// pushed only after the pop, so the caller finds it on top of the stack.
        /// </summary>
        private void PrvReturnFromFunction(Variable returnValue)
        {
            Stack.InfoStackFunctions nfo = stack.GetLastFunctionCall();
            instructionOffset = nfo.instruction;
            function = nfo.function;
            // A null caller means control goes back to host code, so there are no instructions to
            // continue with.
            if (function != null)
                instructionsList = function.InstructionsList;
            else
                instructionsList = null;
            stack.PopFunctionCall();
            if (returnValue != null)
            {
                stack.PushVariable(returnValue);
            }
        }

        /// <summary>
        /// Expects the target object on top of the stack. The variable must be declared in the
        /// object's definition, and its declared DataType decides the Variable created. The object
        /// fills that Variable through GetVariableValue before it is pushed.
        /// </summary>
        private void PrvPushObjectVariable(string variableName)
        {
            ScriptObject targetObject = stack.PopObject();
            if (targetObject == null)
                throw new RuntimeError("Can't push object variable " + variableName + " because the target object is null");

            ScriptObjectDefinition definition = targetObject.GetScriptObjectDefinition();

            if (definition == null)
                throw new RuntimeError("Object definition returned null when trying to access " + variableName);

            VariableDefinition variable = definition.FindVariable(variableName);
            if (variable == null)
                throw new RuntimeError("Object variable " + variableName + " not found in " + targetObject.GetScriptObjectDefinition().Name);

            Variable value = new Variable(variable.Type);
            targetObject.GetVariableValue(variableName, value);
            stack.PushVariable(value);

        }


        /// <summary>
        /// Expects the target object on top with the value to store beneath it, which is why the
        /// object is popped before the value.
        /// </summary>
        private void PrvPopObjectVariable(string variableName)
        {

            ScriptObject targetObject = stack.PopObject();
            if (targetObject == null)
                throw new RuntimeError("Can't pop object variable " + variableName + " because the target object is null");

            ScriptObjectDefinition definition = targetObject.GetScriptObjectDefinition();

            if (definition == null)
                throw new RuntimeError("Object definition returned null when trying to access " + variableName);

            VariableDefinition variable = definition.FindVariable(variableName);
            if (variable == null)
                throw new RuntimeError("Object variable " + variableName + " not found in " + targetObject.GetScriptObjectDefinition().Name);

            var value = stack.PopVariable();
            targetObject.SetVariableValue(variableName, value);

        }


        /// <summary>
        /// Each opcode takes one position in the instruction list, and the offset moves past it
        /// before the instruction runs.
        /// </summary>
        private Shared.InstructionsList.InstructionsEnum PrvGetInstruction()
        {
            Shared.InstructionsList.InstructionsEnum ret = instructionsList.GetInstruction(this.instructionOffset);
            this.instructionOffset++;
            return ret;
        }

        /// <summary>
        /// A parameter is a 16-bit value spanning sizeof(short) = 2 positions, so an opcode with a
        /// parameter takes 3. For example, an opcode read at offset 10 has its parameter read with
        /// offset 11, and the next opcode is at 13.
        /// </summary>
        private short PrvGetParameter()
        {
            short ret = instructionsList.GetParameterOffsetted(this.instructionOffset);
            this.instructionOffset += sizeof(short);

            return ret;
        }



        /// <summary>
        /// Decodes and executes one instruction. Binary operators pop the right operand first
        /// because it was pushed last. Truth values are ints: 1 for true, 0 for false, and any
        /// non-zero input counts as true.
        /// </summary>
        private void PrvRunInstruction()
        {

            Shared.InstructionsList.InstructionsEnum inst = this.PrvGetInstruction();
            int val, val2, ret;
            float fval, fval2, fret;
            string sval, sval2, sret;
            ScriptObject oval, oval2;
            int offset, ioffset;
            short jumpOffset;
            string funcToCall;
            string obvar;
            string obset;
            switch (inst)
            {
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_NULL:
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ADD_INT:
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    ret = val + val2;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_SUB_INT:
                    // For example, pushing 5 then 3 gives val 5 and val2 3, and pushes 2.
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    ret = val - val2;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_MULT_INT:
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    ret = val * val2;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_DIV_INT:
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    // Integer division truncates toward zero, so 7 / -2 gives -3. A zero divisor
                    // throws DivideByZeroException, which CallFunction catches and logs.
                    ret = val / val2;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ADD_FLOAT:
                    fval2 = stack.PopFloat();
                    fval = stack.PopFloat();
                    fret = fval + fval2;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_SUB_FLOAT:
                    fval2 = stack.PopFloat();
                    fval = stack.PopFloat();
                    fret = fval - fval2;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_MULT_FLOAT:
                    fval2 = stack.PopFloat();
                    fval = stack.PopFloat();
                    fret = fval * fval2;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_DIV_FLOAT:
                    fval2 = stack.PopFloat();
                    fval = stack.PopFloat();
                    // Float division by zero gives infinity or NaN instead of throwing.
                    fret = fval / fval2;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_AND: //and
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    ret = (val != 0 && val2 != 0) ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_OR: //or
                    val2 = stack.PopInt();
                    val = stack.PopInt();
                    ret = (val != 0 || val2 != 0) ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_NOT: //not
                    val = stack.PopInt();
                    ret = (val != 0) ? 0 : 1;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_NEGATE_INT:
                    val = stack.PopInt();
                    ret = -val;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_NEGATE_FLOAT:
                    fval = stack.PopFloat();
                    fret = -fval;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_CONCAT_STRING:
                    sval2 = stack.PopString();
                    sval = stack.PopString();
                    sret = sval + sval2;
                    stack.PushString(sret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_COMPARE_STRING:
                    sval2 = stack.PopString();
                    sval = stack.PopString();
                    // Uses string.Equals, an ordinal, case-sensitive comparison.
                    ret = sval.Equals(sval2) ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_COMPARE_OBJECT:
                    oval2 = stack.PopObject();
                    oval = stack.PopObject();
                    // Whichever operand is non-null calls Equals, and two nulls count as equal.
                    if (oval != null)
                        ret = oval.Equals(oval2) ? 1 : 0;
                    else if (oval2 != null)
                        ret = oval2.Equals(oval) ? 1 : 0;
                    else
                        ret = 1;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISZERO_INT:
                    val = stack.PopInt();
                    ret = val == 0 ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISZERO_FLOAT:
                    fval = stack.PopFloat();
                    ret = fval == 0.0f ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISPOSITIVE_INT:
                    val = stack.PopInt();
                    ret = val > 0 ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISPOSITIVE_FLOAT:
                    fval = stack.PopFloat();
                    ret = fval > 0.0f ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_INT:
                    val = stack.PopInt();
                    ret = val >= 0 ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_FLOAT:
                    fval = stack.PopFloat();
                    ret = fval >= 0.0f ? 1 : 0;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_FLOAT_TO_INT:
                    fval = stack.PopFloat();
                    // The cast truncates toward zero, so -2.7 becomes -2.
                    ret = (int)fval;
                    stack.PushInt(ret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_INT_TO_FLOAT:
                    val = stack.PopInt();
                    fret = val;
                    stack.PushFloat(fret);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_INT:
                    // The parameter indexes the constant table, whose entry holds the literal.
                    ioffset = PrvGetParameter();
                    val = constantsTable.Symbols[ioffset].GetInt();
                    stack.PushInt(val);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_FLOAT:
                    val = PrvGetParameter();
                    fval = constantsTable.Symbols[val].GetFloat();
                    stack.PushFloat(fval);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_STRING:
                    val = PrvGetParameter();
                    sval = constantsTable.Symbols[val].GetString();
                    stack.PushString(sval);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_OBJECT_NULL:
                    oval = null;
                    stack.PushObject(oval);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_INT:
                    // The parameter is a variable slot in the current frame, read through the
                    // stack.
                    val = PrvGetParameter();
                    stack.PushInt(stack.GetVarInt(val));
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_FLOAT:
                    val = PrvGetParameter();
                    stack.PushFloat(stack.GetVarFloat(val));
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_STRING:
                    val = PrvGetParameter();
                    stack.PushString(stack.GetVarString(val));
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_OBJECT:
                    val = PrvGetParameter();
                    stack.PushObject(stack.GetVarObject(val));
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_DUP:
                    stack.Duplicate();
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP:
                    stack.Pop();
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_INT:
                    // Pops the top value into the frame slot named by the parameter.
                    offset = PrvGetParameter();
                    stack.SetVarInt(offset, stack.PopInt());
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_FLOAT:
                    offset = PrvGetParameter();
                    stack.SetVarFloat(offset, stack.PopFloat());
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_STRING:
                    offset = PrvGetParameter();
                    stack.SetVarString(offset, stack.PopString());
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_OBJECT:
                    offset = PrvGetParameter();
                    stack.SetVarObject(offset, stack.PopObject());
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_JUMP:
                    // Jumps are relative to the offset after the parameter. For example, a jump
                    // opcode at 20 with parameter -8 leaves the offset at 23 after reading, and
                    // execution continues at 15.
                    jumpOffset = PrvGetParameter();
                    instructionOffset += jumpOffset;
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_JUMP_IF_ZERO:
                    // Pops the condition and jumps only when it is 0; otherwise execution falls
                    // through to the next instruction.
                    val = stack.PopInt();
                    jumpOffset = PrvGetParameter();
                    if (val == 0)
                        instructionOffset += jumpOffset;
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_CALL_FUNCTION:
                    offset = PrvGetParameter();
                    // The loop in CallFunction keeps stepping, now inside the callee, because the
                    // new frame raised the call depth.
                    PrvCallInternalFunction(offset);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_CALL_GLOBAL_FUNCTION:
                    offset = PrvGetParameter();
                    // The parameter points to a constant holding the external function's full
                    // name.
                    funcToCall = constantsTable.Symbols[offset].GetString();
                    PrvCallExternalFunction(funcToCall);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_CALL_OBJECT_FUNCTION:
                    offset = PrvGetParameter();
                    funcToCall = constantsTable.Symbols[offset].GetString();
                    // The target object is popped after its name is read, so it must sit on top of
                    // the arguments.
                    oval = stack.PopObject();
                    PrvCallObjectFunction(funcToCall, oval);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_PUSH_OBJECT_VAR:
                    offset = PrvGetParameter();
                    obvar = constantsTable.Symbols[offset].GetString();
                    PrvPushObjectVariable(obvar);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_STACK_POP_OBJECT_VAR:
                    offset = PrvGetParameter();
                    obset = constantsTable.Symbols[offset].GetString();
                    PrvPopObjectVariable(obset);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_RETURN:
                    // Only non-void functions pop a return value. Void functions return null, so
                    // nothing is pushed for the caller.
                    if (function.ReturnType != ScriptLanguage.Shared.DataType.DataTypeVoid)
                        PrvReturnFromFunction(stack.PopVariable());
                    else
                        PrvReturnFromFunction(null);
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_INC_INT:
                    stack.IncrementInt();
                    break;
                case ScriptLanguage.Shared.InstructionsList.InstructionsEnum.INST_DEC_INT:
                    stack.DecrementInt();
                    break;
                default:
                    // Any opcode without a case above ends the call with a RuntimeError.
                    ThrowRuntimeErrorIf(true, "Invalid or not implemented instruction");
                    break;
            }

        }

        #endregion

        #region Privaded members stuff

        /// <summary>
        /// Shared by all calls on this process: arguments, locals, temporaries and call frames all
        /// live here.
        /// </summary>
        private Stack stack;
        /// <summary>
        /// Position in instructionsList of the next opcode. It is saved into each frame on a call
        /// and restored on return.
        /// </summary>
        private int instructionOffset;
        /// <summary>
        /// The function now running, or null when control is back in host code.
        /// </summary>
        private ScriptLanguage.Shared.Function function;
        private ScriptLanguage.Shared.InstructionsList instructionsList;
        /// <summary>
        /// Constant table of the bound program, indexed by instruction parameters for literals and
        /// names.
        /// </summary>
        private ScriptLanguage.Shared.SymbolConstantTable constantsTable;
        private ScriptLanguage.Shared.ProgramDefinition programDefinition;
        private List<Shared.Function> externalFunctions;


        #endregion
    }

    /// <summary>
    /// Exception for script-level failures. CallFunction catches it together with every other
    /// exception raised inside its try block.
    /// </summary>
    public class RuntimeError : Exception
    {
        public RuntimeError(string description)
            : base(description)
        {
        }
    }

}
