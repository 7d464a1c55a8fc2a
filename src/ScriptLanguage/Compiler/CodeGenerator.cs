/*
 * Walks a typed syntax tree depth first and emits stack-machine instructions, plus a deduplicated
 * constants table, into a ProgramDefinition. GenerateCode is the entry point: it creates the
 * definition and starts the walk. The SYNT_FUNCTIONS_LIST case first registers every non-external
 * function listed in the global symbols, so calls can be resolved by index. Only then does it
 * compile each function declaration into that function's own instruction list. Expressions push
 * their operands before the operator, and statements pop leftover values so the stack stays
 * balanced. A shared VariablesTable keeps local names as a stack whose depth gives each new local
 * its slot; blocks, for loops and functions trim it back when they end.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.Shared;

namespace ScriptLanguage.Compiler
{
	/// <summary>
	/// Keeps its per-run state in fields, so one instance compiles one tree at a time; GenerateCode
	/// resets that state at its start and end.
	/// </summary>
	public class CodeGenerator
	{
		/// <summary>
		/// Target of every AddInstruction call. It points at a scratch list at the start of
		/// GenerateCode and at the current function's list while that body is compiled. It is null
		/// after a function declaration ends.
		/// </summary>
		private InstructionsList instructionsList;
		/// <summary>
		/// Definition being built; non-null only while GenerateCode runs, and read by the constant
		/// helpers and the function lookups.
		/// </summary>
		private ProgramDefinition programDefinition;
		/// <summary>
		/// Function whose body is being compiled; set and cleared only by the
		/// SYNT_FUNCTION_DECLARATION case.
		/// </summary>
		private Function function;
		/// <summary>
		/// Local names in declaration order; a newly declared local's slot is the table's count
		/// minus one, and scopes remove their names from the end when they close.
		/// </summary>
		private VariablesTable variablesTable = new VariablesTable();
		
		public CodeGenerator ()
		{
		}
		
		/// <summary>
		/// Compiles tree into a fresh ProgramDefinition named programId. The field is nulled and
		/// the variables table cleared before returning, so the next call starts from an empty
		/// table even if scopes were left open.
		/// </summary>
		public ProgramDefinition GenerateCode (SyntTree tree, string programId)
		{
			programDefinition = new ProgramDefinition (programId);
			variablesTable.Clear ();
			// Scratch list giving emission a target before the first function declaration; it is
			// not attached to the returned definition.
			instructionsList = new InstructionsList (0);
			PrvAddInstruction (tree);
			ProgramDefinition ret = programDefinition;
			programDefinition = null;
			variablesTable.Clear ();
			return ret;
		}
	
		/// <summary>
		/// Returns the constants-table index of an int, adding it only when absent, so repeated
		/// literals share one entry; e.g. two uses of 5 both get the index returned by the first
		/// AddSymbol.
		/// </summary>
		private int PrvAddConstant (int val)
		{
			int pos = programDefinition.ConstantsTable.FindSymbolInt (val);
			if (pos == -1) {
				SymbolConstant symbol = new SymbolConstant (val);
				pos = programDefinition.ConstantsTable.AddSymbol (symbol);
			}
			return pos;
		}
		
		/// <summary>
		/// Same lookup-or-add for floats; which floats count as equal is decided by
		/// FindSymbolFloat.
		/// </summary>
		private int PrvAddConstant (float val)
		{
			int pos = programDefinition.ConstantsTable.FindSymbolFloat (val);
			if (pos == -1) {
				SymbolConstant symbol = new SymbolConstant (val);
				pos = programDefinition.ConstantsTable.AddSymbol (symbol);
			}
			return pos;
		}
		
		/// <summary>
		/// String variant; it also stores names of external functions, object methods and object
		/// fields, so a literal and a name with the same text share one entry.
		/// </summary>
		private int PrvAddConstant (string val)
		{
			int pos = programDefinition.ConstantsTable.FindSymbolString (val);
			if (pos == -1) {
				SymbolConstant symbol = new SymbolConstant (val);
				pos = programDefinition.ConstantsTable.AddSymbol (symbol);
			}
			return pos;
		}
		
		/// <summary>
		/// Emits code for node and, recursively, its children into instructionsList. Expression
		/// cases leave their value on top of the stack. Node types not listed, and symbol-table,
		/// identifier and none nodes, emit nothing.
		/// </summary>
		private void PrvAddInstruction (SyntTree node)
		{
			int i;
			int j;
			
			switch (node.Type) {
			case SyntTree.SyntTypeEnum.SYNT_INSTRUCTION_NULL:
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NULL);
				break;
			case SyntTree.SyntTypeEnum.SYNT_FUNCTION_DECLARATION:
				Symbol s = node.FunctionDefinitionSymbol;
						
				// The Function object is registered by the SYNT_FUNCTIONS_LIST case, so a
				// declaration must be compiled after that pass has run.
				function = programDefinition.FindFunction (s.FullFunctionName);
				SymbolTable st = node.GetChild (0).SymbolsTable;
				int numberOfParameters = 0;
				// Parameters enter the variables table first, so they take the lowest slots in the
				// order of child 0's symbol table, and locals declared in the body follow them.
				for (i=0; i<st.Symbols.Count; i++) {
					Symbol param = st.Symbols [i];
					variablesTable.AddLocalVariable (param.Name);
					numberOfParameters++;
				}
						
				// From here on, all emission for this declaration goes to the function's own list.
				instructionsList = function.InstructionsList;
		
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
		
				// A trailing return makes control leave the function even when the body has no
				// return statement; a body ending in return gets two.
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_RETURN);
				// Removes from the end as many names as parameters were added above.
				while (numberOfParameters-- != 0) {
					variablesTable.RemoveLastVariable ();
				}
		
				// With a null target, a variable declaration met before the next function
				// declaration emits nothing.
				instructionsList = null;
				function = null;
				break;
			case SyntTree.SyntTypeEnum.SYNT_RETURN:
				// The returned value is computed onto the stack before INST_RETURN, so child 0
				// must exist.
				PrvAddInstruction (node.GetChild (0));
		
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_RETURN);
				break;		
			case SyntTree.SyntTypeEnum.SYNT_FUNCTIONS_LIST:
		
				// Child 0 holds the global symbols. Its function entries become Function objects
				// before any body is compiled, so a call can find the index of a function declared
				// later.
				SymbolTable globalSymbols = node.GetChild (0).SymbolsTable;
				int numberOfGlobalVariables = 0;
				for (i=0; i<globalSymbols.Symbols.Count; i++) {
					Symbol globalSymbol = globalSymbols.Symbols [i];
					// Only function symbols are handled; other global symbols are skipped.
					switch (globalSymbol.Type) {
					case Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION:
						// External functions get no Function object; calls to them are emitted by
						// name instead.
						if (globalSymbol.External == false) {
							Symbol sFunction = globalSymbol;
							List<VariableDefinition> parameters = new List<VariableDefinition> ();
							for (j=0; j<sFunction.Parameters.Count; j++) {
								VariableDefinition param = new VariableDefinition (sFunction.Parameters [j].ReturnType.DataType, sFunction.Parameters [j].Name, false);
								parameters.Add (param);
							}
							// The symbol's NumberOfVariables is passed along with the parameter
							// list built above.
							Function f = Function.CreateFunction (sFunction.Name, sFunction.ReturnType.DataType, parameters, sFunction.NumberOfVariables);
							programDefinition.AddFunction (f);
						}
						break;
					}
			
				}
				// Only function-declaration children are compiled; other children of the list emit
				// nothing.
				for (i=0; i<node.GetChilds(); i++) {
					if (node.GetChild (i).Type == SyntTree.SyntTypeEnum.SYNT_FUNCTION_DECLARATION) {
						PrvAddInstruction (node.GetChild (i));
					}
				}
				while (numberOfGlobalVariables-- != 0) {
					variablesTable.RemoveLastVariable ();
				}
			
				break;
			case SyntTree.SyntTypeEnum.SYNT_INSTRUCTIONS_LIST:
				// Block scoping: locals declared inside are dropped at the end. E.g. with 2 locals
				// before and 1 declared inside, the count reaches 3 and one name is removed.
				int localsBefore = variablesTable.GetNumberOfLocalVariables ();
				
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));

				}
				while (variablesTable.GetNumberOfLocalVariables () != localsBefore) {
					variablesTable.RemoveLastVariable ();
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_INSTRUCTION:
				PrvAddInstruction (node.GetChild (0));
				// A statement whose expression yields a value pops it, so each statement leaves
				// the stack as it found it; a null or void return type adds nothing.
				if ((node.ReturnType != null) && (node.ReturnType != Symbol.SymbolVoid)) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_VARIABLE_DECLARATION:
				// Declarations are compiled only while a target list exists.
				if (instructionsList != null) {
					for (i=0; i<node.GetChilds(); i++) {
						// The name is added before any code, so the new slot is the count minus
						// one. E.g. with 2 parameters and 1 earlier local the count becomes 4, and
						// the value is stored into slot 3.
						variablesTable.AddLocalVariable (node.GetChild (i).String);
						// A declarator with a child has an initializer, which is evaluated onto
						// the stack.
						if (node.GetChild (i).GetChilds() != 0) {
							PrvAddInstruction (node.GetChild (i).GetChild (0));
						} else {
							// Without an initializer a type default is pushed: 0.0f, 0, the empty
							// string or a null object, each taken from the shared constants table.
							if (node.GetChild (i).ReturnType == Symbol.SymbolFloat) {
								instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_FLOAT, (short)PrvAddConstant (0.0f));
							} else if (node.GetChild (i).ReturnType == Symbol.SymbolInt) {
								instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_INT, (short)PrvAddConstant (0));
							} else if (node.GetChild (i).ReturnType == Symbol.SymbolString) {
								instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_STRING, (short)PrvAddConstant (String.Empty));
							} else if (node.GetChild (i).ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) {
								instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_OBJECT_NULL);
							}
						}			
						// Pops the value into the new slot, with the opcode chosen by the declared
						// type.
						if (node.GetChild (i).ReturnType == Symbol.SymbolFloat) {
							instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_FLOAT, (short)(variablesTable.GetNumberOfLocalVariables () - 1));
						} else if (node.GetChild (i).ReturnType == Symbol.SymbolInt) {
							instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_INT, (short)(variablesTable.GetNumberOfLocalVariables () - 1));
						} else if (node.GetChild (i).ReturnType == Symbol.SymbolString) {
							instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_STRING, (short)(variablesTable.GetNumberOfLocalVariables () - 1));
						} else if (node.GetChild (i).ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) {
							instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_OBJECT, (short)(variablesTable.GetNumberOfLocalVariables () - 1));
						}
					}
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_FUNCTION_CALL:
				// Arguments are evaluated left to right, so the last one ends on top of the stack.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				if (node.FunctionDefinitionSymbol.External == false) {
					// Internal calls use the function's index in the program definition, looked up
					// by name.
					int functionIndex = programDefinition.FindFunctionIndex (node.String);
			
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_CALL_FUNCTION, (short)functionIndex);
				} else {
					// External calls store the function name in the constants table and pass that
					// constant's index.
					int functionIndex = PrvAddConstant (node.String);
			
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_CALL_GLOBAL_FUNCTION, (short)functionIndex);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OBJECT_FUNCTION_CALL:
				// All children are pushed first, in tree order; the method name travels as a
				// string constant index.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				int objectFunctionIndex = PrvAddConstant (node.String);
		
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_CALL_OBJECT_FUNCTION, (short)objectFunctionIndex);
				break;
			case SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE:
				// Pushes the children, then reads the field named node.String through its string
				// constant index.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				int objectVariableIndex = PrvAddConstant (node.String);
		
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_OBJECT_VAR, (short)objectVariableIndex);
				break;
			case SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE_ASSIGNATION:
				// Children are pushed in tree order, then INST_STACK_POP_OBJECT_VAR gets the field
				// name's constant index.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				int assignationObjectVariableIndex = PrvAddConstant (node.String);
		
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_OBJECT_VAR, (short)(assignationObjectVariableIndex));
				break;
			case SyntTree.SyntTypeEnum.SYNT_SYMBOLS_TABLE:
				break;
			case SyntTree.SyntTypeEnum.SYNT_VARIABLE:
				// FindVariable gives the table index of the name, and GetVariablePosition maps
				// that index to the slot used by the instruction.
				int pos = variablesTable.FindVariable (node.String);
				pos = variablesTable.GetVariablePosition (pos);
				
				// The push opcode follows the variable's type; other types emit nothing.
				if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_FLOAT, (short)pos);
				} else if (node.ReturnType == Symbol.SymbolInt) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_INT, (short)pos);
				} else if (node.ReturnType == Symbol.SymbolString) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_STRING, (short)pos);
				} else if (node.ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_VAR_OBJECT, (short)pos);
				}
				
				break;
			case SyntTree.SyntTypeEnum.SYNT_IDENTIFIER:
				break;
			case SyntTree.SyntTypeEnum.SYNT_CONSTANT:
				if (node.ReturnType == Symbol.SymbolString) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_STRING, (short)PrvAddConstant (node.String));
				} else if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_FLOAT, (short)PrvAddConstant (node.Float));
				} else if (node.ReturnType == Symbol.SymbolInt) {
					// node.Integer is cast to int before lookup, so the constant is stored as an
					// int.
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_INT, (short)PrvAddConstant ((int)node.Integer));
				} else if (node.ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_PUSH_OBJECT_NULL);
				} 
	
				break;
			case SyntTree.SyntTypeEnum.SYNT_CONVERSION:
				PrvAddInstruction (node.GetChild (0));
				// The result type gives the direction: a float result means the int operand is
				// converted to float, and an int result means the float operand is converted to
				// int.
				if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_INT_TO_FLOAT);
				} else if (node.ReturnType == Symbol.SymbolInt) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_FLOAT_TO_INT);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_ASSIGNATION:
				// The right side is evaluated first, and the assignment then pops it into the
				// left-side target.
				PrvAddInstruction (node.GetChild (1));
				PrvAddVariableAssignationInstruction (node.GetChild (0));
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_EQUAL:
				// Child 1 is pushed first, so child 0 ends on top; child 0's type selects the
				// instructions.
				PrvAddInstruction (node.GetChild (1));
				PrvAddInstruction (node.GetChild (0));
				
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				// Equality is a difference test: two numbers are equal exactly when their
				// difference is zero.
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_FLOAT);
					break;
				// Equality applies NOT to ISZERO_INT of the comparison result; the not-equal case
				// below uses the same sequence without NOT, so the two always produce opposite
				// results.
				case DataType.DataTypeEnum.TYPE_STRING:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_COMPARE_STRING);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_OBJECT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_COMPARE_OBJECT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_NOT_EQUAL:
				PrvAddInstruction (node.GetChild (1));
				PrvAddInstruction (node.GetChild (0));
				
				// Each branch is the matching equality branch with NOT added or removed at the
				// end.
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_STRING:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_COMPARE_STRING);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					break;
				case DataType.DataTypeEnum.TYPE_OBJECT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_COMPARE_OBJECT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISZERO_INT);
					break;
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_GREATER:
				// Pushes child 1 then child 0, the reverse of SYNT_OP_COMPARISON_LESS, and then
				// emits the same instructions, so a > b is compiled as b < a.
				PrvAddInstruction (node.GetChild (1));
				PrvAddInstruction (node.GetChild (0));
				
				// Only int and float operands get a comparison sequence.
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_GREATER_EQUAL:
				// Same swap as greater-than: a >= b is compiled with the less-or-equal sequence on
				// b and a.
				PrvAddInstruction (node.GetChild (1));
				PrvAddInstruction (node.GetChild (0));
				
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVE_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVE_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				}
	
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_LESS:
				// Child 0 is pushed first, then child 1.
				PrvAddInstruction (node.GetChild (0));
				PrvAddInstruction (node.GetChild (1));
				
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				// The result is NOT of "difference is positive or zero", so it is true only when
				// the difference is negative.
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVEORZERO_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_LESS_EQUAL:
				PrvAddInstruction (node.GetChild (0));
				PrvAddInstruction (node.GetChild (1));
				
				switch (node.GetChild (0).ReturnType.DataType.Type) {
				// NOT of "difference is positive", true when the difference is zero or negative;
				// e.g. 3 <= 3 gives difference 0, which is not positive, so the result is true.
				case DataType.DataTypeEnum.TYPE_INT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVE_INT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				case DataType.DataTypeEnum.TYPE_FLOAT:
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ISPOSITIVE_FLOAT);
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
					break;
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_ADDITION:
				// Adding the int literal 1 on the right becomes an increment. E.g. x + 1 emits
				// push x and INST_INC_INT instead of pushing 1 and adding. 1 + x is not matched,
				// because only child 1 is checked.
				if ((node.GetChild (1).Type == SyntTree.SyntTypeEnum.SYNT_CONSTANT) && (node.GetChild (1).ReturnType == Symbol.SymbolInt) && (node.GetChild (1).Integer == 1)) {
					PrvAddInstruction (node.GetChild (0));
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_INC_INT);
				} else {
					for (i=0; i<node.GetChilds(); i++) {
						PrvAddInstruction (node.GetChild (i));
					}
					// The result type picks the opcode; string addition becomes concatenation.
					if (node.ReturnType == Symbol.SymbolFloat) {
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ADD_FLOAT);
					} else if (node.ReturnType == Symbol.SymbolInt) {
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_ADD_INT);
					} else if (node.ReturnType == Symbol.SymbolString) {
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_CONCAT_STRING);
					}
				}
	
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_SUBTRACT:
				// Same shortcut for x - 1, emitted as INST_DEC_INT.
				if ((node.GetChild (1).Type == SyntTree.SyntTypeEnum.SYNT_CONSTANT) && (node.GetChild (1).ReturnType == Symbol.SymbolInt) && (node.GetChild (1).Integer == 1)) {
					PrvAddInstruction (node.GetChild (0));
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_DEC_INT);
				} else {
					for (i=0; i<node.GetChilds(); i++) {
						PrvAddInstruction (node.GetChild (i));
					}
					if (node.ReturnType == Symbol.SymbolFloat) {
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_FLOAT);
					} else if (node.ReturnType == Symbol.SymbolInt) {
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_SUB_INT);
					}
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_MULTIPLICATION:
				// Operands are pushed in order, and the result type picks the opcode; other types
				// emit no operator.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_MULT_FLOAT);
				} else if (node.ReturnType == Symbol.SymbolInt) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_MULT_INT);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_DIVISION:
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				// Int and float only, chosen by the result type as in multiplication.
				if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_DIV_FLOAT);
				} else if (node.ReturnType == Symbol.SymbolInt) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_DIV_INT);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_INCREMENT:
				// Postfix form: the value is pushed and duplicated, and the top copy is
				// incremented and stored back. The expression thus leaves the old value on the
				// stack; e.g. x = 5 leaves 5 there and x becomes 6.
				PrvAddInstruction (node.GetChild (0));
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_DUP);
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_INC_INT);
				PrvAddVariableAssignationInstruction (node.GetChild (0));
				
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_DECREMENT:
				// Mirrors the increment: stores the value minus one and leaves the old value on
				// the stack.
				PrvAddInstruction (node.GetChild (0));
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_DUP);
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_DEC_INT);
				PrvAddVariableAssignationInstruction (node.GetChild (0));
				
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_AND:
				// Both operands are always evaluated, since no jump skips the right side; its side
				// effects happen even when the left side already decides the result.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_AND);
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_OR:
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_OR);
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_NOT:
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NOT);
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_NEGATE:
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				
				if (node.ReturnType == Symbol.SymbolFloat) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NEGATE_FLOAT);
				} else if (node.ReturnType == Symbol.SymbolInt) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_NEGATE_INT);
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_OP_POSITIVATE:
				// Unary plus emits only its operand.
				for (i=0; i<node.GetChilds(); i++) {
					PrvAddInstruction (node.GetChild (i));
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_IF:
				// The condition is pushed and consumed by a jump-if-zero whose offset stays 0
				// until the branch sizes are known.
				PrvAddInstruction (node.GetChild (0));
				int jumpIfZeroPos = instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP_IF_ZERO, 0);
				PrvAddInstruction (node.GetChild (1));
				int jumpOverElsePos = 0;
				// A third child is the else branch, so the then branch must end with a jump over
				// it.
				if (node.GetChilds() == 3) {
					jumpOverElsePos = instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP, 0);
				} 
						
				int currentInstructions = instructionsList.GetInstructions ();
				// The offset is target minus the jump's position minus 3 (1 + 2); e.g. a jump at
				// 10 with 25 emitted gives 25 - 10 - 3 = 12. Because this is patched after the
				// jump over else, a false condition lands at the start of the else body.
				instructionsList.SetParameter (jumpIfZeroPos, (short)(currentInstructions - jumpIfZeroPos - 1 - 2));
						
				if (node.GetChilds() == 3) {
					PrvAddInstruction (node.GetChild (2));
					currentInstructions = instructionsList.GetInstructions ();
					// Patches the unconditional jump to land after the else body.
					instructionsList.SetParameter (jumpOverElsePos, (short)(currentInstructions - jumpOverElsePos - 1 - 2));
				}
				break;
			case SyntTree.SyntTypeEnum.SYNT_WHILE:
				// The loop start is the first condition instruction, so each iteration
				// re-evaluates the condition.
				int posWhile = instructionsList.GetInstructions ();
				PrvAddInstruction (node.GetChild (0));
				int posIf = instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP_IF_ZERO, 0);
				PrvAddInstruction (node.GetChild (1));
				int posEndWhile = instructionsList.GetInstructions ();
				// Negative offset back to the condition: e.g. condition at 0 and body ending at 20
				// gives 0 - 20 - 3 = -23.
				int backJumpOffset = posWhile - posEndWhile - 1 - 2;
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP, (short)backJumpOffset);
				int loopExitPos = instructionsList.GetInstructions ();
				// The exit target is just past the back jump; e.g. a jump-if-zero at 5 and an exit
				// at 23 give 23 - 5 - 3 = 15.
				instructionsList.SetParameter (posIf, (short)(loopExitPos - posIf - 1 - 2));
				
				break;
			case SyntTree.SyntTypeEnum.SYNT_FOR:
				// Locals declared while compiling the loop are removed when it ends, restoring
				// this count.
				int forVariables = variablesTable.GetNumberOfLocalVariables ();
				// Children 0 and 1 run once before the loop; child 1's value, if any, is
				// discarded.
				PrvAddInstruction (node.GetChild (0));
				PrvAddInstruction (node.GetChild (1));
						
				if (node.GetChild (1).ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_VOID) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP);
				}
						
				// Each iteration jumps back here, to the condition in child 2.
				int conditionPos = instructionsList.GetInstructions ();
						
				PrvAddInstruction (node.GetChild (2));
				int jz = instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP_IF_ZERO, 0);
				// Child 4 is emitted before child 3, so child 3 runs after each pass of child 4;
				// its value is popped so iterations do not grow the stack.
				PrvAddInstruction (node.GetChild (4));
				PrvAddInstruction (node.GetChild (3));
						
				if (node.GetChild (3).ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_VOID) {
					instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP);
				}
						
				int currentPos = instructionsList.GetInstructions ();
				// Same offset formula as the while loop, giving a negative jump back to
				// conditionPos.
				int jumpOffset = conditionPos - currentPos - 1 - 2;
				instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_JUMP, (short)jumpOffset);
						
				currentPos = instructionsList.GetInstructions ();
				jumpOffset = currentPos - jz - 1 - 2;
				// The exit jump is patched last, so it targets the instruction after the back
				// jump.
				instructionsList.SetParameter (jz, (short)jumpOffset);
						
				while (variablesTable.GetNumberOfLocalVariables () != forVariables) {
					variablesTable.RemoveLastVariable ();
				}
						
				break;
			case SyntTree.SyntTypeEnum.SYNT_NONE:
				break;
			}
		}
		
		
		/// <summary>
		/// Emits the store half of an assignment: pops the stack top into a variable's slot, using
		/// the same name-to-slot mapping as a read. Only SYNT_VARIABLE targets are handled, and
		/// other node kinds emit nothing.
		/// </summary>
		private void PrvAddVariableAssignationInstruction (SyntTree node)
		{
			switch (node.Type) {
			case SyntTree.SyntTypeEnum.SYNT_VARIABLE:
				{
					int pos = variablesTable.FindVariable (node.String);
					pos = variablesTable.GetVariablePosition (pos);
							
					// The opcode follows the DataType kind; other kinds emit no store.
					switch (node.ReturnType.DataType.Type) {
					case DataType.DataTypeEnum.TYPE_INT:
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_INT, (short)pos);
						break;
					case DataType.DataTypeEnum.TYPE_FLOAT:
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_FLOAT, (short)pos);
						break;
					case DataType.DataTypeEnum.TYPE_STRING:
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_STRING, (short)pos);
						break;
					case DataType.DataTypeEnum.TYPE_OBJECT:
						instructionsList.AddInstruction (InstructionsList.InstructionsEnum.INST_STACK_POP_VAR_OBJECT, (short)pos);
						break;
					}
				}
				break;
			}
		}
	}
}
