using System.Collections.Generic;

namespace ScriptLanguage.Compiler
{
    /// <summary>
    /// The local names visible while code is generated, as a stack: parameters first, then the
    /// locals of the open blocks. An entry's index is its slot in the function's frame.
    /// </summary>
    public class VariablesTable
    {
        private List<string> variables = new List<string>();

        public void Clear()
        {
            variables.Clear();
        }

        public void AddLocalVariable(string name)
        {
            variables.Add(name);
        }

        public void RemoveLastVariable()
        {
            variables.RemoveAt(variables.Count - 1);
        }

        public int GetNumberOfLocalVariables()
        {
            return variables.Count;
        }

        /// <summary>
        /// The last entry with that name, so an inner block's name hides an outer one; -1 when
        /// absent.
        /// </summary>
        public int FindVariable(string name)
        {
            return variables.LastIndexOf(name);
        }

        public int GetVariablePosition(int entry)
        {
            return entry;
        }
    }
}
