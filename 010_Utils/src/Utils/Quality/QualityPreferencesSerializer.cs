/*
 * Static helpers that write any object to a JSON or XML file and read it back. JSON is read from
 * an archive located with Application.dataPath rather than from a plain file, while XML is read
 * straight from disk.
 */
using System.Text;
using System.IO;

using UnityEngine;

using Utils;

namespace Utils.Quality
{
	public static class QualityPreferencesSerializer
	{
		public static void SerializeToJSONFile<T> (T data ,string savePath)
		{
			File.WriteAllText (savePath ,JsonUtility.ToJson(data ,true));
			// After each write the file's attributes are set to Normal, which clears flags such as
			// read-only.
			File.SetAttributes(savePath ,FileAttributes.Normal);
		}

		public static T DeserializeFromJSONFile<T> (string path)
		{
			string json = string.Empty;
			// Takes the bytes that ZipLib.ReadFileFromArchive returns for the path, using
			// Application.dataPath as its first argument, and decodes them as UTF-8 before
			// parsing.
			json = Encoding.UTF8.GetString(ZipLib.ReadFileFromArchive(Application.dataPath ,path));

			return JsonUtility.FromJson<T>(json);
		}
		
		public static void SerializeToXmlFile<T> (T obj ,string savePath)
		{
			string data = XmlUtils.Serialize<T>(obj); 
			
			File.WriteAllText (savePath ,data);
			File.SetAttributes(savePath ,FileAttributes.Normal);
		}

		public static T DeserializeFromXmlFile<T> (string path)
		{
			string xmlStr = File.ReadAllText(path);
			return XmlUtils.Deserialize<T>(xmlStr);
		}
	}
}
