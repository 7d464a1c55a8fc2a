using System.Collections.Generic;

namespace ScriptLanguage.Shared
{
    /// <summary>
    /// A program's pooled literals and names; instructions refer to them by index.
    /// </summary>
    public class SymbolConstantTable
    {
        private List<SymbolConstant> symbols = new List<SymbolConstant>();

        public List<SymbolConstant> Symbols
        {
            get { return symbols; }
        }

        public void Clear()
        {
            symbols.Clear();
        }

        /// <summary>
        /// Returns the index of the new entry.
        /// </summary>
        public int AddSymbol(SymbolConstant symbol)
        {
            symbols.Add(symbol);
            return symbols.Count - 1;
        }

        /// <summary>
        /// The Find functions return the index of the entry of that type and value, or -1.
        /// </summary>
        public int FindSymbolInt(int value)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i].Type == DataType.DataTypeInt && symbols[i].GetInt() == value)
                    return i;
            }
            return -1;
        }

        public int FindSymbolFloat(float value)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i].Type == DataType.DataTypeFloat && symbols[i].GetFloat() == value)
                    return i;
            }
            return -1;
        }

        public int FindSymbolString(string value)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i].Type == DataType.DataTypeString && symbols[i].GetString() == value)
                    return i;
            }
            return -1;
        }

        public string Print(int n)
        {
            string res = string.Empty;
            foreach (SymbolConstant symbol in symbols)
            {
                res += symbol.Print(n);
            }
            return res;
        }
    }
}
