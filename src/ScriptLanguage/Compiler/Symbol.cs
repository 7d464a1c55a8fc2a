/*
 * Builds the entries of the compiler's symbol tables (data types, variables, functions and
 * constants) through static factory methods, since every constructor is private. The built-in
 * primitive types are shared static instances, and function symbols resolve their return and
 * parameter types to other symbols and derive a signature string from them. Object definitions are
 * registered in two steps. PreRegisterObjectDefinition adds a type symbol that owns a child
 * SymbolTable whose parent is the given table, and RegisterObjectDefinition then fills that child
 * table with functions, variables and constants. Print renders a symbol and its nested tables as
 * indented text.
 */
using ScriptLanguage.Shared;
using System;
using System.Collections.Generic;

namespace ScriptLanguage.Compiler
{
    public class Symbol
    {
        public enum SymbolTypeEnum
        {
            SYMBOL_TYPE_DATA_TYPE,
            SYMBOL_TYPE_VARIABLE,
            SYMBOL_TYPE_FUNCTION,
	        SYMBOL_TYPE_CONSTANT,
        }

        private string name = string.Empty;
	    private string fullFunctionName = string.Empty;
	    private SymbolTypeEnum type;
	    /// <summary>
	    /// For variables and constants this holds the symbol of their type, and for functions the
	    /// return type; the shared primitive type symbols leave it null.
	    /// </summary>
	    private Symbol returnType;
	    private List<Symbol> parameters = new List<Symbol>();
	    /// <summary>
	    /// Set only on object definition type symbols, where it holds that type's members.
	    /// </summary>
	    private SymbolTable symbolsTable;
	    /// <summary>
	    /// Filled in from outside through SetNumberOfVariables; Print shows it only for function
	    /// symbols.
	    /// </summary>
	    private int numberOfVariables;
	    private bool external;
	    private bool readOnly;

	    private DataType dataType;
        private ConstantDefinition constant;

	    private Symbol(){
        }

	    /// <summary>
	    /// Type symbols take their name from the wrapped DataType, so lookups by type name find
	    /// them.
	    /// </summary>
	    private Symbol(SymbolTypeEnum type, DataType dataType){
		    this.type = type;
		    this.dataType = dataType;
		    this.name = dataType.Name;
	    }

        public static Symbol SymbolInt = new Symbol(SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE, DataType.DataTypeInt);
        public static Symbol SymbolFloat = new Symbol(SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE, DataType.DataTypeFloat);
        public static Symbol SymbolString = new Symbol(SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE, DataType.DataTypeString);
        public static Symbol SymbolObjectNull = new Symbol(SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE, DataType.DataTypeObjectNull);
        public static Symbol SymbolVoid = new Symbol(SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE, DataType.DataTypeVoid);

	    public string Name { get { return name; } }
	    public string FullFunctionName { get { return fullFunctionName; } }
	    public SymbolTypeEnum Type { get { return type; } }
	    public Symbol ReturnType { get { return returnType; } }
	    public SymbolTable SymbolsTable { get { return symbolsTable; } }
	    public int NumberOfVariables { get { return numberOfVariables; } }
	    public bool External { get { return external; } }
	    public bool ReadOnly { get { return readOnly; } }
	    public List<Symbol> Parameters { get { return parameters; } }
	    public DataType DataType { get { return dataType; } }
        public ConstantDefinition Constant { get { return constant; } }

	    /// <summary>
	    /// The caller's list is copied with AddRange, so later edits to it do not change this
	    /// symbol. The return type is checked first because UpdateFullFunctionName reads
	    /// ReturnType.Name.
	    /// </summary>
	    public static Symbol CreateFunction(string name, Symbol returnType, List<Symbol> parameters){

		    if(returnType == null){
			    throw new ArgumentException("Invalid null retrn type function symbol creation");
		    }

		    Symbol s = new Symbol();
		    s.type = SymbolTypeEnum.SYMBOL_TYPE_FUNCTION;
		    s.name = name;
		    s.returnType = returnType;
            s.parameters.AddRange(parameters);
		    s.UpdateFullFunctionName();
		    return s;

	    }

	    /// <summary>
	    /// Return and parameter types are resolved through the given table. A parameter whose type
	    /// is missing is not checked here; CreateVariable throws for it and names the parameter in
	    /// the message.
	    /// </summary>
	    public static Symbol CreateExternalFunction(Function function, SymbolTable symbolsTable){

		    Symbol s = new Symbol();
		    s.type = SymbolTypeEnum.SYMBOL_TYPE_FUNCTION;
		    s.returnType = symbolsTable.FindGlobalSymbol(function.ReturnType);
		    s.external = true;
		    s.name = function.FunctionName;

		    // The return type is assigned before this check, so the exception reports the
		    // DataType's name rather than a symbol's.
		    if(s.returnType == null){
                throw new ArgumentException("No symbol found for data type " + function.ReturnType.Name);
		    }

            foreach (VariableDefinition p in function.Parameters){

			    Symbol parameterType = symbolsTable.FindGlobalSymbol(p.Type);
			    Symbol parameter = CreateVariable(p.Name, parameterType);
			    s.parameters.Add(parameter);

		    }

		    s.UpdateFullFunctionName();
		    return s;

	    }

	    /// <summary>
	    /// A variable keeps its type symbol in returnType, the same field that holds a function's
	    /// return type, so UpdateFullFunctionName can read parameter types from it.
	    /// </summary>
	    public static Symbol CreateVariable(string name, Symbol type){

		    if(type == null){
			    throw new ArgumentException("Invalid null type in variable symbol creation, variable name: " + name);
		    }

		    return new Symbol{
			    type = SymbolTypeEnum.SYMBOL_TYPE_VARIABLE,
			    name = name,
			    returnType = type,
		    };

	    }

	    /// <summary>
	    /// Same as CreateVariable, but the symbol is marked external and carries the read-only
	    /// flag, which no other factory sets.
	    /// </summary>
	    public static Symbol CreateExternalVariable(string name, Symbol type, bool readOnly){

		    if(type == null){
			    throw new ArgumentException("Invalid null type in external variable symbol creation");
		    }

		    return new Symbol{
			    type = SymbolTypeEnum.SYMBOL_TYPE_VARIABLE,
			    name = name,
			    returnType = type,
			    external = true,
			    readOnly = readOnly
		    };

	    }

        /// <summary>
        /// Adds only the type symbol with an empty member table, so the type can be found by name
        /// in symbolsTable before RegisterObjectDefinition fills in its members.
        /// </summary>
        public static void PreRegisterObjectDefinition(ScriptObjectDefinition definition, SymbolTable symbolsTable)
        {
            // Register symbol table in the symbols table
            SymbolTable table = new SymbolTable();
            table.ParentTable = symbolsTable;

            // Register class name in the symbols table
            Symbol definitionSymbol = new Symbol();
            definitionSymbol.type = SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE;
            definitionSymbol.name = definition.Name;
            definitionSymbol.symbolsTable = table;
            definitionSymbol.dataType = definition.DataType;

            symbolsTable.AddSymbol(definitionSymbol);
        }

        public static void RegisterObjectDefinition(ScriptObjectDefinition definition, SymbolTable symbolsTable)
        {
            // Pre-registration happens here only if no local symbol with this name exists yet.
            // This lets callers either pre-register first or skip that step.
            if (symbolsTable.FindLocalSymbol(definition.Name) == null)
            {
                PreRegisterObjectDefinition(definition, symbolsTable);
            }

            Symbol definitionSymbol = symbolsTable.FindLocalSymbol(definition.Name);
            SymbolTable table = definitionSymbol.symbolsTable;

            // Register functions and variables in the symbols table
            foreach (Function function in definition.Functions)
            {
                // Functions are resolved against the child table instead of the outer one.
                table.AddSymbol(Symbol.CreateExternalFunction(function, table));
            }
            foreach (VariableDefinition variableDefinition in definition.Variables)
            {
                // The type is checked here so that the error names the missing data type before
                // the lookup is repeated for the real insertion.
                if (table.FindGlobalSymbol(variableDefinition.Type) == null)
                {
                    throw new ArgumentException("No symbol found for data type " + variableDefinition.Type.Name);
                }

                table.AddSymbol(CreateExternalVariable(variableDefinition.Name, table.FindGlobalSymbol(variableDefinition.Type), variableDefinition.Readonly));
            }
            foreach (ConstantDefinition constantDefinition in definition.Constants)
            {
                table.AddSymbol(CreateConstant(constantDefinition.Name, constantDefinition, table));
            }
        }

        /// <summary>
        /// Constant symbols keep the whole ConstantDefinition so its value stays reachable. Their
        /// type is resolved like a variable's and stored in returnType.
        /// </summary>
        public static Symbol CreateConstant(string name, ConstantDefinition constant, SymbolTable symbolsTable)
        {
            Symbol s = new Symbol();
            s.type = SymbolTypeEnum.SYMBOL_TYPE_CONSTANT;
            s.name = name;
            s.returnType = symbolsTable.FindGlobalSymbol(constant.Type);
            s.constant = constant;

            if (s.returnType == null)
            {
                throw new ArgumentException("No symbol found for data type " + constant.Type.Name);
            }

             return s;
        }

	    /// <summary>
	    /// Builds a signature of the form Return#Name(p1,p2) from the type names. For example, name
	    /// Max with a return type symbol named int and two int parameters gives int#Max(int,int),
	    /// and no parameters gives int#Max(). Every parameter needs a non-null ReturnType.
	    /// </summary>
	    private void UpdateFullFunctionName(){

		    fullFunctionName = string.Empty;
		    fullFunctionName += ReturnType.Name;
		    fullFunctionName += "#";
		    fullFunctionName += Name;
		    fullFunctionName += "(";

		    for(int i = 0; i < parameters.Count; i++){
			    if(i != 0){
				    fullFunctionName += ",";
			    }
			    fullFunctionName += parameters[i].ReturnType.Name;
		    }

		    fullFunctionName += ")";

	    }

	    public void SetNumberOfVariables(int n){
		    numberOfVariables = n;
	    }

	    /// <summary>
	    /// n is the indent depth, with four spaces per level. Nested items are printed one or two
	    /// levels deeper, and the method recurses into parameters and child tables.
	    /// </summary>
	    public string Print(int n){

		    string str = string.Empty;
		    for(int i = 0; i < n; i++){
			    str += "    ";
		    }

		    string symbolTypeStr = String.Empty;
		    switch(Type){

		    case SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE:
			    symbolTypeStr = "Data Type";
			    break;
		    case SymbolTypeEnum.SYMBOL_TYPE_VARIABLE:
			    symbolTypeStr = "Variable";
			    break;
		    case SymbolTypeEnum.SYMBOL_TYPE_FUNCTION:
			    symbolTypeStr = "Function";
			    break;

		    }

		    str += string.Format("Symbol: {0}, Type: {1}", Name, symbolTypeStr);
		    if(ReturnType != null){
			    str += string.Format(", Returns: {0}\n", ReturnType.Name);
		    }else{
			    str += "\n";
		    }

		    // parameters is set at construction and never reassigned, so this header appears for
		    // every symbol, with an empty list for non-functions.
		    if(parameters != null){

			    for(int i = 0; i < n+1; i++){
				    str += "    ";
			    }
			    str += "Parameters: \n";

			    foreach(Symbol symbol in parameters){
				    str += symbol.Print(n+2);
			    }
		    }


		    if(Type == SymbolTypeEnum.SYMBOL_TYPE_FUNCTION){

			    for(int i = 0; i < n+1; i++){
				    str += "    ";
			    }

			    str += string.Format("Number of local vars: {0}\n", NumberOfVariables);

		    }

		    // Only object definition types have a child table, and its contents are printed two
		    // levels deeper than this symbol.
		    if(SymbolsTable != null){

			    for(int i = 0; i < n+1; i++){
				    str += "    ";
			    }
			    str += "Additional symbols: \n";
			    str += SymbolsTable.Print(n+2);

		    }

		    return str;
	    }
    }
}
