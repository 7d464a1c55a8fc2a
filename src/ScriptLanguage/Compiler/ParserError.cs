/*
 * Exception that carries a description plus the line and column it refers to.
 */
using System;

namespace ScriptLanguage.Compiler {

    public class ParserError : System.Exception {

        public int line;
        public int column;

        public ParserError(string descripcion, int line, int column) : base(descripcion) {
            this.line = line;
            this.column = column;
        }

    }
}
