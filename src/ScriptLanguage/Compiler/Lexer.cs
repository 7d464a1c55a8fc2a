/*
 * Turns script source text into a stream of tokens, one per GetLexem call. SetTextToParse loads
 * the text, and each GetLexem call fills the caller's Lexem with a type, a position and, for
 * literals and identifiers, a value. A one-character lookahead held in character, advanced only
 * through PrvGetChar, is shared by every branch. Each branch consumes its token and leaves that
 * field on the first character after it. Whitespace and comments are skipped inside GetLexem, and
 * ParseNumber handles numeric literals.
 */
using System.Text;

namespace ScriptLanguage.Compiler {

    public class Lexer {

        public int Line {
            get { return line; }
        }

        public int Column {
            get { return column; }
        }

        /// <summary>
        /// True once the lookahead has run past the end of the text; a literal '\0' inside the text
        /// is read the same way and also ends tokenizing.
        /// </summary>
        public bool IsEof {
            get { return character == '\0'; }
        }

        public Lexer() {
            line = 1;
            column = 0;
            text = string.Empty;
            offsetInText = 0;
            firstLexema = true;
        }

        /// <summary>
        /// Resets position and buffer so the lexer can be reused; character is left as it was, and
        /// firstLexema makes the next GetLexem re-read it from the new text before using it.
        /// </summary>
        public void Clear() {
            line = 1;
            column = 0;
            text = string.Empty;
            offsetInText = 0;
            firstLexema = true;

            stringBuilder.Length = 0;
        }

        /// <summary>
        /// Advances the lookahead by one character, yielding '\0' once offsetInText reaches the
        /// end. Line and column describe the character just read: reading a '\n' bumps line and
        /// sets column to 0, so the next character gets column 1. For "ab\nc", 'a' is at 1:1, 'b'
        /// at 1:2, '\n' at 2:0 and 'c' at 2:1.
        /// </summary>
        private void PrvGetChar() {
            if (offsetInText != text.Length) {
                character = text[offsetInText];
                offsetInText++;
            } else {
                character = '\0';
            }

            if (character == '\n') {
                line++;
                column = 0;
            } else {
                column++;
            }
        }

        /// <summary>
        /// Text must be non-null, since PrvGetChar reads its Length on the first GetLexem call.
        /// </summary>
        public void SetTextToParse(string text) {
            Clear();
            this.text = text;
            this.firstLexema = true;
        }

        /// <summary>
        /// Reads the next token into lexem and returns true, or returns false after skipping one
        /// character that starts no token, leaving lexem.Type as it was. At the end of the text it
        /// yields LEX_EOF without consuming anything, so further calls keep returning LEX_EOF. Line
        /// and Column are recaptured after each skipped whitespace or comment character.
        /// </summary>
        public bool GetLexem(Lexem lexem) {
            bool res = true;
            bool again = true;
            lexem.Line = line;
            lexem.Column = column;

            // The lookahead is primed here on the first call for a text, because neither Clear nor
            // SetTextToParse reads a character.
            if (firstLexema) {
                PrvGetChar();
                firstLexema = false;

            }

            // again repeats the switch over whitespace and comments; token branches leave it
            // false, so one pass emits one token.
            while (again) {
                again = false;
                switch (character) {
                    case '\t':
                        column += 3; //lexem.column takes 4 columns (alt-j <=> tab)
                        again = true;
                        PrvGetChar();
                        lexem.Line = line;
                        lexem.Column = column;
                        break;
                    case '\r':
                        again = true;
                        PrvGetChar();
                        lexem.Line = line;
                        lexem.Column = column;
                        break;
                    case '\n':
                        again = true;
                        PrvGetChar();
                        lexem.Line = line;
                        lexem.Column = column;
                        break;
                    case ' ':
                        again = true;
                        PrvGetChar();
                        lexem.Line = line;
                        lexem.Column = column;
                        break;
                    case ';':
                        lexem.Type = Lexem.LexTypeEnum.LEX_END;
                        PrvGetChar();
                        break;

                    case '.':
                        lexem.Type = Lexem.LexTypeEnum.LEX_OP_MEMBER;
                        PrvGetChar();
                        break;

                    // Two-character operators peek at the next lookahead: "==" becomes
                    // LEX_OP_EQUAL, and a lone "=" becomes LEX_OP_ASSIGN without consuming what
                    // follows.
                    case '=':
                        PrvGetChar();
                        if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_EQUAL;
                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_ASSIGN;
                        }
                        break;
                    // Both "<>" here and "!=" below map to LEX_OP_NOT_EQUAL.
                    case '<':
                        PrvGetChar();
                        if (character == '>') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_NOT_EQUAL;

                        } else if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_LESS_EQUAL;

                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_LESS;
                        }
                        break;
                    case '>':
                        PrvGetChar();
                        if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_GREATER_EQUAL;

                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_GREATER;
                        }
                        break;
                    case '!':
                        PrvGetChar();
                        if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_NOT_EQUAL;
                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_NOT;
                        }
                        break;
                    case '&':
                        PrvGetChar();
                        if (character == '&') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_AND;
                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_BITWISE_AND;
                        }
                        break;
                    case '|':
                        PrvGetChar();
                        if (character == '|') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_OR;
                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_BITWISE_OR;
                        }
                        break;
                    case '(':
                        lexem.Type = Lexem.LexTypeEnum.LEX_PAR_OPEN;
                        PrvGetChar();
                        break;
                    case ')':
                        lexem.Type = Lexem.LexTypeEnum.LEX_PAR_CLOSE;
                        PrvGetChar();
                        break;
                    case '{':
                        lexem.Type = Lexem.LexTypeEnum.LEX_BRACES_OPEN;
                        PrvGetChar();
                        break;
                    case '}':
                        lexem.Type = Lexem.LexTypeEnum.LEX_BRACES_CLOSE;
                        PrvGetChar();
                        break;
                    case '[':
                        lexem.Type = Lexem.LexTypeEnum.LEX_BRACKETS_OPEN;
                        PrvGetChar();
                        break;
                    case ']':
                        lexem.Type = Lexem.LexTypeEnum.LEX_BRACKETS_CLOSE;
                        PrvGetChar();
                        break;
                    // The longest match wins: "+++" yields LEX_OP_INCREMENT followed by
                    // LEX_OP_ADDITION.
                    case '+':
                        PrvGetChar();
                        if (character == '+') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_INCREMENT;

                        } else if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_ASSIGN_ADDITION;
                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_ADDITION;
                        }
                        break;
                    case '-':
                        PrvGetChar();
                        if (character == '-') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_DECREMENT;
                        } else if (character == '=') {
                            PrvGetChar();
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_ASSIGN_SUBTRACTION;

                        } else {
                            lexem.Type = Lexem.LexTypeEnum.LEX_OP_SUBTRACTION;
                        }
                        break;
                    case '*':
                        lexem.Type = Lexem.LexTypeEnum.LEX_OP_MULTIPLICATION;
                        PrvGetChar();
                        break;
                    // After the '/', a '*' opens a block comment and another '/' a line comment;
                    // anything else is division, with the lookahead already on the next character.
                    case '/':
                        PrvGetChar();
                        switch (character) {
                            case '*':
                                while (character != '\0') {
                                    PrvGetChar();
                                    if (character == '*') {
                                        while (character == '*') {
                                            PrvGetChar();
                                        }
                                        if (character == '/') {
                                            PrvGetChar();
                                            break;
                                        }

                                    }
                                }
                                again = true;
                                lexem.Line = line;
                                lexem.Column = column;
                                break;
                            case '/':
                                // The '\n' is left as the lookahead, so the next pass handles it
                                // as whitespace.
                                while (character != '\n' && character != '\0') {
                                    PrvGetChar();
                                }
                                again = true;
                                lexem.Line = line;
                                lexem.Column = column;
                                break;
                            default:
                                lexem.Type = Lexem.LexTypeEnum.LEX_OP_DIVISION;
                                break;
                        }

                        break;
                    case ',':
                        lexem.Type = Lexem.LexTypeEnum.LEX_COMMA;
                        PrvGetChar();

                        break;
                    case '"': // parse the string
                        stringBuilder.Length = 0;
                        PrvGetChar();

                        // Collects characters up to the closing quote or the end of the text; text
                        // that ends first still yields LEX_STRING with what was collected.
                        while (character != '\0' && character != '"') {
                            // After a backslash, t, n and backslash are translated, and any other
                            // character is kept as it is, so \" adds a quote without ending the
                            // string: "a\"b" gives a"b.
                            if (character == '\\') {
                                PrvGetChar();
                                switch (character) {
                                    case 't': // tab
                                        character = '\t';
                                        break;
                                    case 'n': // new line
                                        character = '\n';
                                        break;
                                    case '\\': // backslash
                                        character = '\\';
                                        break;
                                    default:
                                        break;
                                }
                            }
                            stringBuilder.Append(character);
                            PrvGetChar();
                        }



                        if (character == '"') {
                            PrvGetChar();
                        }




                        lexem.Type = Lexem.LexTypeEnum.LEX_STRING;
                        lexem.String = stringBuilder.ToString();
                        break;
                    // Literals start only with a digit: ".5" lexes as LEX_OP_MEMBER then the
                    // integer 5, and a minus sign is a separate token.
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        ParseNumber(ref lexem);
                        break;
                    case '\0':
                        lexem.Type = Lexem.LexTypeEnum.LEX_EOF;
                        break;
                    // Identifiers are an ASCII letter or underscore followed by letters, digits or
                    // underscores.
                    default:
                        if (((character >= 'a') && (character <= 'z'))
                            || ((character >= 'A') && (character <= 'Z'))
                            || (character == '_')) {
                            stringBuilder.Length = 0;
                            stringBuilder.Append(character);
                            PrvGetChar();
                            while (((character >= 'a') && (character <= 'z'))
                                || ((character >= 'A') && (character <= 'Z'))
                                || ((character >= '0') && (character <= '9'))
                                || (character == '_')) {
                                stringBuilder.Append(character);
                                PrvGetChar();
                            }

                            lexem.Type = Lexem.LexTypeEnum.LEX_IDENTIFIER;
                            lexem.String = stringBuilder.ToString();

                            // Keywords match case-sensitively against the whole identifier; a
                            // match replaces the type, while lexem.String keeps the word.
                            for (int i = 0; i < reservedKeywordsString.Length; i++) {
                                if (reservedKeywordsString[i] == lexem.String) {
                                    lexem.Type = reservedKeybordsType[i];
                                    break;
                                }
                            }

                        } else {
                            res = false;
                            PrvGetChar();
                        }
                        break;
                }
            }
            return res;
        }


        /// <summary>
        /// Parallel to reservedKeybordsType: entry i of one pairs with entry i of the other, so
        /// keywords must be added or removed in both at the same position.
        /// </summary>
        static string[] reservedKeywordsString = {
         "if",
         "else",
         "class",
         "return",
         "new",
         "for",
         "while",
         "try",
         "catch",
         "finally",
         "throw",
         "null",
         "foreach",
         "in"
        };

        static Lexem.LexTypeEnum[] reservedKeybordsType = {
            Lexem.LexTypeEnum.LEX_IF,
            Lexem.LexTypeEnum.LEX_ELSE,
            Lexem.LexTypeEnum.LEX_CLASS,
            Lexem.LexTypeEnum.LEX_RETURN,
         Lexem.LexTypeEnum.LEX_NEW,
         Lexem.LexTypeEnum.LEX_FOR,
         Lexem.LexTypeEnum.LEX_WHILE,
         Lexem.LexTypeEnum.LEX_TRY,
         Lexem.LexTypeEnum.LEX_CATCH,
         Lexem.LexTypeEnum.LEX_FINALLY,
         Lexem.LexTypeEnum.LEX_THROW,
         Lexem.LexTypeEnum.LEX_OBJECT_NULL,
         Lexem.LexTypeEnum.LEX_FOREACH,
         Lexem.LexTypeEnum.LEX_IN
        };



        /// <summary>
        /// Reads digits starting at the current digit. A '.' makes the literal a float even with no
        /// digits after it, so "7." gives LEX_FLOAT 7.0 and "3.x" gives 3.0 followed by the
        /// identifier x.
        /// </summary>
        void ParseNumber(ref Lexem lexem) {
            int integer = 0;
            int fraction = 0;
            int lengthOfFraction = 0;

            integer = character - '0';
            PrvGetChar();

            while (character >= '0' && character <= '9') {
                integer = integer * 10 + (character - '0');
                PrvGetChar();
            }

            if (character == '.') {
                PrvGetChar();

                while (character >= '0' && character <= '9') {
                    fraction = fraction * 10 + (character - '0');
                    PrvGetChar();

                    lengthOfFraction++;
                }

                // Fraction digits are kept as an integer and scaled by their count, which
                // preserves leading zeros: "1.05" gives fraction 5 with length 2, so 5 becomes 0.5
                // then 0.05, and the value is 1.05.
                float value = integer;
                float fractRocket = fraction;

                //Coge el numero y lo divide conforme a la longitud que tiene
                for (; lengthOfFraction > 0; lengthOfFraction--) {
                    fractRocket = fractRocket / 10;
                }

                value = value + fractRocket;

                lexem.Float = value;
                lexem.Type = Lexem.LexTypeEnum.LEX_FLOAT;

            } else {
                lexem.Integer = integer;
                lexem.Type = Lexem.LexTypeEnum.LEX_INTEGER;
            }

        }

        private string text; // text for parse 
        /// <summary>
        /// Index of the next character to read, one past the current lookahead.
        /// </summary>
        private int offsetInText;
        private int line; // line in text
        private int column; //column in line
        private bool firstLexema; // next lexema is the first of the current text
        private char character; // current character in text
        /// <summary>
        /// Shared buffer for string and identifier text, emptied at the start of each such token.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder();


    }
}
