/*
 * Keeps two sets of first-in-first-out string queues: one keyed by product id holding user data,
 * one keyed by an integer product index holding product ids. Callers enqueue with the Add methods
 * and take the oldest entry with the Get methods, which return an empty string when nothing is
 * queued. Only the local save carries the queues; the network overrides just run the base step.
 * Store flattens each map into one attribute of a TransactionsQueues element, and Load splits
 * those attributes back. Reset empties both maps.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Network.Data.Battle;
using UnityEngine;

public class HCPlayerProfileTransactionsQueues : HCPlayerProfileBase
{
    /// <summary>
    /// Per product id, user data waiting in arrival order. A drained queue stays in the map and is
    /// still saved as an empty entry.
    /// </summary>
    private Dictionary<string, Queue<string>> userDataQueueByProductId;
    /// <summary>
    /// Per product index, product ids waiting in arrival order.
    /// </summary>
    private Dictionary<Int32, Queue<string>> productIdQueueByProductIndex; 

    public HCPlayerProfileTransactionsQueues (HCPlayerProfile pp) : base()
    {
        userDataQueueByProductId = new Dictionary<string, Queue<string>>();
        productIdQueueByProductIndex = new Dictionary<Int32, Queue<string>>();
    }

    #region Save/Load

    private static readonly string xmlRootName = "TransactionsQueues";
    
    // Attributes
    private static readonly string xmlUserInfosAttributeName = "Infos"; // infos are stored as key@data1;data2;data3|...|key@data1;data2;dataN
    /// <summary>
    /// Holds the index map in the same layout, with the integer index written as the key.
    /// </summary>
    private static readonly string xmlProductIdsAttributeName = "Ids"; // infos are stored as key@data1;data2;data3|...|key@data1;data2;dataN

    // Format separators
    private static readonly char pairsSeparator = '|';
    /// <summary>
    /// Keys and data items must not contain any of these three characters to survive a store and
    /// load unchanged.
    /// </summary>
    private static readonly char keyValueSeparator = '@';
    private static readonly char dataSeparator = ';';

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadNet(doc, root, baseVersion, saveVersion);
    }
    
    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        base.StoreNet(doc, root, version);
    }
    
    public override void LoadLocal(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadLocal(doc, root, baseVersion, saveVersion);

        Load (doc, root);
    }
    
    public override void StoreLocal(XmlDocument doc, XmlElement root, int version)
    {
        base.StoreLocal(doc, root, version);
        
        Store (doc, root);
    }
    
    public override void Reset()
    {
        base.Reset();
        
        Clear();
    }

    private void Load(XmlDocument doc, XmlElement root)
    {
        DebugExtension.Log("HCPlayerProfileTransactionsQueues.Reset: reset this component is not a good idea.");

        // Nothing is cleared first, so if the TransactionsQueues element is absent, the queues
        // already in memory are kept.
        try
        {
            XmlNodeList xmlNodeList;
            xmlNodeList = root.GetElementsByTagName(xmlRootName);
            if (xmlNodeList.Count > 0)
            {
                // Parse user data infos
                Dictionary<string, Queue<string>> tempDictionaryI = new Dictionary<string, Queue<string>>();
                XmlElement xmlRoot = xmlNodeList[0] as XmlElement;
                string allInfosString = xmlRoot.GetAttribute(xmlUserInfosAttributeName);
                // Example: "gems@a;b|coins@" splits into "gems@a;b" and "coins@". The first gives
                // a queue of a then b, and the second an empty queue.
                string[] infos = allInfosString.Split(pairsSeparator);
                foreach (var infoString in infos)
                {
                    // Empty pieces are skipped, such as the single one produced when the attribute
                    // is absent and GetAttribute returns "".
                    if (infoString.Length > 0)
                    {
                        string[] keyValue = infoString.Split(keyValueSeparator);
                        Queue<string> userDataQueue;
                        // A piece without '@', or with nothing after it, still creates an empty
                        // queue for its key.
                        if (keyValue.Length > 1 && keyValue[1].Length > 0)
                        {
                            string[] data = keyValue[1].Split(dataSeparator);
                            userDataQueue = new Queue<string>(data);
                        }
                        else
                        {
                            userDataQueue = new Queue<string>();
                        }
                        // A repeated key makes Add throw, which abandons the whole load.
                        tempDictionaryI.Add(keyValue[0], userDataQueue);
                    }
                }

                // Parse product id infos
                Dictionary<int, Queue<string>> tempDictionaryII = new Dictionary<int, Queue<string>>();
                string allProductIdInfosString = xmlRoot.GetAttribute(xmlProductIdsAttributeName);
                infos = allProductIdInfosString.Split(pairsSeparator);
                foreach (var infoString in infos)
                {
                    if (infoString.Length > 0)
                    {
                        string[] keyValue = infoString.Split(keyValueSeparator);
                        Queue<string> userDataQueue;
                        if (keyValue.Length > 1 && keyValue[1].Length > 0)
                        {
                            string[] data = keyValue[1].Split(dataSeparator);
                            userDataQueue = new Queue<string>(data);
                        }
                        else
                        {
                            userDataQueue = new Queue<string>();
                        }
                        // A non-numeric index such as "x@abc" makes int.Parse throw, which also
                        // abandons the load.
                        tempDictionaryII.Add(int.Parse(keyValue[0]), userDataQueue);
                    }
                }
                
                // Store data
                userDataQueueByProductId = tempDictionaryI;
                // Both maps are swapped in only after both attributes parse, so any failure above
                // leaves the in-memory queues as they were.
                productIdQueueByProductIndex = tempDictionaryII;
            }
        }
        catch (Exception)
        {
            // Nothing to load
            DebugExtension.LogError("Something went wrong while loading transaction queues");
        }

    }

    private void Store(XmlDocument doc, XmlElement root)
    {
        XmlElement xmlRoot = doc.CreateElement(xmlRootName);

        // Example: user data {"gems": a, b} and {"coins": empty} becomes "gems@a;b|coins@".
        string allInfosString = string.Empty;
        foreach (var pair in userDataQueueByProductId)
        {
            if (allInfosString.Length > 0) allInfosString += pairsSeparator;

            string key = pair.Key;
            allInfosString += key + keyValueSeparator;
            Queue<string> userDataQueue = userDataQueueByProductId[key];
            
            string data = string.Empty;
            // ToArray lists items from oldest to newest, and Load rebuilds each Queue from that
            // order, so the same item is dequeued first after a reload.
            string[] datas = userDataQueue.ToArray();
            for (int i = 0; i < datas.Length; i++)
            {
                if (data.Length > 0) data += dataSeparator;
                data += datas[i];
            }
            
            allInfosString += data;
        }
        xmlRoot.SetAttribute(xmlUserInfosAttributeName, allInfosString);

        string allProductIdInfosString = string.Empty;
        foreach (var pair in productIdQueueByProductIndex)
        {
            if (allProductIdInfosString.Length > 0) allProductIdInfosString += pairsSeparator;

            Int32 key = pair.Key;
            allProductIdInfosString += key.ToString() + keyValueSeparator;
            Queue<string> userDataQueue = productIdQueueByProductIndex[key];
            
            string data = string.Empty;
            string[] datas = userDataQueue.ToArray();
            for (int i = 0; i < datas.Length; i++)
            {
                if (data.Length > 0) data += dataSeparator;
                data += datas[i];
            }
            
            allProductIdInfosString += data;
        }
        xmlRoot.SetAttribute(xmlProductIdsAttributeName, allProductIdInfosString);

        root.AppendChild(xmlRoot);
    }

    private void Clear()
    {
        userDataQueueByProductId.Clear();
        productIdQueueByProductIndex.Clear();
    }

    #endregion

    #region User data queue

    public void AddUserDataToQueue(string productId, string userData)
    {
        Queue<string> userDataQueue;
        // The queue for a product id is created on first use.
        if (!userDataQueueByProductId.TryGetValue(productId, out userDataQueue))
        {
            userDataQueue = new Queue<string>();
            userDataQueueByProductId.Add(productId, userDataQueue);
        }

        userDataQueue.Enqueue(userData);
    }

    public string GetUserDataFromQueue(string productId)
    {
        string result;

        try
        {
            // A missing product id throws KeyNotFoundException and an empty queue throws
            // InvalidOperationException; the catch below handles both.
            Queue<string> userDataQueue = userDataQueueByProductId[productId];
            result = userDataQueue.Dequeue();
        }
        catch (Exception)
        {
            DebugExtension.LogError ("HCPlayerProfileTransactionsQueues.GetUserDataFromQueue: Trying to get user data from empty or absent queue.");
            // Callers cannot tell this from a queued empty string, since both come back as
            // string.Empty.
            result = string.Empty;
        }

        return result;
    }

    #endregion

    #region Product ID queue

    public void AddProductIdToQueue(Int32 productIndex, string productId)
    {
        Queue<string> productIdQueue;
        // The queue for an index is created on first use, just as for user data.
        if (!productIdQueueByProductIndex.TryGetValue(productIndex, out productIdQueue))
        {
            productIdQueue = new Queue<string>();
            productIdQueueByProductIndex.Add(productIndex, productIdQueue);
        }
        
        productIdQueue.Enqueue(productId);
    }
    
    public string GetProductIdFromQueue(Int32 productIndex)
    {
        string result;
        
        try
        {
            Queue<string> userDataQueue = productIdQueueByProductIndex[productIndex];
            // Removes and returns the oldest product id queued for this index; a missing index or
            // empty queue falls to the catch.
            result = userDataQueue.Dequeue();
        }
        catch (Exception)
        {
            DebugExtension.LogError ("HCPlayerProfileTransactionsQueues.GetProductIdFromQueue: Trying to get product id from empty or absent queue.");
            result = string.Empty;
        }
        
        return result;
    }

    #endregion
}
