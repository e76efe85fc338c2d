/*
 * Stores one serialized string per Platforms entry and reads the selected platform's entry back as
 * an int, float, bool or string. SetIndexedValue and GetIndexedValue go through CheckSize, which
 * keeps the list at one slot per platform. Recheck rewrites every entry into the canonical text of
 * targetType.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class HCPlatformDependency{
    public enum Platforms{ hcEditor, hciOS, hcAndroid, };
    public enum DType{ eInt, eFloat, eString, eBool, };
    [SerializeField]
    private DType targetType = DType.eInt;
    [SerializeField]
    public List<string> p_values;

    /// <summary>
    /// The second assignment wins, so this returns 2, the hcAndroid position, and every GetValue
    /// overload reads that slot.
    /// </summary>
    private int PlatformIndex(){
        Platforms p = Platforms.hcEditor;
        p = Platforms.hcAndroid;
        return (int)p;
    }
    /// <summary>
    /// The parse overloads throw on text that does not parse, including an empty slot; the parsed
    /// value is both written to val and returned.
    /// </summary>
    public int GetValue(ref int val){
        int idx = PlatformIndex();
        val = int.Parse(p_values[idx]);
        return val;
    }
    public float GetValue(ref float val){
        int idx = PlatformIndex();
        val = float.Parse(p_values[idx]);
        return val;
    }
    public bool GetValue(ref bool val){
        int idx =  PlatformIndex();
        val = bool.Parse(p_values[idx]);
        return val;
    }
    public string GetValue(ref string val){
        int idx = PlatformIndex();
        val = p_values[idx];
        return val;
    }
    public void SetIndexedValue(int idx, string val){
        CheckSize();
        if (idx>=0 && idx < GetValuesCount()){
            p_values[idx] = val;
        }
    }
    public string GetIndexedValue(int idx){
        string val = string.Empty;
        CheckSize();
        if (idx>=0 && idx < GetValuesCount()){
            val = p_values[idx];
        }
        return val;
    }
    /// <summary>
    /// A null list, or one of the wrong length, is replaced by empty strings, which discards any
    /// stored values.
    /// </summary>
    void CheckSize(){
        if ((p_values == null) || (GetValuesCount() != p_values.Count)){
            p_values = new List<string>();
            int len = GetValuesCount();
            for (int i=0; i<len; i++){
                p_values.Add(string.Empty);
            }
        }
    }

    public static string GetNameValue (int idx){
        string val = string.Empty;
        if (idx>=0 && idx < GetValuesCount()){
            Platforms n = (Platforms)idx;
            val = n.ToString();
        }
        return val;
    }
    /// <summary>
    /// Entries that fail to parse become the type's default text, e.g. "abc" becomes "0" under eInt
    /// and "False" under eBool; eString leaves entries as they are. p_values must not be null.
    /// </summary>
    public void Recheck(){
        for (int i=0;i<p_values.Count;i++){
            switch (targetType){
                case DType.eBool:{
                    bool resBool = false;
                    bool.TryParse(p_values[i],out resBool).ToString();
                    p_values[i] = resBool.ToString();
                }
                break;
                case DType.eFloat:{
                    float resFlt = 0;
                    float.TryParse(p_values[i],out resFlt).ToString();
                    p_values[i] = resFlt.ToString();
                }
                break;
                case DType.eInt:{
                    int resInt = 0;
                    int.TryParse(p_values[i],out resInt).ToString();
                    p_values[i] = resInt.ToString();
                }
                break;
                case DType.eString:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Three, one for each Platforms member.
    /// </summary>
    public static int GetValuesCount(){
        int count = Enum.GetNames(typeof(Platforms)).Length;
        return count;
    }
}
