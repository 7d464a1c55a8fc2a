/*
 * Encodes int and string arrays as comma-separated strings and reads named values back out of a
 * reply dictionary, logging an error instead of throwing when a name is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParametersUtil
{
    /// <summary>
    /// Joins with commas and no spaces, so {1, 2, 3} becomes "1,2,3" and an empty array becomes an
    /// empty string.
    /// </summary>
    public static string EncodeIntArray(int[] array)
    {
        string str = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            if (i > 0)
                str += ",";
            str += array[i].ToString();
        }
        return str;
    }

    /// <summary>
    /// Joins the same way; an element that contains a comma splits into two on DecodeStringArray.
    /// </summary>
    public static string EncodeStringArray(string[] array)
    {
        string str = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            if (i > 0)
                str += ",";
            str += array[i];
        }
        return str;
    }

    /// <summary>
    /// An empty string gives a one-element array holding an empty string.
    /// </summary>
    public static string[] DecodeStringArray(string str)
    {
        return str.Split(new char[] { ',' });
    }

    public static string GetString(Dictionary<string, object> parameters, string name)
    {
        if (!parameters.ContainsKey(name))
        {
            Debug.LogError("Missing parameter " + name);
            return string.Empty;
        }

        return (string)parameters[name];
    }

    /// <summary>
    /// A missing name gives null here, where GetString gives an empty string.
    /// </summary>
    public static int[] GetIntArray(Dictionary<string, object> parameters, string name)
    {
        if (!parameters.ContainsKey(name))
        {
            Debug.LogError("Missing parameter " + name);
            return null;
        }

        string str = GetString(parameters, name);
        if (str.Length == 0)
            return new int[0];
        // An empty value gives an empty array; otherwise every token must be a
        // plain integer.
        string[] tokens = str.Split(new char[] { ',' });
        int[] array = new int[tokens.Length];
        for (int i = 0; i < tokens.Length; i++)
        {
            // int.Parse throws FormatException on an empty token, so "1,,2" fails.
            array[i] = int.Parse(tokens[i]);
        }

        return array;
    }
}
