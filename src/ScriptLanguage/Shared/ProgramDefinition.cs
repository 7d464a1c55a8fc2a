/*
 * Holds one compiled program: its id, a constant table and an ordered list of functions. Functions
 * are appended with AddFunction and found by a linear scan on FullName, so when full names are
 * duplicated, the first one added wins. Clear empties the constants and functions but keeps the
 * id.
 */
using System;
using System.Collections.Generic;

namespace ScriptLanguage.Shared {
public class ProgramDefinition
{
    /// <summary>
    /// FindFunctionIndex returns this when no function matches, and valid indexes start at 0.
    /// </summary>
    public const int NOT_FOUND = -1;

    private string id;
    private SymbolConstantTable constantsTable = new SymbolConstantTable();
    private List<Function> functions = new List<Function>();

    public ProgramDefinition(string id)
    {
        this.id = id;
    }
    public string Id
    {
        get { return id; }
    }

    public SymbolConstantTable ConstantsTable
    {
        get { return constantsTable; }
    }

    public List<Function> Functions
    {
        get { return functions; }
    }

    /// <summary>
    /// Clears this program
    /// </summary>
    public void Clear()
    {
        functions.Clear();
        ConstantsTable.Clear();
    }

    /// <summary>
    /// Add an existing defined function
    /// </summary>
    public void AddFunction(Function funcion)
    {
        functions.Add(funcion);
    }

    /// <summary>
    /// Find a function index by its full name
    /// </summary>
    public int FindFunctionIndex(string fullName)
    {
        int i = 0;

        foreach (Function f in functions)
        {
            // string.Equals compares ordinally, so the match is case-sensitive.
            if (f.FullName.Equals(fullName))
                return i;
            i++;
        }

        return NOT_FOUND;
    }

    /// <summary>
    /// Find a function by its full name
    /// </summary>
    public Function FindFunction(string fullName)
    {
        foreach (Function f in functions)
        {
            if (f.FullName.Equals(fullName))
                return f;
        }

        return null;
    }

    /// <summary>
    /// Print the program
    /// </summary>
    public String Print(int n)
    {
        String res = string.Empty;

        for (int i = 0; i < n; i++)
            res += "    ";

        // Both headings sit at indent n and their contents at n + 1. With n = 0, the output is
        // "Constants:", then the table indented four spaces, then "Functions:", then each function
        // indented four spaces.
        res += "Constants:\n";
        res += ConstantsTable.Print(n+1);

        for (int i = 0; i < n; i++)
            res += "    ";

        res += "Functions:\n";
        foreach (Function f in functions)
        {
            res += f.Print(n + 1);
        }

        return res;
    }
}
}
