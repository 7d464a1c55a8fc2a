/*
 * A general tree node with a kind tag, several payload slots (text, symbols, an int, a float, a
 * flag) and an ordered list of children. The class never reads Type or the payloads itself. Which
 * slots a node kind fills, and how many children it has, is set only by the code that builds and
 * reads the tree. Children are reached by index through GetChild, bounded by GetChilds.
 */
using System.Collections.Generic;

namespace ScriptLanguage.Compiler
{
    /// <summary>
    /// A node of the syntax tree built by the Parser and walked by the CodeGenerator. ReturnType
    /// stays null for nodes that yield no value (statements, blocks).
    /// </summary>
    public class SyntTree
    {
        /// <summary>
        /// The parameterless constructor leaves Type at SYNT_NONE, the member with value 0.
        /// </summary>
        public enum SyntTypeEnum
        {
            SYNT_NONE,
            SYNT_FUNCTIONS_LIST,
            SYNT_FUNCTION_DECLARATION,
            SYNT_SYMBOLS_TABLE,
            SYNT_INSTRUCTIONS_LIST,
            SYNT_INSTRUCTION,
            SYNT_INSTRUCTION_NULL,
            SYNT_VARIABLE_DECLARATION,
            SYNT_IDENTIFIER,
            SYNT_IF,
            SYNT_FOR,
            SYNT_WHILE,
            SYNT_RETURN,
            SYNT_CONSTANT,
            SYNT_CONVERSION,
            SYNT_VARIABLE,
            SYNT_FUNCTION_CALL,
            SYNT_OBJECT_TYPE,
            SYNT_OBJECT_VARIABLE,
            SYNT_OBJECT_VARIABLE_ASSIGNATION,
            SYNT_OBJECT_FUNCTION_CALL,
            SYNT_OP_ASSIGNATION,
            SYNT_OP_ADDITION,
            SYNT_OP_SUBTRACT,
            SYNT_OP_MULTIPLICATION,
            SYNT_OP_DIVISION,
            SYNT_OP_AND,
            SYNT_OP_OR,
            SYNT_OP_NOT,
            SYNT_OP_NEGATE,
            SYNT_OP_POSITIVATE,
            SYNT_OP_INCREMENT,
            SYNT_OP_DECREMENT,
            SYNT_OP_COMPARISON_EQUAL,
            SYNT_OP_COMPARISON_NOT_EQUAL,
            SYNT_OP_COMPARISON_GREATER,
            SYNT_OP_COMPARISON_GREATER_EQUAL,
            SYNT_OP_COMPARISON_LESS,
            SYNT_OP_COMPARISON_LESS_EQUAL,
        }

        /// <summary>
        /// Children stay in the order they were added, so GetChild(0) is the first child appended.
        /// </summary>
        private List<SyntTree> childs = new List<SyntTree>();

        public SyntTree()
        {
        }

        /// <summary>
        /// SymbolsTable, FunctionDefinitionSymbol, Integer, Float and ReadOnlyVar keep their
        /// defaults (null, 0, 0, false) until they are set.
        /// </summary>
        public SyntTree(SyntTypeEnum type, string str, Symbol returnType)
        {
            Type = type;
            String = str;
            ReturnType = returnType;
        }

        public SyntTypeEnum Type { get; set; }
        public string String { get; set; }
        public Symbol ReturnType { get; set; }
        public SymbolTable SymbolsTable { get; set; }
        public Symbol FunctionDefinitionSymbol { get; set; }
        public int Integer { get; set; }
        public float Float { get; set; }
        public bool ReadOnlyVar { get; set; }

        /// <summary>
        /// Returns this node, so a new node can be built and filled in one expression.
        /// </summary>
        public SyntTree AddChild(SyntTree child)
        {
            // Nothing rejects null or repeats, so the same node may be added twice.
            childs.Add(child);
            return this;
        }

        public SyntTree GetChild(int n)
        {
            // n must be in 0..GetChilds()-1, or the list throws ArgumentOutOfRangeException.
            return childs[n];
        }

        public int GetChilds()
        {
            // Returns the count, not the children.
            return childs.Count;
        }
    }
}
