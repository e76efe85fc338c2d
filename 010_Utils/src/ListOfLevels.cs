/*
 * Serializable pair of public strings, MyName and MySource, saved by Unity's serializer.
 */
using UnityEngine;

[System.Serializable]
public class ListOfLevels
{
    //===============MyName
    [SerializeField]
    public string MyName;

    //===============MySource
    [SerializeField]
    public string MySource;
}
