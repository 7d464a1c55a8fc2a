/*
 * Defines a token record: a kind chosen from a fixed list of punctuation, operator, keyword and
 * literal kinds, one value slot per literal kind, a source position, and a field-by-field copy.
 */
namespace ScriptLanguage.Compiler
{
    /// <summary>
    /// One token read by the Lexer: its type, its value (String, Integer or Float, as the type
    /// says) and the line and column where it starts.
    /// </summary>
    public class Lexem
    {
        /// <summary>
        /// Members are numbered by position starting from 0 at LEX_EOF, so inserting or reordering
        /// members changes the number of every member after that point.
        /// </summary>
        public enum LexTypeEnum
        {
            LEX_EOF,
            LEX_END,
            LEX_COMMA,
            LEX_IDENTIFIER,
            LEX_INTEGER,
            LEX_FLOAT,
            LEX_STRING,
            LEX_PAR_OPEN,
            LEX_PAR_CLOSE,
            LEX_BRACES_OPEN,
            LEX_BRACES_CLOSE,
            LEX_BRACKETS_OPEN,
            LEX_BRACKETS_CLOSE,
            LEX_OP_MEMBER,
            LEX_OP_ASSIGN,
            LEX_OP_ASSIGN_ADDITION,
            LEX_OP_ASSIGN_SUBTRACTION,
            LEX_OP_EQUAL,
            LEX_OP_NOT_EQUAL,
            LEX_OP_LESS,
            LEX_OP_LESS_EQUAL,
            LEX_OP_GREATER,
            LEX_OP_GREATER_EQUAL,
            LEX_OP_NOT,
            LEX_OP_AND,
            LEX_OP_OR,
            LEX_OP_BITWISE_AND,
            LEX_OP_BITWISE_OR,
            LEX_OP_INCREMENT,
            LEX_OP_DECREMENT,
            LEX_OP_ADDITION,
            LEX_OP_SUBTRACTION,
            LEX_OP_MULTIPLICATION,
            LEX_OP_DIVISION,
            LEX_IF,
            LEX_ELSE,
            LEX_CLASS,
            LEX_RETURN,
            LEX_NEW,
            LEX_FOR,
            LEX_WHILE,
            LEX_TRY,
            LEX_CATCH,
            LEX_FINALLY,
            LEX_THROW,
            LEX_OBJECT_NULL,
            LEX_FOREACH,
            LEX_IN,
        }

        public LexTypeEnum Type;
        public string String;
        public int Integer;
        public float Float;
        public int Line;
        public int Column;

        public Lexem Clone()
        {
            // Shallow copy of all six fields. The String reference is shared, which needs no deep
            // copy because strings are immutable, and changing the copy's fields leaves this token
            // unchanged.
            return (Lexem)MemberwiseClone();
        }
    }
}
