/*
 * Holds a script virtual machine's variable slots, one Variable per definition, built in
 * definition order with each definition's type and fetched by index.
 */
using System;
using ScriptLanguage.Shared;
using System.Collections.Generic;

namespace ScriptLanguage.VirtualMachine
{
    public class Variables
    {
        Variable[] variables;

        public Variables(List<VariableDefinition> variablesDefinition)
        {
            variables = new Variable[variablesDefinition.Count];
            for (int i = 0; i < variablesDefinition.Count; i++)
            {
                variables[i] = new Variable(variablesDefinition[i].Type);
            }
        }

        public void Clear()
        {
            // After Clear, Variable(n) dereferences null and throws NullReferenceException.
            variables = null;
        }

        public Variable Variable(int n)
        {
            // Only the upper bound is checked; a negative n reaches the array access and throws
            // IndexOutOfRangeException rather than RuntimeError.
            if (n >= variables.Length)
            {
                throw new RuntimeError("Invalid variable number");
            }
            return variables[n];
        }
    }
}
