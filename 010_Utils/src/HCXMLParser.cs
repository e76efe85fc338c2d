/*
 * Wraps an XmlDocument and a root node, and offers attribute reads and writes, child creation and
 * callbacks for child nodes. CreateDocument reads a file from the application archive, parses it
 * and anchors the parser at the first "root" element. OpenXMLParser wraps a document and node the
 * caller already has. The node-taking methods accept plain objects and act only when the object is
 * an XmlNode or XmlElement. When CreateNode or EnumirateNodes gets no node, they fall back to the
 * stored root.
 */
using System.Xml;

public class HCXMLParser 
{
	public delegate void HCXMLCallBack(HCXMLParser sender, object xml_node, object user_data);
	
	/// <summary>
	/// Used by CreateNode to create elements, so new nodes belong to this document.
	/// </summary>
	XmlDocument		Document;
	XmlNode			RootNode;
	
	//Constructor
	HCXMLParser(XmlDocument _document, XmlNode _root)
	{
		Document = _document;
		RootNode = _root;
	}
			
	// Document
	public static HCXMLParser CreateDocument(string sourceFileName) 
	{
		HCXMLParser retParse = null;
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, the document does not fetch external resources such as DTDs while
		// loading.
		xmlDoc.XmlResolver = null;
		
		// The archive path is "assets" joined directly to sourceFileName, so the name must bring
		// its own leading separator if one is needed.
		byte[] rawBody = ZipLib.ReadFileFromArchive( UnityEngine.Application.dataPath, "assets" + sourceFileName );
		
		if(rawBody == null)
		{
			DebugExtension.LogError("Error !!! File "+ sourceFileName + " Cannot Be read !!!");
			return null;
		}
		// The file bytes are decoded as UTF-8. LoadXml throws XmlException on malformed text.
		string configStr = System.Text.Encoding.UTF8.GetString(rawBody);
		
		xmlDoc.LoadXml(configStr);
		
		// GetElementsByTagName searches the whole document, and the first match in document order
		// becomes the root. Without one, the method returns null.
		System.Xml.XmlNodeList rootElements = xmlDoc.GetElementsByTagName("root");
		if(rootElements.Count > 0) 
		{
			retParse = new HCXMLParser(xmlDoc, rootElements[0]);	
		}
		
		return retParse;
	}
	
	public static HCXMLParser OpenXMLParser(XmlDocument _document, XmlNode _root)
	{
		HCXMLParser parse = new HCXMLParser(_document, _root);
		return parse;
	}
	
	#region Get Methods
	
	//---- string
	public bool GetValue(object _node, string AttribName, ref string value)
	{
		bool ret = false;
		if(_node != null)
		{
			XmlNode xmlNode = _node as XmlNode;
			if(xmlNode != null) 
			{
				// Every attribute is checked and none breaks the loop, so if several share the
				// local name, the last one wins.
				foreach(XmlAttribute attrib in xmlNode.Attributes) 
				{
					if(attrib.LocalName == AttribName) 
					{
						value = attrib.Value;
						ret = true;
					}
				}
			}
		}
		return ret;
	}
	
	//----- int
	public bool GetValue(object _node, string AttribName, ref int value)
	{
		bool ret = false;
		if(_node != null)
		{
			XmlNode xmlNode = _node as XmlNode;
			if(xmlNode != null) 
			{
				foreach(XmlAttribute attrib in xmlNode.Attributes) 
				{
					if(attrib.LocalName == AttribName) 
					{
						// The ref value is passed on as TryParse's out argument. When the
						// attribute exists but does not parse, value is set to 0 and false is
						// returned.
						ret = int.TryParse(attrib.Value, out value);
					}
				}
			}
		}
		return ret;
	}
	
	//----- float
	public bool GetValue(object _node, string AttribName, ref float value)
	{
		bool ret = false;
		if(_node != null)
		{
			XmlNode xmlNode = _node as XmlNode;
			if(xmlNode != null) 
			{
				foreach(XmlAttribute attrib in xmlNode.Attributes) 
				{
					if(attrib.LocalName == AttribName) 
					{
						// Parsing uses the invariant culture whatever the device locale, so
						// "1,000.5" reads as 1000.5.
						ret = float.TryParse(attrib.Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value);
					}
				}
			}
		}
		return ret;
	}
	
	//----- bool
	public bool GetValue(object _node, string AttribName, ref bool value)
	{
		bool ret = false;
		if(_node != null)
		{
			XmlNode xmlNode = _node as XmlNode;
			if(xmlNode != null) 
			{
				foreach(XmlAttribute attrib in xmlNode.Attributes) 
				{
					if(attrib.LocalName == AttribName) 
					{
						// bool.TryParse accepts only "true" or "false", in any letter case. Any
						// other text sets value to false and returns false.
						ret = bool.TryParse(attrib.Value, out value);
					}
				}
			}
		}
		return ret;
	}
	
	#endregion
	
	#region Set Methods
	
	public void SetValue(object _node, string AttribName, string value)
	{
		if(_node != null)
		{
			// Only elements can hold attributes, so any other node type is silently ignored.
			XmlElement xmlNode = _node as XmlElement;
			if(xmlNode != null) 
			{
				xmlNode.SetAttribute(AttribName, value);
			}
		}
	}
	
	#endregion
	
	#region Node create, parse
	
	public object CreateNode(string NodeName, object _node = null)
	{
		object retNode = null;
		XmlNode node = null;
		// A non-null object that is not an XmlNode makes node null, and the method then returns
		// null rather than using the root.
		if(_node != null)
		{
			node = _node as XmlNode;
		}
		else 
		{
			node = RootNode;
		}
	
		if(node != null)
		{
			XmlElement subNode = Document.CreateElement(NodeName);
			node.AppendChild(subNode);
			
			retNode = subNode;
		}
		
		return retNode;
	}
	
	public void EnumirateNodes(string name, HCXMLCallBack cb, object _node = null, object user_data = null)
	{
		XmlNode node = _node as XmlNode;
		if(node == null) 
		{
			node = RootNode;
		}
		if(node !=null)
		{
			// Only direct children are visited, compared by local name. Count is read again on
			// each pass, so children the callback appends are visited too.
			for(int i= 0; i < node.ChildNodes.Count; i++)
			{
				XmlNode childNode = node.ChildNodes[i];
				if(childNode.LocalName == name) 
				{
					cb(this, childNode, user_data);
				}
			}
		}
	}
	#endregion
}
