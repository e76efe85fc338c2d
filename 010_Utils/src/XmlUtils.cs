/*
 * Helpers for XML: a case-insensitive lookup of a child node by name, and turning objects into XML
 * strings and back through XmlSerializer.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public static class XmlUtils 
{
    //===============================================================
    public static XmlNode GetChildByName(IEnumerable children, string name)
    {
        // Both names are lower-cased so the match ignores case; the first match wins, and null is
        // returned when nothing matches.
        string tempName = name.ToLower();
        XmlNode param = null;

        foreach (XmlNode child in children)
        {
            if (child.Name.ToLower() == tempName)
            {
                param = child;
                break;
            }
        }

        return param;
    }


    //===============================================================
    public static string Serialize<T>(T data)
    {
        // A new XmlSerializer is built for T on every call, and its constructor throws if T is a
        // type it cannot handle.
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        var result = string.Empty;

        using (TextWriter writer = new StringWriter())
        { 
            serializer.Serialize(writer, data);
            result = writer.ToString();   
        }

        return result;
    }
    
    //===============================================================
    public static T Deserialize<T>(string xmlString)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        var result = default(T);

        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver set, external resources such as DTDs or entities referenced by the
        // input are not fetched while reading.
        settings.XmlResolver = null;

        using (TextReader reader = new StringReader(xmlString))
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            result = (T)serializer.Deserialize(xmlReader);
        }

        return result;
    }
}
