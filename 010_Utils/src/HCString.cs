/*
 * Serializable string wrapper with path trimming and conversion of wrapper collections to plain
 * string arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class HCString{
    private static char[] separator = new char[]{'\\','/'};
    public string internalString;
    public override string ToString(){
        return internalString;
    }

    /// <summary>
    /// Splits into at most two tokens at the first slash or backslash and returns the last one, so
    /// "a/b/c" gives "b/c"; text with no separator comes back whole, and an empty string gives an
    /// empty result.
    /// </summary>
    public string CutPath(){
        string fileName = string.Empty;
        string[] tokens = internalString.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);
        if (tokens.Length>0){
            fileName = tokens[tokens.Length - 1];
        }
        return fileName;
    }

    /// <summary>
    /// Keeps the collection's enumeration order.
    /// </summary>
    public static string[] ConvertCollection(ICollection<HCString> source){
        string[] dest = new string[source.Count];
        int idx = 0;
        foreach (HCString s in source){
            dest[idx] = s.ToString();
            idx++;
        }
        return dest;
    }
}
