using System.Collections.Generic;
using ScriptLanguage.Shared;

namespace ScriptLanguage.Compiler
{
    /// <summary>
    /// The symbols of one scope, in the order they were added, linked to the enclosing scope.
    /// </summary>
    public class SymbolTable
    {
        private List<Symbol> symbols = new List<Symbol>();

        public SymbolTable()
        {
        }

        public SymbolTable ParentTable { get; set; }

        public List<Symbol> Symbols
        {
            get { return symbols; }
        }

        public void AddSymbol(Symbol symbol)
        {
            symbols.Add(symbol);
        }

        /// <summary>
        /// Looks in this scope only; null when the name is absent.
        /// </summary>
        public Symbol FindLocalSymbol(string name)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i].Name == name)
                    return symbols[i];
            }
            return null;
        }

        /// <summary>
        /// Looks in this scope, then in each enclosing one.
        /// </summary>
        public Symbol FindGlobalSymbol(string name)
        {
            for (SymbolTable table = this; table != null; table = table.ParentTable)
            {
                Symbol symbol = table.FindLocalSymbol(name);
                if (symbol != null)
                    return symbol;
            }
            return null;
        }

        /// <summary>
        /// Finds the data type symbol of the given type, in this scope or an enclosing one.
        /// </summary>
        public Symbol FindGlobalSymbol(DataType dataType)
        {
            for (SymbolTable table = this; table != null; table = table.ParentTable)
            {
                for (int i = 0; i < table.symbols.Count; i++)
                {
                    Symbol symbol = table.symbols[i];
                    if (symbol.Type == Symbol.SymbolTypeEnum.SYMBOL_TYPE_DATA_TYPE && symbol.DataType == dataType)
                        return symbol;
                }
            }
            return null;
        }

        public string Print(int n)
        {
            string str = string.Empty;
            foreach (Symbol symbol in symbols)
            {
                str += symbol.Print(n);
            }
            return str;
        }
    }
}
