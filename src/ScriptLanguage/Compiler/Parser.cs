/*
 * Turns script source text into a typed syntax tree by recursive descent. GenSyntTree builds the
 * base symbol table, loads the first lexem and descends from PrvFunctions through declarations,
 * statements and a chain of expression levels. Each method returns null without consuming input
 * when its construct is not present, which lets callers try alternatives in turn. All methods
 * share one current lexem, a small rewind stack filled by PrvReturnLexem, and a chain of nested
 * SymbolTable scopes that functions, blocks, for and foreach push and pop. While parsing, operand
 * types are checked, int/float mismatches get conversion nodes, foreach is lowered to a for node,
 * and each function's stack slot count is tallied. External functions and object definitions must
 * be set, and text given through SetProgram, before GenSyntTree; the first ParserError ends the
 * parse.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.Shared;
using UnityEngine;

namespace ScriptLanguage.Compiler
{
    /// <summary>
    /// Syntax analyzer and syntax tree generator
    /// 
    /// Grammar:
    ///  [Program]
    ///  * = any number of occurrences
    ///  + = at least once 
    ///  ? = optional (once or none)
    ///  
    /// Functions:
    /// functions:                       (found_type, syntTree) functionDeclaration functions*
    /// functionDeclaration:             (found_type, syntTree) IDENTIFIER IDENTIFIER "(" (IDENTIFIER IDENTIFIER)* ")" instructions
    /// instructions:                    (found_type, syntTree) "{" instruction* "}"
    /// instruction:                     (found_type, syntTree) ";" | expresion ";" | variableDeclaration | if | for | forEach | while | return .
    /// variableDeclaration:             (found_type, syntTree) IDENTIFIER (IDENTIFIER ("=" expresion)?)+ ";"
    /// if:                              (found_type, syntTree) "if" "(" expresion ")" instruction ("else" instruction)?
    /// for:                             (found_type, syntTree) "for" "(" variableDeclaration ";" expresion ";" expresion ")" instruction
    /// forEach:                         (found_type, syntTree) "foreach" "(" IDENTIFIER IDENTIFIER "in" expresion ")" instruction
    /// while:                           (found_type, syntTree) "while" "(" expresion ")" instruction
    /// return:                          (found_type, syntTree) "return" expresion ";"
    /// 
    /// Expresions:
    /// expresion:                       (found_type, syntTree) additionSubstraction ("=" | "+=" | "-=" | "==" | "!=" | ">" | ">=" | "<" | "<=") additionSubstraction 
    /// additionSubstraction:            (found_type, syntTree) multiplicationDivision (("+" | "-") multiplicationDivision)*
    /// multiplicationDivision:          (found_type, syntTree) or (("*" | "/") or)*
    /// or:                              (found_type, syntTree) and ("||" and)*
    /// and:                             (found_type, syntTree) incrementOrDecrement ("&&" incrementOrDecrement)*
    /// incrementOrDecrement:            (found_type, syntTree) unary ("++" | "--")*
    /// unary:                           (found_type, syntTree) ( "!" | "+" | "-")* value
    /// value:                           (found_type, syntTree) value2 ( object_member | object_index)*
    /// value2:                          (found_type, syntTree) variable | functionCall | objectType | constant | "(" expresion ")"
    /// variable:                        (found_type, syntTree) IDENTIFIER
    /// functionCall:                    (found_type, syntTree) IDENTIFIER "(" (expresion)? ( "," expresion)* ")"
    /// objectType:                      (found_type, syntTree) IDENTIFIER [ "." | "[" ]
    /// constant:                        (found_type, syntTree) integer | float | string | "null"
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Depth of the rewind stack. Each PrvReturnLexem pushes one lexem and each PrvGetLexem
        /// pops one, so at most 12 rewound lexems can wait at once before "Lexems stack is full" is
        /// raised.
        /// </summary>
        private const int MAX_LEXEMS_STACK_SIZE = 12;

        //Members
        private Lexer lexer;
        /// <summary>
        /// The lexem every Prv method inspects first. Reading from the lexer fills this object in
        /// place, which is why methods that need an earlier lexem later take a Clone of it before
        /// advancing.
        /// </summary>
        private Lexem lexem; //Current lexem
        /// <summary>
        /// Pushed-back lexems used as a LIFO: the last one pushed is the next one PrvGetLexem
        /// returns, and the lexer is only read again once the stack is empty.
        /// </summary>
        private Lexem[] lexemsStack; //Lexems stack (previous lexems)
        /// <summary>
        /// Number of live entries in lexemsStack; zero means the next PrvGetLexem reads from the
        /// lexer.
        /// </summary>
        private int lexemsStackPosition;
        /// <summary>
        /// Innermost scope in effect while parsing. Nested scopes link upward through ParentTable,
        /// and each construct that opens a scope sets this field back to the parent when it
        /// finishes or throws.
        /// </summary>
        private SymbolTable symbolsTable;

        /// <summary>
        /// Base type symbols cached from Symbol's statics, so type checks throughout the parser
        /// compare node return types directly against these fields.
        /// </summary>
        private Symbol symbolInt;
        private Symbol symbolFloat;
        private Symbol symbolString;
        private Symbol symbolObjectNull;
        private Symbol symbolVoid;

        /// <summary>
        /// Declared return type of the function whose body is being parsed; PrvReturn converts each
        /// returned expression to it and rejects anything that still differs.
        /// </summary>
        private Symbol returnType; //Current function return type
        /// <summary>
        /// Running count of stack slots in use at the current point: the parameters, one slot for a
        /// non-void return value, and each variable declared in the scopes still open.
        /// </summary>
        private int stackVariables;
        /// <summary>
        /// Peak value stackVariables reached in the current function, written into the function
        /// symbol with SetNumberOfVariables once the body is parsed.
        /// </summary>
        private int maxVariables; //Maximum variables found on the stack

        //External functions
        private List<Function> externalFunctions;
        /// <summary>
        /// Both external lists are read only in PrvCreateSymbolsTable, which GenSyntTree calls, so
        /// the setters must run before GenSyntTree for the definitions to be visible to scripts.
        /// </summary>
        private List<ScriptObjectDefinition> externalObjectDefinitions;

        /// <summary>
        /// Constructor
        /// </summary>
        public Parser()
        {
            // The rewind stack is allocated once at full size; only lexemsStackPosition says which
            // entries are live.
            lexemsStack = new Lexem[Parser.MAX_LEXEMS_STACK_SIZE];
            lexemsStackPosition = 0;
            lexer = new Lexer();
            lexem = new Lexem();
        }

        /// <summary>
        /// Clear the parser
        /// </summary>
        public void Clear()
        {
            // Setting the position to zero discards any rewound lexems, because entries at or
            // above the position are never read.
            this.lexemsStackPosition = 0;

            //Clear lexer and create a new one
            this.lexer.Clear();
            // The new lexer has no program text, so SetProgram must be called again before the
            // next GenSyntTree. The symbol table is not reset here because GenSyntTree rebuilds it
            // on every call.
            this.lexer = new Lexer();

            //Create a new lexem
            this.lexem = new Lexem();
        }

        /// <summary>
        /// Set program text
        /// </summary>
        /// <param name="text">Program text</param>
        public void SetProgram(string text)
        {
            // The lexer is cleared before receiving the new text; the rewind stack and current
            // lexem are left as they are, so call Clear first when reusing a parser after a failed
            // parse.
            this.lexer.Clear();
            this.lexer.SetTextToParse(text);
        }

        /// <summary>
        /// Set external functions
        /// </summary>
        /// <param name="functions">Functions</param>
        public void SetExternalsFunctions(List<Function> functions)
        {
            // The list is kept by reference and read when GenSyntTree rebuilds the symbol table,
            // so changes made to it before that call are picked up.
            this.externalFunctions = functions;
        }

        /// <summary>
        /// Set externals object definitions
        /// </summary>
        /// <param name="definitions">Definitions</param>
        public void SetExternalsObjectsDefinitions(List<ScriptObjectDefinition> definitions)
        {
            this.externalObjectDefinitions = definitions;
        }
        
        /// <summary>
        /// Generate syntax tree
        /// </summary>
        /// <param name="root">Syntax tree root</param>
        /// <param name="errors">List of errors</param>
        /// <returns>true if it could generate the syntax tree, false if not</returns>
        public bool GenSyntTree(out SyntTree root, ref List<ParserError> errors)
        {
            // Each call rebuilds the base symbol table from the current external lists, and the
            // tree and error reported describe only this call.
            bool success = true;

            //Create base symbols table
            this.PrvCreateSymbolsTable();

            //Clear root node
            root = null;

            //Parse
            try
            {
                // The first lexem must be loaded before descending, because every Prv method
                // starts by inspecting this.lexem rather than reading a lexem itself.
                this.PrvGetLexem(); //Get the first lexem
                // If PrvFunctions throws, this assignment never happens and root stays null for
                // the caller.
                root = this.PrvFunctions(); //Process all functions
            }
            catch (ParserError err)
            {
                // Only ParserError is caught here. It is logged to the Unity console and appended
                // to errors; since the first error aborts the whole parse, at most one error is
                // added per call. Other exception types reach the caller.
                Debug.LogException(err);
                errors.Add(err);
                success = false;
            }

            //Return success
            return success;
        }

        /// <summary>
        /// Get lexem
        /// Get the next lexem and place it on this.lexem
        /// </summary>
        private void PrvGetLexem()
        {
            //Check if the lexems stack has any lexems
            if (this.lexemsStackPosition > 0)
            {
                // A rewound lexem is used before anything new is read. The popped object becomes
                // the current lexem, so the next lexer read overwrites that object, which no
                // longer sits in a live stack slot.
                this.lexem = this.lexemsStack[--this.lexemsStackPosition];
            }
            else
            {
                //Get lexem from the lexer
                if (!this.lexer.GetLexem(this.lexem))
                {
                    // A false result from the lexer aborts the parse with an error at the current
                    // lexem's position.
                    throw this.CreateParserError("Unexpected character");
                }
            }
        }

        /// <summary>
        /// Return lexem to stack (=undo PrvGetLexem)
        /// </summary>
        /// <param name="lexem">Lexem that becomes the current one</param>
        private void PrvReturnLexem(Lexem lexem)
        {
            // Pushes a copy of the current lexem and makes the given one current, so the pushed
            // lexem is what the next PrvGetLexem returns. To rewind A B while C is current, call
            // it with B and then with A: the stack holds C then B, and the following reads yield B
            // and then C.
            if (this.lexemsStackPosition == Parser.MAX_LEXEMS_STACK_SIZE)
            {
                throw this.CreateParserError("Lexems stack is full");
            }

            //Add lexem to stack
            this.lexemsStack[this.lexemsStackPosition++] = this.lexem.Clone(); //We need to make a copy because we are not allocating memory on our stack

            //Set lexem to be the new one
            this.lexem = lexem;
        }

        /// <summary>
        /// Create symbol table with the base symbols
        /// </summary>
        private void PrvCreateSymbolsTable()
        {
            // A fresh root table is built on every parse, filled in this order: the five base
            // types, the external object definitions, then the external functions.
            this.symbolsTable = new SymbolTable();

            this.symbolInt = Symbol.SymbolInt;
            this.symbolsTable.AddSymbol(this.symbolInt);

            this.symbolFloat = Symbol.SymbolFloat;
            this.symbolsTable.AddSymbol(this.symbolFloat);

            this.symbolString = Symbol.SymbolString;
            this.symbolsTable.AddSymbol(this.symbolString);

            this.symbolObjectNull = Symbol.SymbolObjectNull;
            this.symbolsTable.AddSymbol(this.symbolObjectNull);

            this.symbolVoid = Symbol.SymbolVoid;
            this.symbolsTable.AddSymbol(this.symbolVoid);

            //Add external objects definitions
            if (this.externalObjectDefinitions != null)
            {
                //First preregister all the object names
                foreach (ScriptObjectDefinition objectDefinition in this.externalObjectDefinitions)
                {
                    // Every object name is pre-registered before any definition is registered, so
                    // when the second pass runs, every external object name is already in the
                    // table regardless of the list order.
                    Symbol.PreRegisterObjectDefinition(objectDefinition, this.symbolsTable);
                }

                //Register all the object definitions
                foreach (ScriptObjectDefinition objectDefinition in this.externalObjectDefinitions)
                {
                    Symbol.RegisterObjectDefinition(objectDefinition, this.symbolsTable);
                }
            }

            //Add external functions
            if (this.externalFunctions != null)
            {
                foreach (Function function in this.externalFunctions)
                {
                    // Each external function becomes a symbol in the root table, so scripts
                    // resolve it by name through FindGlobalSymbol in the same way as functions
                    // they declare themselves.
                    Symbol symbol = Symbol.CreateExternalFunction(function, this.symbolsTable);
                    this.symbolsTable.AddSymbol(symbol);
                }
            }
        }

        /// <summary>
        /// Add a symbol table to a SyntTree
        /// </summary>
        /// <param name="symbolsTable">Symbol table</param>
        /// <returns>Syntax tree with the SYNT_SYMBOLS_TABLE type and the symbol table</returns>
        private SyntTree PrvAddSymbolsTable(SymbolTable symbolsTable)
        {
            // Symbol-table nodes are placed as the first child of function lists, function
            // declarations, instruction lists and for nodes, carrying the scope used for that
            // subtree.
            return new SyntTree() { Type = SyntTree.SyntTypeEnum.SYNT_SYMBOLS_TABLE, SymbolsTable = symbolsTable };
        }

        /// <summary>
        /// Return a node converted from its type to the wanted return type
        /// Conversions are done between int and float
        /// </summary>
        private SyntTree PrvConvertReturnType(SyntTree node, Symbol returnType)
        {
            // Only int to float and float to int are converted, by wrapping the node in a
            // SYNT_CONVERSION node of the target type with the original node as its only child.
            // Example: the int constant 3 requested as float becomes CONVERSION(float) over
            // CONSTANT 3. Any other mismatch returns the node unchanged, and callers detect it by
            // comparing ReturnType afterwards.
            if (node.ReturnType != returnType)
            {
                if (node.ReturnType == this.symbolInt)
                {
                    if (returnType == this.symbolFloat)
                    {
                        //Must convert node returned value from int to float
                        SyntTree conversionNode = new SyntTree();
                        conversionNode.Type = SyntTree.SyntTypeEnum.SYNT_CONVERSION;
                        conversionNode.ReturnType = this.symbolFloat;
                        conversionNode.AddChild(node);
                        node = conversionNode;
                    }
                }
                else if (node.ReturnType == this.symbolFloat && returnType == this.symbolInt)
                {
                    //Must convert node returned value from float to int
                    SyntTree conversionNode = new SyntTree();
                    conversionNode.Type = SyntTree.SyntTypeEnum.SYNT_CONVERSION;
                    conversionNode.ReturnType = this.symbolInt;
                    conversionNode.AddChild(node);
                    node = conversionNode;
                }
            }

            //Return node
            return node;
        }

        //Create a parser error at the current lexem position
        private ParserError CreateParserError(string description)
        {
            // Errors carry the line and column of the current lexem, which is where the problem
            // was noticed; that is often the lexem just after the offending construct, for example
            // the one after a function's closing brace for a missing return.
            return new ParserError(description, this.lexem.Line, this.lexem.Column);
        }

        /// <summary>
        /// Grammar:
        /// functions ->     (found_type, syntTree) functionDeclaration functions*
        /// </summary>
        private SyntTree PrvFunctions()
        {
            SyntTree root = null;
            root = new SyntTree();
            // The root list holds the global symbol table as child 0, followed by one
            // SYNT_FUNCTION_DECLARATION node per function in source order.
            root.Type = SyntTree.SyntTypeEnum.SYNT_FUNCTIONS_LIST;

            //First add the symbols table node
            root.AddChild(this.PrvAddSymbolsTable(this.symbolsTable));

            //Read functions until there are no more lexems
            while (this.lexem.Type != Lexem.LexTypeEnum.LEX_EOF)
            {
                //Try to handle a function declaration
                SyntTree declarationNode = this.PrvFunctionDeclaration();

                // Only function declarations are accepted at top level: any other leading lexem
                // makes PrvFunctionDeclaration return null and the parse fails here. If the first
                // lexem is already EOF, the list holds just the symbol-table node.
                if (declarationNode == null)
                {
                    throw this.CreateParserError("Function declaration expected");
                }
                else
                {
                    //Add node to functions node
                    root.AddChild(declarationNode);
                }
            }

            return root;
        }

        /// <summary>
        /// functionDeclaration ->     (found_type, syntTree) IDENTIFIER IDENTIFIER "(" (IDENTIFIER IDENTIFIER)* ")" instructions
        /// </summary>
        private SyntTree PrvFunctionDeclaration()
        {
            SyntTree root = null;

            // Reads a type name, a function name and "(" one lexem at a time, and pushes the read
            // lexems back through the rewind stack when the shape does not match, so they can be
            // read again.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
            {
                //Get return type symbol
                Symbol returnDataType = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                // An identifier absent from every scope is an error at once, while a known
                // identifier that is not a data type just means this is not a declaration and null
                // is returned.
                if (returnDataType == null)
                {
                    throw this.CreateParserError("Return type not found: " + this.lexem.String);
                }
                else if (returnDataType.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE)
                {
                    //Not a data type, it's not a function declaration
                    return root;
                }

                // Cloned because PrvGetLexem reuses the current lexem object, and this copy may be
                // needed for a rewind further down.
                Lexem functionReturnTypeLexem = this.lexem.Clone();
                this.PrvGetLexem();

                if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
                {
                    //Function name

                    Symbol existingSymbol = this.symbolsTable.FindLocalSymbol(this.lexem.String);
                    // The name is checked only in the current table, which at top level is the
                    // root table holding base types, externals and functions declared earlier in
                    // the text.
                    if (existingSymbol != null)
                    {
                        throw this.CreateParserError("Duplicated identifier: " + this.lexem.String);
                    }

                    Lexem functionNameLexem = this.lexem.Clone();
                    this.PrvGetLexem();
                    // Only a "(" after the two identifiers confirms a function; otherwise both
                    // lexems are pushed back in the else branch below.
                    if (this.lexem.Type == Lexem.LexTypeEnum.LEX_PAR_OPEN)
                    {
                        //It's a function

                        this.PrvGetLexem();

                        //Save current return type and create new symbols table
                        Symbol previousReturnType = this.returnType;
                        // The function gets its own scope, a child of the root table, which holds
                        // its parameters; the body block then nests another scope under this one.
                        SymbolTable previousSymbolTable = this.symbolsTable;
                        this.returnType = returnDataType;
                        this.symbolsTable = new SymbolTable();
                        this.symbolsTable.ParentTable = previousSymbolTable; //Set parent table

                        //Create function node
                        root = new SyntTree();
                        root.Type = SyntTree.SyntTypeEnum.SYNT_FUNCTION_DECLARATION;
                        root.ReturnType = returnDataType;

                        //Add symbols table to function node
                        root.AddChild(this.PrvAddSymbolsTable(this.symbolsTable));

                        //Read parameters
                        List<Symbol> parameters = new List<Symbol>();
                        // The finally below restores the enclosing table and return type even when
                        // a ParserError escapes, so the root table is current again when the error
                        // reaches GenSyntTree.
                        try
                        {
                            bool isFirst = true;
                            // Parameters are read as pairs of type name and parameter name
                            // separated by commas, until ")"; with an empty list the loop body
                            // never runs.
                            while (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                            {
                                if (!isFirst)
                                {
                                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_COMMA)
                                    {
                                        throw this.CreateParserError("Expected ,");
                                    }

                                    this.PrvGetLexem();
                                }
                                else
                                {
                                    isFirst = false;
                                }

                                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                                {
                                    throw this.CreateParserError("Data type expected");
                                }

                                // Parameter types are resolved through the scope chain from the
                                // new function table upward, so any type name in the root table is
                                // found.
                                Symbol parameterReturnType = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                                if (parameterReturnType == null)
                                {
                                    throw this.CreateParserError("Data type expected");
                                }

                                this.PrvGetLexem();

                                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                                {
                                    throw this.CreateParserError("Identifier expected");
                                }

                                // Only the function's own table is searched, so two parameters may
                                // not share a name, while a parameter may reuse the name of a
                                // global symbol.
                                Symbol existingParameterSymbol = this.symbolsTable.FindLocalSymbol(this.lexem.String);
                                if (existingParameterSymbol != null)
                                {
                                    throw this.CreateParserError("Duplicated symbol: " + this.lexem.String);
                                }

                                //Create variable symbol
                                Symbol variableSymbol = Symbol.CreateVariable(this.lexem.String, parameterReturnType);
                                this.symbolsTable.AddSymbol(variableSymbol);

                                this.PrvGetLexem();

                                //Add parameter to the parameters list
                                parameters.Add(variableSymbol);
                            }

                            // Passes ")"; the current lexem should now be the "{" that opens the
                            // body.
                            this.PrvGetLexem(); //Get next lexem

                            //Create function symbol and add it to the father symbol table
                            Symbol functionSymbol = Symbol.CreateFunction(functionNameLexem.String, returnDataType, parameters);
                            // The function symbol is added to the root table before its body is
                            // parsed, so the body can call the function recursively, while
                            // functions declared further down the text are not yet visible to it.
                            previousSymbolTable.AddSymbol(functionSymbol);

                            //Set function name and function definition symbol
                            root.String = functionSymbol.Name;
                            root.FunctionDefinitionSymbol = functionSymbol;

                            //Set startup stack variables
                            this.stackVariables = functionSymbol.Parameters.Count;

                            //Process return value at the stack
                            if (functionSymbol.ReturnType != Symbol.SymbolVoid)
                            {
                                // Initial slot count is one per parameter plus one for a non-void
                                // return value. Example: int f(int a, float b) starts at 3 slots,
                                // void g(int a) at 1.
                                this.stackVariables++;
                            }

                            //Set max variables
                            this.maxVariables = this.stackVariables;

                            //Process instructions
                            SyntTree instructionsNode = this.PrvInstructions();
                            // The body must be a brace block; PrvInstructions returns null without
                            // consuming anything if the current lexem is not "{".
                            if (instructionsNode == null)
                            {
                                throw this.CreateParserError("Expected instructions");
                            }
                            else
                            {
                                //If function returns a value, check if it has a trailing return
                                if(returnDataType != Symbol.SymbolVoid)
                                {
                                    // A non-void function must end with a top-level return: the
                                    // last child of the body list must be a SYNT_INSTRUCTION whose
                                    // first child is SYNT_RETURN. An empty body fails because its
                                    // only child is the symbol-table node, and a body ending in an
                                    // if/else that returns in both branches fails because its last
                                    // instruction wraps SYNT_IF.
                                    if (instructionsNode.GetChilds() == 0 || instructionsNode.GetChild(instructionsNode.GetChilds() - 1).Type != SyntTree.SyntTypeEnum.SYNT_INSTRUCTION || instructionsNode.GetChild(instructionsNode.GetChilds() - 1).GetChilds() == 0 || instructionsNode.GetChild(instructionsNode.GetChilds() - 1).GetChild(0).Type != SyntTree.SyntTypeEnum.SYNT_RETURN)
                                    {
                                        throw this.CreateParserError("Missing return value in function " + functionNameLexem.String);
                                    }
                                }

                                //Set max variables in the symbol
                                functionSymbol.SetNumberOfVariables(this.maxVariables);

                                //Add all instructions in root node
                                root.AddChild(instructionsNode);
                            }
                        }
                        finally
                        {
                            //Restore previous symbols table and return type
                            this.symbolsTable = previousSymbolTable;
                            this.returnType = previousReturnType;
                        }
                    }
                    else
                    {
                        //It's not a function declaration, rewind lexems

                        this.PrvReturnLexem(functionNameLexem); //function name
                        // Pushing the name and then the type leaves the type current, with the
                        // name and then the following lexem as the next two reads.
                        // PrvFunctionDeclaration then returns null, which PrvFunctions reports as
                        // an error.
                        this.PrvReturnLexem(functionReturnTypeLexem); //return type
                    }
                }
                else
                {
                    //Second lexem is not a function name, return stored lexem

                    this.PrvReturnLexem(functionReturnTypeLexem);
                }
            }

            return root;
        }

        /// <summary>
        /// instructions ->     (found_type, syntTree) "{" instruction* "}"
        /// </summary>
        private SyntTree PrvInstructions()
        {
            SyntTree root = null;

            //Search for {
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_BRACES_OPEN)
            {
                // Entered on "{"; any other lexem returns null without consuming, which callers
                // use to detect that no block is present.
                this.PrvGetLexem();
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_INSTRUCTIONS_LIST;

                //Create new symbols table
                SymbolTable newSymbolsTable = new SymbolTable();
                // Each block opens a child scope, so names declared inside it may shadow outer
                // ones and stop being visible when the block closes.
                newSymbolsTable.ParentTable = this.symbolsTable; //Set parent table

                //Add this symbols table to tree node
                this.symbolsTable = newSymbolsTable; //Change current symbols table
                root.AddChild(this.PrvAddSymbolsTable(newSymbolsTable));

                //Save current stack variables position
                int stackVariablesBeforeInstructions = this.stackVariables;

                // Slots used by this block's variables are counted in stackVariables while it is
                // parsed and given back when it closes, so sibling blocks reuse the same slots.
                // Example: starting at 3, a block declaring two variables peaks at 5, a following
                // block declaring one peaks at 4, and maxVariables stays 5.
                try
                {
                    //Read instructions until }
                    while (this.lexem.Type != Lexem.LexTypeEnum.LEX_BRACES_CLOSE)
                    {
                        //Search for instruction
                        SyntTree instruction = this.PrvInstruction();
                        // The loop runs until "}", so when the "}" is missing parsing reaches the
                        // end of the text, where no instruction matches and "Instruction expected"
                        // is raised.
                        if (instruction == null)
                        {
                            throw this.CreateParserError("Instruction expected");
                        }
                        else
                        {
                            //Add instruction
                            root.AddChild(instruction);
                        }
                    }

                    //Passed }
                    this.PrvGetLexem();
                }
                catch (ParserError ex)
                {
                    // On a ParserError the block's scope is popped before the error is rethrown;
                    // stackVariables is left as it was at the point of failure.
                    this.symbolsTable = this.symbolsTable.ParentTable;
                    throw ex;
                }

                //Update max variables and restore stack variables position
                if (this.stackVariables > this.maxVariables)
                {
                    this.maxVariables = this.stackVariables;
                }
                // Resetting after the peak has been recorded returns this block's slots to the
                // enclosing code.
                this.stackVariables = stackVariablesBeforeInstructions;

                //Restore parent symbols table
                this.symbolsTable = this.symbolsTable.ParentTable;
            }

            return root;
        }

        /// <summary>
        /// instruction ->     (found_type, syntTree) ";" | expresion ";" | variableDeclaration | if | for | forEach | while | return
        /// </summary>
        private SyntTree PrvInstruction()
        {
            SyntTree root = null;
			SyntTree childInstructionNode = null;

            // Alternatives are tried in a fixed order, each returning null without consuming input
            // when its leading lexem does not fit: empty ";", block, expression, variable
            // declaration, if, for, foreach, while, return.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_END)
            {
                //Empty instruction
                childInstructionNode = new SyntTree();
                childInstructionNode.Type = SyntTree.SyntTypeEnum.SYNT_INSTRUCTION_NULL;
                this.PrvGetLexem(); //Pass ;
            }
			else if (this.lexem.Type == Lexem.LexTypeEnum.LEX_BRACES_OPEN)
			{
				// A nested block becomes a single instruction with its own scope.
				childInstructionNode = this.PrvInstructions();
			}
            else
            {
				//First try to search for an expresion (function call)
				childInstructionNode = this.PrvExpresion();
				// Expressions are tried first. An identifier naming a variable or function, or an
				// object type followed by ".", starts an expression; a type name followed by a
				// variable name makes PrvValue2 return null with the type name still current,
				// leaving the declaration to PrvVariableDeclaration.
				if(childInstructionNode != null)
				{
					if (this.lexem.Type != Lexem.LexTypeEnum.LEX_END)
					{
						// Any expression may stand as an instruction, for example "a = 1;",
						// "f(2);" or "1 + 2;", but it must be closed by ";".
						throw this.CreateParserError("Expected ;");
					}
					
					this.PrvGetLexem(); //Pass ;
				}

				if(childInstructionNode == null)
				{
					//Search for variable declaration
                	childInstructionNode = this.PrvVariableDeclaration(true);
				}
				
                if (childInstructionNode == null)
                {
                    childInstructionNode = this.PrvIf();
                }
				
				if (childInstructionNode == null)
                {
                    childInstructionNode = this.PrvFor();
                }
				
				if (childInstructionNode == null)
                {
                    childInstructionNode = this.PrvForEach();
                }
				
                if (childInstructionNode == null)
                {
                    childInstructionNode = this.PrvWhile();
                }
				
                if (childInstructionNode == null)
                {
                    childInstructionNode = this.PrvReturn();
                }
            }

            //Only wrap the node if it was found
            if (childInstructionNode != null)
            {
                //Wrap node inside a SYNT_INSTRUCTION node for maintaining the final tree structure
                root = new SyntTree();
                // Statements found here are wrapped in a SYNT_INSTRUCTION node with exactly one
                // child and that child's return type; the trailing-return check in
                // PrvFunctionDeclaration relies on this shape.
                root.Type = SyntTree.SyntTypeEnum.SYNT_INSTRUCTION;
                root.AddChild(childInstructionNode);

                //Set return type
                root.ReturnType = childInstructionNode.ReturnType;
            }

			//Return node
            return root;
        }

        /// <summary>
        /// variableDeclaration ->     (found_type, syntTree) IDENTIFIER (IDENTIFIER ("=" expresion)?)+ ";"
        /// </summary>
        /// <param name="allowInitialization">Allow variable initialization</param>
        private SyntTree PrvVariableDeclaration(bool allowInitialization)
        {
            SyntTree root = null;

            // Only an identifier naming a data type starts a declaration; an identifier naming a
            // variable or function returns null untouched, while an unknown identifier throws.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
            {
                //Search for symbol in symbols table (variable type)
                Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                if (symbol == null)
                {
                    throw this.CreateParserError("Symbol not found: " + this.lexem.String);
                }
                else if (symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE)
                {
                    //The identified is a data type, it's a variable declaration

                    if (symbol == this.symbolVoid)
                    {
                        throw this.CreateParserError("Can't declare variables of type void");
                    }

                    root = new SyntTree();
                    // The node gets one SYNT_IDENTIFIER child per declared name, each holding its
                    // initializer expression as a child when present; the declaration itself is
                    // typed void.
                    root.Type = SyntTree.SyntTypeEnum.SYNT_VARIABLE_DECLARATION;
                    root.ReturnType = this.symbolVoid;

                    //Pass variable type
                    this.PrvGetLexem();

                    //Loop any variables
                    bool isFirst = true;
                    // Names are read until ";" and separated by commas. Example: "int a, b = 2;"
                    // gives two identifier nodes, the second with the constant 2 as its child.
                    while (this.lexem.Type != Lexem.LexTypeEnum.LEX_END)
                    {
                        //Search for ,
                        if (!isFirst)
                        {
                            if (this.lexem.Type != Lexem.LexTypeEnum.LEX_COMMA)
                            {
                                throw this.CreateParserError("Expected ,");
                            }

                            this.PrvGetLexem(); //Pass ,
                        }
                        else
                        {
                            isFirst = false;
                        }

                        //Search for variable name
                        if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                        {
                            throw this.CreateParserError("Expected identifier");
                        }

                        //Check symbols table for duplicated definition
                        if (this.symbolsTable.FindLocalSymbol(this.lexem.String) != null)
                        {
                            // Duplicates are looked for only in the current scope, so a block may
                            // redeclare a name from an enclosing block or a parameter of its
                            // function.
                            throw this.CreateParserError("Duplicated variable definition: " + this.lexem.String);
                        }

                        //Create identifier node
                        SyntTree identifierNode = new SyntTree();
                        identifierNode.Type = SyntTree.SyntTypeEnum.SYNT_IDENTIFIER;
                        identifierNode.ReturnType = symbol;
                        identifierNode.String = this.lexem.String;

                        root.AddChild(identifierNode);

                        //Add symbol
                        Symbol variableSymbol = Symbol.CreateVariable(identifierNode.String, symbol);
                        // The variable is registered before its initializer is parsed, so a use of
                        // the same name inside the initializer already resolves to this new
                        // variable.
                        this.symbolsTable.AddSymbol(variableSymbol);

                        //Pass variable name
                        this.PrvGetLexem();

                        // With allowInitialization false, "=" is left unconsumed and the next loop
                        // pass reports it as a missing comma.
                        if (allowInitialization)
                        {
                            //Search for = operator
                            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_OP_ASSIGN)
                            {
                                //Pass =
                                this.PrvGetLexem();

                                //Search for expression
                                SyntTree expresionNode = null;
                                expresionNode = this.PrvExpresion();
                                if (expresionNode == null)
                                {
                                    throw this.CreateParserError("Expected variable initialization expresion");
                                }
                                else
                                {
                                    //Convert if needed (int <-> float)
                                    expresionNode = this.PrvConvertReturnType(expresionNode, symbol);

                                    //Check for data type match
                                    if (expresionNode.ReturnType == symbol)
                                    {
                                        // The initializer has been converted to the declared type.
                                        // Example: "float f = 3;" stores CONVERSION(float) over
                                        // CONSTANT 3, while a string initializer for an int stays
                                        // unconverted and fails this check.
                                        identifierNode.AddChild(expresionNode);
                                    }
                                    else
                                    {
                                        throw this.CreateParserError("Variable initialization expresion return type mismatch, expected " + symbol.Name + "  but got " + expresionNode.ReturnType);
                                    }
                                }
                            }
                        }

                        //Add a variable to stack size
                        this.stackVariables++;

                        //Update max variables count
                        if (this.stackVariables > this.maxVariables)
                        {
                            // Each declared name takes one slot whether or not it is initialised,
                            // and the peak is updated at once so maxVariables covers it even if
                            // the enclosing block later gives the slot back.
                            this.maxVariables = this.stackVariables;
                        }
                    }

                    //Found ; (pass it)
                    this.PrvGetLexem();
                }
            }

            return root;
        }

        /// <summary>
        /// if ->     (found_type, syntTree) "if" "(" expresion ")" instruction ("else" instruction)?
        /// </summary>
        private SyntTree PrvIf()
        {
            SyntTree root = null;

            // Parses "if (cond) instruction [else instruction]" into SYNT_IF with children
            // condition, then-instruction and an optional else-instruction.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IF)
            {
                SyntTree expresionNode = null;
                SyntTree trueInstructionNode = null;
                SyntTree falseInstructionNode = null;

                this.PrvGetLexem();

                //Search for (
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
                {
                    throw this.CreateParserError("Expected (");
                }

                this.PrvGetLexem(); //Pass (

                //Search for expression
                expresionNode = this.PrvExpresion();
                // Conditions are int-valued: a float condition is converted to int first, and
                // strings or objects are rejected.
                if (expresionNode == null)
                {
                    throw CreateParserError("Expected expression");
                }
                else
                {
                    //Convert if needed (float -> int)
                    expresionNode = this.PrvConvertReturnType(expresionNode, this.symbolInt);

                    //Check return type --> must be an integer
                    if (expresionNode.ReturnType != this.symbolInt)
                    {
                        throw CreateParserError("Condition expression must evaluate to an integer");
                    }
                }

                //Search for )
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                {
                    throw this.CreateParserError("Expected )");
                }

                this.PrvGetLexem(); //Pass )

                //Search for true instruction
                trueInstructionNode = this.PrvInstruction();
                if (trueInstructionNode == null)
                {
                    throw this.CreateParserError("Expected instruction");
                }

                //Search for else keyword
                if (this.lexem.Type == Lexem.LexTypeEnum.LEX_ELSE)
                {
                    // An else binds to the nearest if, because an inner PrvIf parsing the
                    // then-branch checks for "else" before the outer one does.
                    this.PrvGetLexem(); //Pass else keyword

                    //Search for false instruction
                    falseInstructionNode = this.PrvInstruction();
                    if (falseInstructionNode == null)
                    {
                        throw this.CreateParserError("Expected instruction");
                    }
                }

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_IF;
                root.AddChild(expresionNode);
                root.AddChild(trueInstructionNode);
                // The child count tells consumers whether an else branch exists: two children
                // without it, three with it.
                if (falseInstructionNode != null)
                {
                    root.AddChild(falseInstructionNode);
                }
            }

            return root;
        }

        /// <summary>
        /// forEach -> "foreach" "(" IDENTIFIER IDENTIFIER "in" expresion ")" instruction
        /// </summary>
        private SyntTree PrvForEach()
        {
            SyntTree root = null;
            // "foreach (T item in expr) body" is lowered into a SYNT_FOR node: a declaration of
            // item plus a hidden int item_index, the condition item_index < expr.Count, the
            // increment item_index++, and a body that first assigns item from expr's OperatorIndex
            // at item_index and then runs the user's instruction.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_FOREACH)
            {
                //Declare for components
                SyntTree declarationNode = null;
                SyntTree conditionNode = null;
                SyntTree incrementNode = null;
                SyntTree instruction = null;
                //-----------------------

                this.PrvGetLexem(); //Pass foreach

                //Search for (
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
                {
                    throw this.CreateParserError("Expected (");
                }

                //Add new symbol table for the iterator declaration
                SymbolTable symbolsTable = new SymbolTable();
                // The iteration variables live in a scope of their own, set back to the parent by
                // the finally below whether parsing succeeds or throws.
                symbolsTable.ParentTable = this.symbolsTable; //Set father symbols table
                this.symbolsTable = symbolsTable;
                try
                {
                    this.PrvGetLexem(); //Pass (

                    //Search for foreach iterator declaration

                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                    {
                        throw this.CreateParserError("Expected foreach variable declaration");
                    }

                    //Search for symbol in symbols table (variable type)
                    Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                    // The element type must name a data type other than void.
                    if (symbol == null)
                    {
                        throw this.CreateParserError("Symbol not found: " + this.lexem.String);
                    }
                    else if (symbol.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE)
                    {
                        throw this.CreateParserError("Expected data type");
                    }
                    else if (symbol == this.symbolVoid)
                    {
                        throw this.CreateParserError("Can't declare variables of type void");
                    }

                    //Create declaration node
                    declarationNode = new SyntTree();
                    declarationNode.Type = SyntTree.SyntTypeEnum.SYNT_VARIABLE_DECLARATION;
                    declarationNode.ReturnType = this.symbolVoid;

                    //Pass data type
                    this.PrvGetLexem();

                    //Search for identifier
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                    {
                        throw this.CreateParserError("Expected identifier");
                    }

                    //Check symbols table for duplicated definition
                    if (this.symbolsTable.FindLocalSymbol(this.lexem.String) != null)
                    {
                        throw this.CreateParserError("Duplicated variable definition: " + this.lexem.String);
                    }

                    //Check symbols table for duplicated _index name
                    if (this.symbolsTable.FindLocalSymbol(this.lexem.String + "_index") != null)
                    {
                        throw this.CreateParserError("Unable to define " + this.lexem.String + "_index iterator variable due to conflicting names");
                    }

                    //Create identifier node
                    SyntTree identifierNode = new SyntTree();
                    identifierNode.Type = SyntTree.SyntTypeEnum.SYNT_IDENTIFIER;
                    identifierNode.ReturnType = symbol;
                    identifierNode.String = this.lexem.String;

                    declarationNode.AddChild(identifierNode);

                    //Add symbol
                    Symbol variableSymbol = Symbol.CreateVariable(identifierNode.String, symbol);
                    this.symbolsTable.AddSymbol(variableSymbol);

                    //Create iterator variable node
                    SyntTree iteratorIdentifierNode = new SyntTree();
                    iteratorIdentifierNode.Type = SyntTree.SyntTypeEnum.SYNT_IDENTIFIER;
                    iteratorIdentifierNode.ReturnType = this.symbolInt;
                    // The hidden index variable is named after the element variable plus "_index";
                    // example: "it" gets "it_index", typed int.
                    iteratorIdentifierNode.String = this.lexem.String + "_index";

                    declarationNode.AddChild(iteratorIdentifierNode);

                    //Add hidden iterator symbol
                    Symbol iteratorSymbol = Symbol.CreateVariable(iteratorIdentifierNode.String, this.symbolInt);
                    this.symbolsTable.AddSymbol(iteratorSymbol);

                    //Update max variables count (+ the foreach iterator variable)
                    this.stackVariables += 2;
                    // Two slots are taken, one for the element variable and one for the hidden
                    // index. They are not given back when the foreach ends, only when the
                    // enclosing block closes.
                    if (this.stackVariables > this.maxVariables)
                    {
                        this.maxVariables = this.stackVariables;
                    }

                    this.PrvGetLexem(); //Pass iterator var declaration

                    //Search for in
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IN)
                    {
                        throw this.CreateParserError("Expected in");
                    }

                    this.PrvGetLexem(); //Pass in

                    //Search for expresion
                    SyntTree arrayExpresionNode = this.PrvExpresion();
                    // The collection expression must be of an object type; its type symbol's own
                    // table must provide an OperatorIndex function with one int parameter and an
                    // int variable named Count.
                    if (arrayExpresionNode == null || arrayExpresionNode.ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_OBJECT)
                    {
                        throw this.CreateParserError("Expected expresion returning an object");
                    }

                    //---- Check types (array expresion return value must be indexeable and iterator must be compatible) -----

                    //Search for indexer function OperatorIndex
                    Symbol operatorIndexerFunction = arrayExpresionNode.ReturnType.SymbolsTable.FindLocalSymbol("OperatorIndex");
                    Symbol operatorSizeVariable = arrayExpresionNode.ReturnType.SymbolsTable.FindLocalSymbol("Count");

                    //Check if indexer function exists
                    if (operatorIndexerFunction == null || operatorIndexerFunction.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION
                        || operatorIndexerFunction.Parameters.Count != 1 || operatorIndexerFunction.Parameters[0].ReturnType != this.symbolInt)
                    {
                        throw this.CreateParserError("No OperatorIndex function found in " + arrayExpresionNode.ReturnType.Name + " with 1 integer parameter");
                    }

                    //Check indexer function return type is the same as the iterator variable
                    if (operatorIndexerFunction.ReturnType != symbol)
                    {
                        // The indexer's return symbol must equal the declared element type
                        // exactly; no int/float conversion is applied here.
                        throw this.CreateParserError("Index function OperatorIndex return type not compatible with declared iterator, expected " + symbol.Name + " but found " + operatorIndexerFunction.ReturnType.Name);
                    }

                    //Check if size variable Count exists
                    if (operatorSizeVariable == null || operatorSizeVariable.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_VARIABLE)
                    {
                        throw this.CreateParserError("No Count variable found in " + arrayExpresionNode.ReturnType.Name);
                    }

                    //Check size variable return type is int
                    if (operatorSizeVariable.ReturnType != this.symbolInt)
                    {
                        throw this.CreateParserError("Size variable Count return type must be int");
                    }

                    //----------------------------------------------

                    //Create evaluator instruction  (comparison)  i < Count
                    conditionNode = new SyntTree();
                    // The condition compares the hidden index variable with a SYNT_OBJECT_VARIABLE
                    // node reading Count from the collection expression, and is typed int like any
                    // other comparison.
                    conditionNode.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_LESS;
                    conditionNode.ReturnType = this.symbolInt;
                    //Create node for i
                    conditionNode.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_VARIABLE, iteratorIdentifierNode.String, this.symbolInt));
                    //Create node for Count property
                    conditionNode.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE, operatorSizeVariable.Name, this.symbolInt).AddChild(arrayExpresionNode));

                    //Create incrementer instruction  i++
                    incrementNode = new SyntTree();
                    // The increment is a postfix ++ on the hidden index, the same node shape
                    // PrvIncrementOrDecrement builds.
                    incrementNode.Type = SyntTree.SyntTypeEnum.SYNT_OP_INCREMENT;
                    incrementNode.ReturnType = this.symbolInt;
                    incrementNode.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_VARIABLE, iteratorIdentifierNode.String, this.symbolInt));

                    //Search for )
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                    {
                        throw CreateParserError("Expected )");
                    }

                    this.PrvGetLexem(); //Pass )

                    //Create body node (instruction)
                    instruction = new SyntTree();
                    // The body is a plain instruction list without a symbol-table child, unlike
                    // lists built by PrvInstructions; its first instruction fetches the current
                    // element.
                    instruction.Type = SyntTree.SyntTypeEnum.SYNT_INSTRUCTIONS_LIST;

                    //First generate foreach iterator = OperatorIndex(i, arrayExpresion)
                    SyntTree getIteratorValueNode = new SyntTree(SyntTree.SyntTypeEnum.SYNT_OBJECT_FUNCTION_CALL, operatorIndexerFunction.FullFunctionName, operatorIndexerFunction.ReturnType);
                    // Children follow the object-call layout used elsewhere: the int argument
                    // first, the object expression last. The same collection node instance is also
                    // the child of the Count access in the condition.
                    getIteratorValueNode.FunctionDefinitionSymbol = operatorIndexerFunction;

                    //Create node for iterator variable i
                    getIteratorValueNode.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_VARIABLE, iteratorIdentifierNode.String, this.symbolInt));

                    //Add array
                    getIteratorValueNode.AddChild(arrayExpresionNode);

                    //Create value var assignation
                    SyntTree assignationNode = new SyntTree(SyntTree.SyntTypeEnum.SYNT_OP_ASSIGNATION, string.Empty, this.symbolVoid);
                    // SYNT_OP_ASSIGNATION with the target variable first and the value second, the
                    // same shape PrvExpresion builds for a plain "item = value".
                    assignationNode.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_VARIABLE, identifierNode.String, identifierNode.ReturnType));
                    assignationNode.AddChild(getIteratorValueNode);

                    //Create new instruction for assignation and add it top the instructions node
                    instruction.AddChild(new SyntTree(SyntTree.SyntTypeEnum.SYNT_INSTRUCTION, string.Empty, this.symbolVoid).AddChild(assignationNode));

                    //Search for instruction
                    SyntTree childInstruction = this.PrvInstruction();
                    // The user's instruction is parsed inside the foreach scope, so it can refer
                    // to both the element variable and the hidden index.
                    if (childInstruction == null)
                    {
                        throw CreateParserError("Expected instruction");
                    }
                    else
                    {
                        instruction.AddChild(childInstruction);
                    }
                }
                finally
                {
                    //Restore symbols table
                    this.symbolsTable = symbolsTable.ParentTable;
                }

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_FOR;
                // Foreach produces the same five-child SYNT_FOR layout as PrvFor: scope,
                // declaration, condition, increment, body.
                root.AddChild(this.PrvAddSymbolsTable(symbolsTable));
                root.AddChild(declarationNode);
                root.AddChild(conditionNode);
                root.AddChild(incrementNode);
                root.AddChild(instruction);
            }

            //Return node
            return root;
        }

        /// <summary>
        /// for ->     (found_type, syntTree) "for" "(" variableDeclaration ";" expresion ";" expresion ")" instruction
        /// </summary>
        private SyntTree PrvFor()
        {
            SyntTree root = null;

            // Parses "for (init; cond; step) instruction" with the loop variables in a scope of
            // their own, set back to the parent by the finally below.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_FOR)
            {
                //Declare for components
                SyntTree declarationNode = null;
                SyntTree conditionNode = null;
                SyntTree incrementNode = null;
                SyntTree instructionNode = null;
                //-----------------------

                this.PrvGetLexem();

                //Search for (
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
                {
                    throw this.CreateParserError("Expected (");
                }

                //Add new symbol table for the for declaration
                SymbolTable symbolsTable = new SymbolTable();
                symbolsTable.ParentTable = this.symbolsTable; //Set father symbols table
                this.symbolsTable = symbolsTable;
                
                try
                {
                    this.PrvGetLexem(); //Pass (

                    //Search for declaration
                    SyntTree childDeclarationNode = null;
                    // The initializer is tried as an expression first, whose ";" is passed here;
                    // otherwise it must be a variable declaration, which passes its own ";".
                    // Example: "for (i = 0; ..." takes the first path and "for (int i = 0; ..."
                    // the second.
                    childDeclarationNode = this.PrvExpresion();
                    if (childDeclarationNode != null)
                    {
                        //Search for ;
                        if (this.lexem.Type != Lexem.LexTypeEnum.LEX_END)
                        {
                            throw this.CreateParserError("Expected ;");
                        }

                        this.PrvGetLexem(); //Pass ;
                    }
                    else
                    {
                        //Expression not found, try to search for a variable declaration
                        childDeclarationNode = this.PrvVariableDeclaration(true);
                        if (childDeclarationNode == null)
                        {
                            throw this.CreateParserError("Expected expression / variable initialization");
                        }
                    }

                    //Set declaration node
                    declarationNode = childDeclarationNode;

                    //Search for condition
                    SyntTree childConditionNode = null;
                    childConditionNode = this.PrvExpresion();
                    if (childConditionNode == null)
                    {
                        throw this.CreateParserError("Expected expression");
                    }
                    else
                    {
                        //Convert if needed (float -> int)
                        childConditionNode = this.PrvConvertReturnType(childConditionNode, this.symbolInt);

                        //Check return type --> must be an integer
                        if (childConditionNode.ReturnType != this.symbolInt)
                        {
                            // As with if and while, a float condition is converted to int and any
                            // other non-int type is rejected.
                            throw this.CreateParserError("Condition expression must evaluate to an integer");
                        }
                        else
                        {
                            //Set condition node
                            conditionNode = childConditionNode;
                        }
                    }

                    //Search for ;
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_END)
                    {
                        throw this.CreateParserError("Expected ;");
                    }

                    this.PrvGetLexem(); //Pass ;

                    //Search for increment
                    incrementNode = this.PrvExpresion();
                    // The step may be any expression of any type, including an assignment such as
                    // "i += 2".
                    if (incrementNode == null)
                    {
                        throw CreateParserError("Expected expression");
                    }

                    //Search for )
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                    {
                        throw this.CreateParserError("Expected )");
                    }

                    this.PrvGetLexem(); //Pass )

                    //Search for instruction
                    instructionNode = this.PrvInstruction();
                    if (instructionNode == null)
                    {
                        throw this.CreateParserError("Expected instruction");
                    }
                }
                finally
                {
                    //Restore symbols table
                    this.symbolsTable = symbolsTable.ParentTable;
                }

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_FOR;
                // Unlike a block, the for scope does not give back stackVariables when it ends;
                // variables declared in the initializer stay counted until the enclosing block
                // closes.
                root.AddChild(this.PrvAddSymbolsTable(symbolsTable));
                root.AddChild(declarationNode);
                root.AddChild(conditionNode);
                root.AddChild(incrementNode);
                root.AddChild(instructionNode);
            }

            //Return node
            return root;
        }

        /// <summary>
        /// while ->     (found_type, syntTree) "while" "(" expresion ")" instruction
        /// </summary>
        private SyntTree PrvWhile()
        {
            SyntTree root = null;

            // Builds SYNT_WHILE with children condition and body; the condition follows the same
            // int rule as if.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_WHILE)
            {
                SyntTree condition = null;
                SyntTree instruction = null;

                this.PrvGetLexem();

                //Search for (
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
                {
                    throw this.CreateParserError("Expected (");
                }

                this.PrvGetLexem(); //Pass (

                //Search for expression
                condition = this.PrvExpresion();
                if (condition == null)
                {
                    throw CreateParserError("Expression expected");
                }
                else
                {
                    //Convert if needed (float -> int)
                    condition = this.PrvConvertReturnType(condition, this.symbolInt);

                    //Check return type --> must be an integer
                    if (condition.ReturnType != this.symbolInt)
                    {
                        throw CreateParserError("Condition expression must evaluate to an integer");
                    }
                }

                //Search for )
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                {
                    throw CreateParserError("Expected )");
                }

                this.PrvGetLexem(); //Pass )

                //Search for instruction
                instruction = this.PrvInstruction();
                if (instruction == null)
                {
                    throw CreateParserError("Instruction expected");
                }

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_WHILE;
                root.AddChild(condition);
                root.AddChild(instruction);
            }

            return root;
        }

        /// <summary>
        /// return ->     (found_type, syntTree) "return" expresion ";"
        /// </summary>
        private SyntTree PrvReturn()
        {
            SyntTree root = null;

            // Every return needs an expression. It is converted to the enclosing function's return
            // type, so "return 1;" in a float function yields CONVERSION(float) over CONSTANT 1.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_RETURN)
            {
                this.PrvGetLexem(); //Pass return

                //Search for expresion
                SyntTree expresionNode = this.PrvExpresion();
                if (expresionNode == null)
                {
                    throw CreateParserError("Expression expected");
                }
                else
                {
                    //Convert node return type to function's return type
                    expresionNode = this.PrvConvertReturnType(expresionNode, this.returnType);

                    //Check data type
                    if (expresionNode.ReturnType != this.returnType)
                    {
                        throw CreateParserError("Returned data type doesn't match function declaration, expected " + this.returnType.Name + " but found " + expresionNode.ReturnType.Name);
                    }
                }

                //Search for ;
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_END)
                {
                    throw CreateParserError("Expected ;");
                }

                this.PrvGetLexem(); //Pass ;

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_RETURN;
                root.AddChild(expresionNode);
            }

            return root;
        }

        /// <summary>
        /// expresion ->     (found_type, syntTree) additionSubstraction ("=" | "+=" | "-=" | "==" | "!=" | ">" | ">=" | "<" | "<=") additionSubstraction 
        /// </summary>
        private SyntTree PrvExpresion()
        {
            SyntTree root = null;
            bool loop = true;

            // Top expression level: after the left additive expression, assignments and
            // comparisons are handled in a loop. An assignment's right side is one additive
            // expression, while a comparison takes a whole expression as its right side through
            // PrvLogicOperator, so "a == b == c" groups as a == (b == c).
            root = this.PrvAdditionSubstraction();
            while (loop == true)
            {
                //"=" | "+=" | "-=" | "==" | "!=" | ">" | ">=" | "<" | "<="

                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_ASSIGN:
                    case Lexem.LexTypeEnum.LEX_OP_ASSIGN_ADDITION:
                    case Lexem.LexTypeEnum.LEX_OP_ASSIGN_SUBTRACTION:
                        Lexem.LexTypeEnum opLexType = this.lexem.Type;

                        //Check if expresion can be assigned (must be a variable)
                        if (root == null || (root.Type != SyntTree.SyntTypeEnum.SYNT_VARIABLE && root.Type != SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE))
                        {
                            // Only plain variables and object member variables can be assigned.
                            // After one assignment root is an assignment node, so a second "=" in
                            // the same expression fails here.
                            throw this.CreateParserError("Left side must be a variable");
                        }

                        //Check data type for operator
                        if (opLexType == Lexem.LexTypeEnum.LEX_OP_ASSIGN_ADDITION && root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat && root.ReturnType != this.symbolString)
                        {
                            throw this.CreateParserError("Operator += only works on numbers / strings");
                        }
                        if (opLexType == Lexem.LexTypeEnum.LEX_OP_ASSIGN_SUBTRACTION && root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator -= only works on numbers");
                        }

                        //Check that var is not read-only
                        if(root.ReadOnlyVar == true)
                        {
                            // ReadOnlyVar is set only on member variable nodes built by
                            // PrvObjectVariable.
                            throw this.CreateParserError("Can't modifidy a read-only variable");
                        }

                        this.PrvGetLexem();
                        SyntTree rightNode = this.PrvAdditionSubstraction();

                        if (rightNode == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }

                        //Convert node return type to left node return type
                        rightNode = this.PrvConvertReturnType(rightNode, root.ReturnType);

                        // The right side has been converted to the left side's type. Example: with
                        // x an int, "x = 2.5" stores CONVERSION(int) over 2.5, while assigning a
                        // string to an int fails here.
                        if (rightNode.ReturnType != root.ReturnType)
                        {
                            throw this.CreateParserError("Incompatible data type");
                        }

                        //Check what kind of assignation it is (normal assignation, object member assignation or left side special operator)
                        SyntTree nTmp = new SyntTree();
                        SyntTree objectNode = null;
                        // Plain variables give SYNT_OP_ASSIGNATION with children target then
                        // value. Member variables give SYNT_OBJECT_VARIABLE_ASSIGNATION with the
                        // member name in String and children value then object; the member read
                        // node itself is not kept as a child.
                        if (root.Type == SyntTree.SyntTypeEnum.SYNT_VARIABLE)
                        {
                            //Normal variable assignation
                            nTmp.Type = SyntTree.SyntTypeEnum.SYNT_OP_ASSIGNATION;
                            nTmp.AddChild(root);
                        }
                        else if (root.Type == SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE)
                        {
                            nTmp.Type = SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE_ASSIGNATION;
                            nTmp.String = root.String;
                            objectNode = root.GetChild(0);
                        }
                        // An assignment is typed void, so an operator that checks its operand
                        // types rejects it as an operand.
                        nTmp.ReturnType = this.symbolVoid;

                        // Compound assignments are expanded: "x += y" assigns an addition over the
                        // left node and y. For a member variable that left node still holds the
                        // object expression, so the object node also appears as the assignment's
                        // last child.
                        if (opLexType == Lexem.LexTypeEnum.LEX_OP_ASSIGN_ADDITION)
                        {
                            SyntTree additionNode = new SyntTree();
                            additionNode.Type = SyntTree.SyntTypeEnum.SYNT_OP_ADDITION;
                            additionNode.ReturnType = root.ReturnType;
                            additionNode.AddChild(root);
                            additionNode.AddChild(rightNode);
                            rightNode = additionNode;
                        }
                        else if (opLexType == Lexem.LexTypeEnum.LEX_OP_ASSIGN_SUBTRACTION)
                        {
                            SyntTree subtractionNode = new SyntTree();
                            subtractionNode.Type = SyntTree.SyntTypeEnum.SYNT_OP_SUBTRACT;
                            subtractionNode.ReturnType = root.ReturnType;
                            subtractionNode.AddChild(root);
                            subtractionNode.AddChild(rightNode);
                            rightNode = subtractionNode;
                        }

                        nTmp.AddChild(rightNode);
                        if (objectNode != null)
                        {
                            nTmp.AddChild(objectNode);
                        }
                        root = nTmp;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_EQUAL:
                        // Comparisons are typed int: PrvLogicOperator builds the node and this
                        // case sets its kind.
                        root = this.PrvLogicOperator(root);
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_EQUAL;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_NOT_EQUAL:
                        root = this.PrvLogicOperator(root);
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_NOT_EQUAL;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_GREATER:
                        root = this.PrvLogicOperator(root);
                        if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator > only works on numbers");
                        }
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_GREATER;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_GREATER_EQUAL:
                        root = this.PrvLogicOperator(root);
                        if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator >= only works on numbers");
                        }
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_GREATER_EQUAL;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_LESS:
                        root = this.PrvLogicOperator(root);
                        if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator < only works on numbers");
                        }
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_LESS;
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_LESS_EQUAL:
                        root = this.PrvLogicOperator(root);
                        if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator <= only works on numbers");
                        }
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OP_COMPARISON_LESS_EQUAL;
                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// Process a logic operator at the right of a node
        /// </summary>
        /// <param name="nodo">Node at the left of the logic operator</param>
        /// <returns>new node with the logic operator management</returns>
        private SyntTree PrvLogicOperator(SyntTree nodo)
        {
            // Passes the operator, parses the right side as a full expression and builds an
            // int-typed node with children left then right; the caller sets the node type.
            if (nodo == null)
            {
                throw this.CreateParserError("Syntax error");
            }
            this.PrvGetLexem();

            //Check type
            //Accepted types: string, number, or object (can be null)
            if (nodo.ReturnType != this.symbolInt && nodo.ReturnType != this.symbolFloat && nodo.ReturnType != this.symbolString && nodo.ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_OBJECT && nodo.ReturnType != this.symbolObjectNull)
            {
                // The left operand may be int, float, string, any object type or the null literal.
                throw this.CreateParserError("Value must be a string, number or object (can be null)");
            }

            SyntTree n2 = this.PrvExpresion();
            if (n2 == null)
            {
                throw this.CreateParserError("Syntax error");
            }

            //Convert node return type to left node return type
            n2 = this.PrvConvertReturnType(n2, nodo.ReturnType);

            // The right operand has been converted to the left one's type, so "2.5 == 2" compares
            // floats and "2 == 2.5" compares ints.
            if (n2.ReturnType != nodo.ReturnType)
            {
                // A remaining mismatch passes only if the left side is an object or the right is
                // the null literal, and the right side is an object or the left is the null
                // literal. Example: two different object types pass, an object and an int fail.
                if ((n2.ReturnType == this.symbolObjectNull || nodo.ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) && (nodo.ReturnType == this.symbolObjectNull || n2.ReturnType.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT))
                {
                    //It's a valid type
                }
                else
                {
                    throw this.CreateParserError("Data type mistmatch");
                }
            }

            //Create node
            SyntTree n = new SyntTree();
            n.ReturnType = this.symbolInt;
            n.AddChild(nodo);
            n.AddChild(n2);
            nodo = n;

            return nodo;
        }

        /// <summary>
        /// additionSubstraction ->     (found_type, syntTree) multiplicationDivision (("+" | "-") multiplicationDivision)*
        /// </summary>
        private SyntTree PrvAdditionSubstraction()
        {
            SyntTree root = null;
            bool loop = true;

            // Left-associative loop: "a - b - c" builds SUBTRACT(SUBTRACT(a, b), c). The left
            // operand's type decides the result and the right one is converted to it, so "1 + 2.5"
            // is an int addition of 1 and CONVERSION(int) over 2.5, while "2.5 + 1" is a float
            // addition.
            root = this.PrvMultiplicationDivision();
            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_ADDITION:
                    case Lexem.LexTypeEnum.LEX_OP_SUBTRACTION:
                        //Check our current node
                        Lexem.LexTypeEnum operatorType = this.lexem.Type;

                        if (root == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        else if (operatorType == Lexem.LexTypeEnum.LEX_OP_ADDITION && root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat && root.ReturnType != this.symbolString)
                        {
                            // "+" also joins two strings; "-" accepts numbers only.
                            throw this.CreateParserError("Operator + can only be used between numbers and string");
                        }
                        else if (operatorType == Lexem.LexTypeEnum.LEX_OP_SUBTRACTION && root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operator - can only be used between numbers");
                        }

                        this.PrvGetLexem();
                        SyntTree n2 = this.PrvMultiplicationDivision();
                        if (n2 == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }

                        //Convert node return type to left node return type
                        n2 = this.PrvConvertReturnType(n2, root.ReturnType);

                        if (n2.ReturnType != root.ReturnType)
                        {
                            throw this.CreateParserError("Data type mismatch, expected " + root.ReturnType.Name + " but got " + n2.ReturnType.Name);
                        }

                        //Create node
                        SyntTree n = new SyntTree();

                        //Select node type
                        if (operatorType == Lexem.LexTypeEnum.LEX_OP_ADDITION)
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_ADDITION;
                        }
                        else
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_SUBTRACT;
                        }

                        n.ReturnType = root.ReturnType;
                        n.AddChild(root);
                        n.AddChild(n2);
                        root = n;
                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// multiplicationDivision ->     (found_type, syntTree) or (("*" | "/") or)*
        /// </summary>
        private SyntTree PrvMultiplicationDivision()
        {
            SyntTree root = null;
            bool loop = true;

            // Operands come from PrvOr, so "||" and "&&" bind tighter than "*", "/", "+" and "-":
            // "a + b || c" groups as a + (b || c). Type handling matches addition, with the left
            // operand's type winning.
            root = this.PrvOr();
            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_MULTIPLICATION:
                    case Lexem.LexTypeEnum.LEX_OP_DIVISION:
                        //Check our current node
                        Lexem.LexTypeEnum operatorType = this.lexem.Type;

                        if (root == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        else if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                        {
                            throw this.CreateParserError("Operators / and * can only be applied to numbers");
                        }

                        this.PrvGetLexem();
                        SyntTree n2 = this.PrvOr();
                        if (n2 == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }

                        //Convert node return type to left node return type
                        n2 = this.PrvConvertReturnType(n2, root.ReturnType);

                        if (n2.ReturnType != root.ReturnType)
                        {
                            throw this.CreateParserError("Data type mistmatch");
                        }

                        //Create node
                        SyntTree n = new SyntTree();

                        //Select node type
                        if (operatorType == Lexem.LexTypeEnum.LEX_OP_MULTIPLICATION)
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_MULTIPLICATION;
                        }
                        else
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_DIVISION;
                        }

                        n.ReturnType = root.ReturnType;
                        n.AddChild(root);
                        n.AddChild(n2);
                        root = n;
                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// or ->     (found_type, syntTree) and ("||" and)*
        /// </summary>
        private SyntTree PrvOr()
        {
            SyntTree root = null;
            bool loop = true;

            // Both operands of "||" must already be int; no conversion is applied, so a float
            // operand is rejected.
            root = this.PrvAnd();
            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_OR:
                        //Check our current node
                        if (root == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        else if (root.ReturnType != this.symbolInt)
                        {
                            throw this.CreateParserError("Operator || can only be applied to integers");
                        }

                        this.PrvGetLexem();
                        SyntTree n2 = this.PrvAnd();
                        if (n2 == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        if (n2.ReturnType != root.ReturnType)
                        {
                            throw this.CreateParserError("Data type mistmatch");
                        }

                        //Create node
                        SyntTree n = new SyntTree();

                        //Select node type
                        n.Type = SyntTree.SyntTypeEnum.SYNT_OP_OR;

                        n.ReturnType = root.ReturnType;
                        n.AddChild(root);
                        n.AddChild(n2);
                        root = n;
                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// and ->     (found_type, syntTree) incrementOrDecrement ("&&" incrementOrDecrement)*
        /// </summary>
        private SyntTree PrvAnd()
        {
            SyntTree root = null;
            bool loop = true;

            // Same rules as "||" one level down, so "a || b && c" groups as a || (b && c).
            root = this.PrvIncrementOrDecrement();
            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_AND:
                        //Check our current node
                        if (root == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        else if (root.ReturnType != this.symbolInt)
                        {
                            throw this.CreateParserError("Operator && can only be applied to integers");
                        }

                        this.PrvGetLexem();
                        SyntTree n2 = this.PrvIncrementOrDecrement();
                        if (n2 == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }
                        if (n2.ReturnType != root.ReturnType)
                        {
                            throw this.CreateParserError("Data type mistmatch");
                        }

                        //Create node
                        SyntTree n = new SyntTree();

                        //Select node type
                        n.Type = SyntTree.SyntTypeEnum.SYNT_OP_AND;

                        n.ReturnType = root.ReturnType;
                        n.AddChild(root);
                        n.AddChild(n2);
                        root = n;
                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// incrementOrDecrement ->     (found_type, syntTree) unary ("++" | "--")*
        /// </summary>
        private SyntTree PrvIncrementOrDecrement()
        {
            SyntTree root = null;
            bool loop = true;

            // Postfix "++" and "--" apply only to a plain int variable. A second operator in a row
            // fails because the operand is then an increment node, and "-x++" fails because the
            // operand is the negation node.
            root = this.PrvUnary();
            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_OP_INCREMENT:
                    case Lexem.LexTypeEnum.LEX_OP_DECREMENT:
                        //Check root node
                        if (root == null)
                        {
                            throw this.CreateParserError("Syntax error");
                        }

                        if (root.Type != SyntTree.SyntTypeEnum.SYNT_VARIABLE)
                        {
                            throw this.CreateParserError("Operators ++ and -- can only be applied to variables");
                        }

                        if (root.ReturnType != this.symbolInt)
                        {
                            throw this.CreateParserError("Operators ++ and -- can only be applied to integers");
                        }

                        //Create node
                        SyntTree n = new SyntTree();

                        //Check and set operator
                        if (this.lexem.Type == Lexem.LexTypeEnum.LEX_OP_INCREMENT)
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_INCREMENT;
                        }
                        else
                        {
                            n.Type = SyntTree.SyntTypeEnum.SYNT_OP_DECREMENT;
                        }

                        //Set return type and child
                        n.ReturnType = root.ReturnType;
                        n.AddChild(root);

                        //Set root
                        root = n;

                        // The operator lexem is passed only after the node is built, since its
                        // type chooses the node kind above.
                        this.PrvGetLexem();

                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// unary ->     (found_type, syntTree) ( "!" | "+" | "-")* value
        /// </summary>
        private SyntTree PrvUnary()
        {
            SyntTree root = null;

            // Prefix operators recurse, so they may repeat, as in "- -x" or "!!x"; each wraps the
            // operand in a node of the same type. "!" needs int, while "-" and "+" need int or
            // float.
            switch (this.lexem.Type)
            {
                case Lexem.LexTypeEnum.LEX_OP_NOT:
                    this.PrvGetLexem();
                    root = this.PrvUnary();
                    if (root == null)
                    {
                        throw CreateParserError("Syntax error");
                    }
                    if (root.ReturnType != this.symbolInt)
                    {
                        throw CreateParserError("Operator ! can only be applied to integers");
                    }

                    //Create node
                    SyntTree n0 = new SyntTree();
                    n0.Type = SyntTree.SyntTypeEnum.SYNT_OP_NOT;
                    n0.ReturnType = root.ReturnType;
                    n0.AddChild(root);
                    root = n0;
                    break;
                case Lexem.LexTypeEnum.LEX_OP_SUBTRACTION:
                    this.PrvGetLexem();
                    root = this.PrvUnary();
                    if (root == null)
                    {
                        throw CreateParserError("Syntax error");
                    }
                    if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                    {
                        throw CreateParserError("Operator - (negation) can only be applied to integers / floats");
                    }

                    //Create node
                    SyntTree n2 = new SyntTree();
                    n2.Type = SyntTree.SyntTypeEnum.SYNT_OP_NEGATE;
                    n2.ReturnType = root.ReturnType;
                    n2.AddChild(root);
                    root = n2;
                    break;
                case Lexem.LexTypeEnum.LEX_OP_ADDITION:
                    this.PrvGetLexem();
                    root = this.PrvUnary();
                    if (root == null)
                    {
                        throw CreateParserError("Syntax error");
                    }
                    if (root.ReturnType != this.symbolInt && root.ReturnType != this.symbolFloat)
                    {
                        throw CreateParserError("Operator + (positive) can only be applied to integers / floats");
                    }
                    //Create node
                    SyntTree n3 = new SyntTree();
                    n3.Type = SyntTree.SyntTypeEnum.SYNT_OP_POSITIVATE;
                    n3.ReturnType = root.ReturnType;
                    n3.AddChild(root);
                    root = n3;
                    break;
                default:
                    root = this.PrvValue();
                    break;
            }

            return root;
        }

        /// <summary>
        /// value -> value2 ( object_member | object_index)*
        /// </summary>
        private SyntTree PrvValue()
        {
            SyntTree root = null;
            bool loop = true;

            // Applies any chain of "[index]" and ".member" suffixes left to right to the primary
            // value, each step wrapping the previous node; example: "a.b[2]" becomes the indexer
            // call over the member read of b on a.
            root = this.PrvValue2();

            while (loop == true)
            {
                switch (this.lexem.Type)
                {
                    case Lexem.LexTypeEnum.LEX_BRACKETS_OPEN:
                        {
                            //Check if node can be indexed (is an object with an indexer function)
                            if (root == null || root.ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_OBJECT)
                            {
                                throw CreateParserError("Expected object");
                            }

                            //Search for symbol definition
                            Symbol objectSymbol = this.symbolsTable.FindGlobalSymbol(root.ReturnType.DataType);

                            // The object's type symbol, found by its data type, supplies
                            // OperatorIndex from its own table.
                            this.PrvGetLexem(); //Pass [

                            //Search for index 
                            SyntTree indexerNode = this.PrvExpresion();
                            // The index must already be int; no float conversion is done here.
                            if (indexerNode == null || indexerNode.ReturnType != this.symbolInt)
                            {
                                throw CreateParserError("Indexing [] requires an int value");
                            }

                            if (this.lexem.Type != Lexem.LexTypeEnum.LEX_BRACKETS_CLOSE)
                            {
                                throw CreateParserError("Expected ]");
                            }

                            //Pass ]
                            this.PrvGetLexem();

                            //Search for indexer function
                            Symbol indexerFunction = objectSymbol.SymbolsTable.FindLocalSymbol("OperatorIndex");
                            if (indexerFunction == null || indexerFunction.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION)
                            {
                                throw CreateParserError("No indexer function found (OperatorIndex)");
                            }

                            if (indexerFunction.Parameters.Count != 1 || indexerFunction.Parameters[0].ReturnType != this.symbolInt)
                            {
                                throw CreateParserError("Indexer function has invalid parameters (must accept a single int parameter)");
                            }

                            //Create node
                            SyntTree newRoot = new SyntTree();
                            newRoot.Type = SyntTree.SyntTypeEnum.SYNT_OBJECT_FUNCTION_CALL;
                            // Children are the index first and the object last, matching the
                            // layout of object function calls.
                            newRoot.AddChild(indexerNode);
                            newRoot.AddChild(root);
                            newRoot.FunctionDefinitionSymbol = indexerFunction;
                            newRoot.String = indexerFunction.FullFunctionName;
                            newRoot.ReturnType = indexerFunction.ReturnType;

                            //Move to child
                            root = newRoot;
                        }
                        break;
                    case Lexem.LexTypeEnum.LEX_OP_MEMBER:
                        if (root == null || root.ReturnType.DataType.Type != DataType.DataTypeEnum.TYPE_OBJECT)
                        {
                            throw this.CreateParserError("Expected object");
                        }

                        //Pass .
                        this.PrvGetLexem();

                        if (this.lexem.Type != Lexem.LexTypeEnum.LEX_IDENTIFIER)
                        {
                            throw this.CreateParserError("Expected identifier");
                        }

                        //Search for symbol definition
                        Symbol rootSymbol = this.symbolsTable.FindGlobalSymbol(root.ReturnType.DataType);

                        //Search for member symbol
                        Symbol memberSymbol = rootSymbol.SymbolsTable.FindLocalSymbol(this.lexem.String);

                        // Members are looked up only in the object type's own table, not in
                        // enclosing scopes.
                        if (memberSymbol == null)
                        {
                            throw this.CreateParserError("Symbol not found: " + this.lexem.String + " in + " + rootSymbol.Name);
                        }

                        this.PrvGetLexem();

                        // The lexem after the member name decides between a method call and a
                        // variable or constant read.
                        if (this.lexem.Type == Lexem.LexTypeEnum.LEX_PAR_OPEN)
                        {
                            //It's a function call

                            //Can't call a function if the object is not an instance
                            if (root.Type == SyntTree.SyntTypeEnum.SYNT_OBJECT_TYPE)
                            {
                                throw this.CreateParserError("Can't call functions on object definitions (object instance required)");
                            }

                            // Methods need an object instance and must be function symbols.
                            // PrvObjectFunctionCall starts by passing a name lexem, which is
                            // already consumed here, so the current "(" is pushed back onto itself
                            // and its first PrvGetLexem returns "(" again.
                            if (memberSymbol.Type != Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION)
                            {
                                throw this.CreateParserError("Identifier is not a function: " + memberSymbol.Name);
                            }

                            //Rewind to functionCall
                            this.PrvReturnLexem(this.lexem);

                            //Read function call
                            SyntTree functionCall = this.PrvObjectFunctionCall(root, memberSymbol);

                            //Move to child
                            root = functionCall;
                        }
                        else
                        {
                            //It's a variable

                            if (memberSymbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_VARIABLE)
                            {
                                //Can't get variables if the object is not an instance
                                if (root.Type == SyntTree.SyntTypeEnum.SYNT_OBJECT_TYPE)
                                {
                                    // Variables need an instance; constants below may be read
                                    // through the type name alone, as in "Type.CONSTANT".
                                    throw this.CreateParserError("Can't access variables on object definitions (object instance required)");
                                }

                                //Read object variable
                                SyntTree childNode = this.PrvObjectVariable(root, memberSymbol);

                                //Move to child
                                root = childNode;
                            }
                            else if (memberSymbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_CONSTANT)
                            {
                                //Set root as a constant
                                root = new SyntTree();
                                // A member constant is folded into a SYNT_CONSTANT node holding
                                // its value, and the object expression before the "." is dropped
                                // from the tree.
                                root.Type = SyntTree.SyntTypeEnum.SYNT_CONSTANT;

                                if (memberSymbol.Constant.Type == DataType.DataTypeInt)
                                {
                                    root.ReturnType = this.symbolInt;
                                    root.Integer = memberSymbol.Constant.GetInt();
                                }
                                else if (memberSymbol.Constant.Type == DataType.DataTypeFloat)
                                {
                                    root.ReturnType = this.symbolFloat;
                                    root.Float = memberSymbol.Constant.GetFloat();
                                }
                                else if (memberSymbol.Constant.Type == DataType.DataTypeString)
                                {
                                    root.ReturnType = this.symbolString;
                                    root.String = memberSymbol.Constant.GetString();
                                }
                            }
                            else
                            {
                                throw this.CreateParserError("Identifier is not a variable / constant: " + memberSymbol.Name);
                            }
                        }

                        break;
                    default:
                        loop = false;
                        break;
                }
            }

            return root;
        }

        /// <summary>
        /// value2 ->     (found_type, syntTree) variable | functionCall | objectType | constant | "(" expresion ")"
        /// </summary>
        private SyntTree PrvValue2()
        {
            SyntTree root = null;

            // Primary values: a parenthesised expression, an identifier dispatched on its symbol
            // kind, or a literal. Anything else, including a type name that is not an object type,
            // returns null without consuming, which lets instruction parsing fall through to a
            // declaration.
            switch (this.lexem.Type)
            {
                case Lexem.LexTypeEnum.LEX_PAR_OPEN:
                    this.PrvGetLexem();
                    root = this.PrvExpresion();
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                    {
                        throw CreateParserError("Expected )");
                    }

                    this.PrvGetLexem();
                    break;
                case Lexem.LexTypeEnum.LEX_IDENTIFIER:
                    //Search symbol
                    Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);

                    // An identifier absent from every scope is an error right away, even in
                    // instruction position.
                    if (symbol == null)
                    {
                        throw CreateParserError("Symbol not found: " + this.lexem.String);
                    }
                    else
                    {
                        switch (symbol.Type)
                        {
                            case Symbol.SymbolTypeEnum.SYMBOL_TYPE_VARIABLE:
                                root = this.PrvVariable();
                                break;
                            case Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION:
                                root = this.PrvFunctionCall();
                                break;
                            case Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE:
                                // An object type name yields a node only when followed by ".";
                                // otherwise PrvObjectType rewinds and null is returned.
                                if (symbol.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT) //Must be an object, that's the only data type that we can use on object.something
                                {
                                    root = this.PrvObjectType();
                                }
                                break;
                        }
                    }
                    break;
                case Lexem.LexTypeEnum.LEX_INTEGER:
                case Lexem.LexTypeEnum.LEX_FLOAT:
                case Lexem.LexTypeEnum.LEX_STRING:
                case Lexem.LexTypeEnum.LEX_OBJECT_NULL:
                    root = this.PrvConstant();
                    break;
                default:
                    break;
            }

            return root;
        }

        /// <summary>
        /// objectType ->     (found_type, syntTree) IDENTIFIER [ "." | "[" ]
        /// 
        /// MUST make a rewind of tokens
        /// </summary>
        private SyntTree PrvObjectType()
        {
            SyntTree root = null;

            // Looks one lexem past an object type name. With ".", it returns a SYNT_OBJECT_TYPE
            // node and leaves "." current for PrvValue; with anything else, it pushes that lexem
            // back, makes the type name current again and returns null.
            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
            {
                //Search for data type
                Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                if (symbol != null && symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE && symbol.DataType.Type == DataType.DataTypeEnum.TYPE_OBJECT)
                {
                    //It's an object data type
                    Lexem typeLexem = this.lexem.Clone();
                    this.PrvGetLexem();
                    if (this.lexem.Type == Lexem.LexTypeEnum.LEX_OP_MEMBER)
                    {
                        //Create node
                        root = new SyntTree();
                        root.Type = SyntTree.SyntTypeEnum.SYNT_OBJECT_TYPE;
                        root.String = symbol.Name;
                        root.ReturnType = symbol;
                    }
                    else
                    {
                        //Rewind
                        this.PrvReturnLexem(typeLexem);
                    }
                }
            }

            return root;
        }
        
        /// <summary>
        /// constant ->     (found_type, syntTree) integer | float | string | "null"
        /// </summary>
        private SyntTree PrvConstant()
        {
            SyntTree root = null;

            // Literal lexems become SYNT_CONSTANT nodes typed int, float, string or the
            // null-object symbol; the null literal carries no value.
            switch (this.lexem.Type)
            {
                case Lexem.LexTypeEnum.LEX_INTEGER:
                case Lexem.LexTypeEnum.LEX_FLOAT:
                case Lexem.LexTypeEnum.LEX_STRING:
                case Lexem.LexTypeEnum.LEX_OBJECT_NULL:
                    root = new SyntTree();
                    root.Type = SyntTree.SyntTypeEnum.SYNT_CONSTANT;

                    //Save data in the node according to the value type
                    //Also set type
                    if (this.lexem.Type == Lexem.LexTypeEnum.LEX_INTEGER)
                    {
                        //Integer value
                        root.ReturnType = this.symbolInt;
                        root.Integer = this.lexem.Integer;
                    }
                    else if (this.lexem.Type == Lexem.LexTypeEnum.LEX_FLOAT)
                    {
                        //Float value
                        root.ReturnType = this.symbolFloat;
                        root.Float = this.lexem.Float;
                    }
                    else if (this.lexem.Type == Lexem.LexTypeEnum.LEX_STRING)
                    {
                        //String value
                        root.ReturnType = this.symbolString;
                        root.String = this.lexem.String;
                    }
                    else if (this.lexem.Type == Lexem.LexTypeEnum.LEX_OBJECT_NULL)
                    {
                        //Object value (can be null)
                        root.ReturnType = this.symbolObjectNull;
                    }

                    this.PrvGetLexem();
                    break;
            }

            return root;
        }

        /// <summary>
        /// variable ->     (found_type, syntTree) IDENTIFIER
        /// </summary>
        private SyntTree PrvVariable()
        {
            SyntTree root = null;

            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
            {
                //Search symbol
                Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                if (symbol == null)
                {
                    throw this.CreateParserError("Symbol not found: " + this.lexem.String);
                }

                //Process variable
                root = this.PrvVariable2(symbol);
            }

            return root;
        }

        /// <summary>
        /// (internal) variable2 -> IDENTIFIER
        /// </summary>
        private SyntTree PrvVariable2(Symbol symbol)
        {
            SyntTree root = null;

            //Check symbol type
            if (symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_VARIABLE)
            {
                // Builds a SYNT_VARIABLE typed with the variable's declared type and passes the
                // name; for any other symbol kind nothing is consumed and null is returned.
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_VARIABLE;
                root.String = this.lexem.String;
                root.ReturnType = symbol.ReturnType; //Set return type data type
                this.PrvGetLexem(); //Pass identifier
            }

            return root;
        }

        /// <summary>
        /// functionCall ->     (found_type, syntTree) IDENTIFIER "(" (expresion)? ( "," expresion)* ")"
        /// </summary>
        private SyntTree PrvFunctionCall()
        {
            SyntTree root = null;

            if (this.lexem.Type == Lexem.LexTypeEnum.LEX_IDENTIFIER)
            {
                //Search symbol
                Symbol symbol = this.symbolsTable.FindGlobalSymbol(this.lexem.String);
                if (symbol == null)
                {
                    throw this.CreateParserError("Symbol not found: " + this.lexem.String);
                }

                //Process function call
                if (symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION)
                {
                    // Delegates to PrvFunctionCall2 with the current scope chain, which looks the
                    // name up there again.
                    root = this.PrvFunctionCall2(symbol.Name, this.symbolsTable);
                }
            }

            return root;
        }

        /// <summary>
        /// (internal) functionCall2 ->     IDENTIFIER "(" (expresion)? ( "," expresion)* ")"
        /// 
        /// Receive function name, not lexem type
        /// </summary>
        private SyntTree PrvFunctionCall2(string functionName, SymbolTable symbolsTable)
        {
            SyntTree root = null;

            // Entered with the function name current: the first PrvGetLexem passes it and "(" must
            // follow. Arguments are full expressions separated by commas, and each must have a
            // non-void type.
            Symbol symbol = symbolsTable.FindGlobalSymbol(functionName);
            if (symbol != null && symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_FUNCTION)
            {
                //Search for (
                this.PrvGetLexem();
                if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
                {
                    throw CreateParserError("Expected (");
                }

                //Create node
                root = new SyntTree();
                root.Type = SyntTree.SyntTypeEnum.SYNT_FUNCTION_CALL;

                //Get next lexem
                this.PrvGetLexem();

                //Search for parameters
                int parameters = 0;
                while (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
                {
                    //Check if it's no the first parameter
                    if (parameters > 0)
                    {
                        //Search for ,
                        if (this.lexem.Type != Lexem.LexTypeEnum.LEX_COMMA)
                        {
                            throw CreateParserError("Expected ,");
                        }

                        this.PrvGetLexem();
                    }

                    //Search for another expressoin
                    SyntTree parameterExpresionNode = this.PrvExpresion();
                    if (parameterExpresionNode == null)
                    {
                        throw CreateParserError("Expected parameter");
                    }
                    else if (parameterExpresionNode.ReturnType == null || parameterExpresionNode.ReturnType == this.symbolVoid)
                    {
                        throw CreateParserError("Invalid parameter data type");
                    }

                    root.AddChild(parameterExpresionNode);
                    parameters++;
                }

                //Check number of parameters
                if (parameters != symbol.Parameters.Count)
                {
                    // The argument count must equal the declared parameter count.
                    throw CreateParserError("Invalid number of parameters in " + symbol.Name + " function call, found " + parameters + " but expected " + symbol.Parameters.Count);
                }
                else
                {
                    //Check data types on parameters
                    for (int i = 0; i < parameters; i++)
                    {
                        //Get return data type for the parameter
                        Symbol parameterNodeSymbol = root.GetChild(i).ReturnType;

                        // Argument types are compared by data type, and no int/float conversion
                        // node is inserted for arguments.
                        if (symbol.Parameters[i].ReturnType.DataType != parameterNodeSymbol.DataType)
                        {
                            throw CreateParserError("Invalid parameter type in " + symbol.Name + " function call, parameter " + i + " expects " + symbol.Parameters[i].ReturnType.DataType.Name + " but " + parameterNodeSymbol.DataType + " is being used");
                        }
                    }
                }

                //Set node information
                root.FunctionDefinitionSymbol = symbol;
                // The node's String is the symbol's FullFunctionName and its children are the
                // arguments in source order.
                root.String = symbol.FullFunctionName;
                root.ReturnType = symbol.ReturnType;

                //Pass )
                this.PrvGetLexem();
            }

            return root;
        }

        /// <summary>
        /// (internal) objectFunctionCall ->     IDENTIFIER "(" (expresion)? ( "," expresion)* ")"
        /// </summary>
        private SyntTree PrvObjectFunctionCall(SyntTree objectAccessNode, Symbol functionSymbol)
        {
            // Same argument rules as PrvFunctionCall2; it expects the method name as the current
            // lexem, which PrvValue arranges by pushing "(" back.
            SyntTree root = null;

            //Search for (
            this.PrvGetLexem();
            if (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_OPEN)
            {
                throw CreateParserError("Expected (");
            }

            //Create node
            root = new SyntTree();
            root.Type = SyntTree.SyntTypeEnum.SYNT_OBJECT_FUNCTION_CALL;

            //Get next lexem
            this.PrvGetLexem();

            //Search for parameters
            int parameters = 0;
            while (this.lexem.Type != Lexem.LexTypeEnum.LEX_PAR_CLOSE)
            {
                //Check if it's not the first parameter
                if (parameters > 0)
                {
                    //Search for ,
                    if (this.lexem.Type != Lexem.LexTypeEnum.LEX_COMMA)
                    {
                        throw CreateParserError("Expected ,");
                    }

                    this.PrvGetLexem();
                }

                //Search for another expressoin
                SyntTree parameterExpresionNode = this.PrvExpresion();
                if (parameterExpresionNode == null)
                {
                    throw CreateParserError("Expected parameter");
                }
                else if (parameterExpresionNode.ReturnType == null || parameterExpresionNode.ReturnType == this.symbolVoid)
                {
                    throw CreateParserError("Invalid parameter data type");
                }

                root.AddChild(parameterExpresionNode);
                parameters++;
            }

            //Check number of parameters
            if (parameters != functionSymbol.Parameters.Count)
            {
                throw CreateParserError("Invalid number of parameters in " + functionSymbol.Name + " function call, found " + parameters + " but expected " + functionSymbol.Parameters.Count);
            }
            else
            {
                //Check data types on parameters
                for (int i = 0; i < parameters; i++)
                {
                    //Get return data type for the parameter
                    Symbol parameterNodeSymbol = root.GetChild(i).ReturnType;

                    if (functionSymbol.Parameters[i].ReturnType.DataType != parameterNodeSymbol.DataType)
                    {
                        throw CreateParserError("Invalid parameter type " + functionSymbol.Name + " function call, parameter " + i + " expects " + functionSymbol.Parameters[i].ReturnType.DataType.Name + " but " + parameterNodeSymbol.DataType + " is being used");
                    }
                }
            }

            //Add object access node
            root.AddChild(objectAccessNode);

            //Set node information
            root.FunctionDefinitionSymbol = functionSymbol;
            // The object expression was added after the arguments, so it is the last child, the
            // position the foreach lowering and the indexer also use.
            root.String = functionSymbol.FullFunctionName;
            root.ReturnType = functionSymbol.ReturnType;

            //Pass )
            this.PrvGetLexem();

            return root;
        }

        /// <summary>
        /// (internal) objectVariable ->    IDENTIFIER
        /// </summary>
        private SyntTree PrvObjectVariable(SyntTree objectAccessNode, Symbol variableSymbol)
        {
            SyntTree root = null;
            root = new SyntTree();
            // A member read is SYNT_OBJECT_VARIABLE with the object expression as its only child
            // and the member name in String; nothing is consumed here, since PrvValue already
            // passed the name.
            root.Type = SyntTree.SyntTypeEnum.SYNT_OBJECT_VARIABLE;
            root.AddChild(objectAccessNode);
            root.String = variableSymbol.Name;
            root.ReturnType = variableSymbol.ReturnType;
            // The member's read-only flag is carried on the node so PrvExpresion can refuse
            // assignments to it.
            root.ReadOnlyVar = variableSymbol.ReadOnly;
            return root;
        }
    }
}
