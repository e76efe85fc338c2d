/*
 * Keeps a list of scenario descriptions on a Unity component and stores their scenario objects as
 * one Base64 string of BinaryFormatter output. Before Unity serializes the component, each desc's
 * scenario is written in list order into a single stream. After deserializing, the scenarios are
 * read back in the same order and assigned to the descs by index, so the list's count and order
 * must match the stored data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class EndLevelScenario : MonoBehaviour, ISerializationCallbackReceiver
{
    [Serializable]
    public struct ELSDesc
    {
        public string condition;
        public string scenarioStringType;
        public ELBaseScenario baseScenario;
    }
    
    [SerializeField]
    private string serializedInternalData;
    [SerializeField]
    public List<ELSDesc> descs = new List<ELSDesc>();
    
    // Use this for initialization
    void Start () {
    
    }
    
    public void OnAfterDeserialize()
    {
        // Reads one object per desc from the shared stream; anything that is not an ELBaseScenario
        // becomes null through the as cast.
        MemoryStream mstream = new MemoryStream(System.Convert.FromBase64String(serializedInternalData));
        BinaryFormatter formatter = new BinaryFormatter();
        
        for(int i = 0; i < descs.Count; ++i)
        {
            // ELSDesc is a struct, so the copy is changed and then written back into the list.
            ELSDesc desc = descs[i];
            desc.baseScenario = formatter.Deserialize(mstream) as ELBaseScenario;
            descs[i] = desc;
        }   
    }

    public void OnBeforeSerialize()
    {
        MemoryStream mstream = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();
        for(int i = 0; i < descs.Count; ++i)
        {
            formatter.Serialize(mstream, descs[i].baseScenario);
        }

        serializedInternalData = System.Convert.ToBase64String(mstream.GetBuffer());
    }
}
