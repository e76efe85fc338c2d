/*
 * Mirrors achievement progress in a store keyed by container ID, where each container holds a list
 * of descriptor records and each record holds a list of task records. LoadNet fills the store
 * through nested parser callbacks that go from container to descriptor to task, then clears reward
 * flags on older saves. StoreNet first copies live state from AchievementManager into records that
 * already exist, then writes the whole store back as nested XML. StoreAchievements rebuilds the
 * store from the manager. The Actualize methods push stored values into live achievement objects
 * and record tasks that have no entry yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class HCPlayerProfileAchievements : HCPlayerProfileBase
{
    /// <summary>
    /// Maps a container ID to its descriptor records in list order; descriptors and tasks are found
    /// by a linear ID scan, so the first record with a matching ID wins.
    /// </summary>
    Dictionary<string, List<AchStorageDescriptor>> achContainers;

    public HCPlayerProfileAchievements(HCPlayerProfile pp)
        : base()
    {
        achContainers = new Dictionary<string, List<AchStorageDescriptor>>();
    }

    /// <summary>
    /// No Reset runs here, so containers already in the store but absent from the document are
    /// kept; containers present in the document have their lists cleared and refilled by
    /// MainBaseReader.
    /// </summary>
    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        if (parser != null)
        {
            parser.EnumirateNodes("AchievementContainer", MainBaseReader);
        }

        fixAchievements(saveVersion);
    }

    private void fixAchievements(int saveVersion)
    {
        // For saves older than version 258, every stored descriptor gets rewardTaken cleared;
        // completion and task progress stay as loaded.
        if (saveVersion < 258)
        {
            foreach (string id in achContainers.Keys)
            {
                foreach (AchStorageDescriptor descr in achContainers[id])
                {
                    descr.rewardTaken = false;
                }
            }
        }
    }

    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        AchievementManager achManager = AchievementManager.Instance;

        if (achManager != null)
        {
            foreach (AchievementContainer container in achManager.achievements)
            {
                // Only containers already in the store are refreshed; a manager container with no
                // stored entry is not added here and so is not written.
                if (achContainers.ContainsKey(container.UnicID))
                {
                    foreach (AchievementDescriptor descriptor in container.achievementsDescriptors)
                    {
                        int idx = getIndexOfDescriptor(container.UnicID, descriptor.UnicID);
                        // Descriptors and tasks without a stored record give -1 and are skipped
                        // rather than created.
                        if (idx >= 0)
                        {
                            achContainers[container.UnicID][idx].completed = descriptor.IsComplete;
                            achContainers[container.UnicID][idx].rewardTaken = descriptor.RewardTaken;
                            foreach (BaseAchievement task in descriptor.subAchievements)
                            {
                                int tIDx = achContainers[container.UnicID][idx].GetTaskID(task.UnicID);
                                if (tIDx >= 0)
                                {
                                    // AchTaskData is a class, so dt refers to the stored record
                                    // and the assignments below update the store directly.
                                    AchTaskData dt = achContainers[container.UnicID][idx].tasks[tIDx];
									dt.completed = task.IsComplete;
									// IsSubclassOf is false for an object whose exact type is
									// BaseCollectAchievement, so only derived collect tasks copy
									// their amounts.
									if(task.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
									{
										dt.collectedInt = (task as BaseCollectAchievement).CurrentAmount;
										dt.collectedFloat = (task as BaseCollectAchievement).FCurrentAmount;
                                    }
                                }
                                
                            }
                        }
                    }


                }
            }
        }

        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        if (parser != null)
        {

            // Each container becomes an AchievementContainer node with Descriptor children and
            // Task grandchildren; booleans are written through ToString as True or False.
            foreach (string id in achContainers.Keys)
            {
                object node = parser.CreateNode("AchievementContainer");
                if (node != null)
                {
                    parser.SetValue(node, "ID", id);
                }

                foreach (AchStorageDescriptor descr in achContainers[id])
                {
                    object node2 = parser.CreateNode("Descriptor", node);
                    if (node2 != null)
                    {
                        parser.SetValue(node2, "ID", descr.ID);
                        parser.SetValue(node2, "Completed", descr.completed.ToString());
                        parser.SetValue(node2, "RewardTaken", descr.rewardTaken.ToString());
                    }
                    foreach (AchTaskData tasks in descr.tasks)
                    {
                        object node3 = parser.CreateNode("Task", node2);
                        if (node3 != null)
                        {
                            parser.SetValue(node3, "ID", tasks.ID);
                            parser.SetValue(node3, "Completed", tasks.completed.ToString());
							parser.SetValue(node3, "CollectedInt", tasks.collectedInt.ToString());
							parser.SetValue(node3, "CollectedFloat", tasks.collectedFloat.ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Nodes without an ID are ignored. Clearing the list means that if a container ID appears
    /// twice, only the last node's descriptors remain. The ID goes on as user_data so the
    /// descriptors land in the right list.
    /// </summary>
    private void MainBaseReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string id = string.Empty;
        if (sender.GetValue(xml_node, "ID", ref id))
        {

            if (!achContainers.ContainsKey(id))
            {
                achContainers.Add(id, new List<AchStorageDescriptor>());
            }
            achContainers[id].Clear();
            sender.EnumirateNodes("Descriptor", AchDescriptorsReader, xml_node, id);
        }
    }

    /// <summary>
    /// Missing ID, Completed or RewardTaken values leave the record's defaults. The container list
    /// already exists because MainBaseReader creates it before enumerating. The record is added
    /// before its tasks are read, and its own tasks list is passed as user_data, so the tasks fill
    /// the stored object in place.
    /// </summary>
    private void AchDescriptorsReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string id = string.Empty;
        string containerID = user_data as string;
        AchStorageDescriptor descriptor = new AchStorageDescriptor();
        if (sender.GetValue(xml_node, "ID", ref id))
        {
            descriptor.ID = id;
        }
        bool status = false;

        if (sender.GetValue(xml_node, "Completed", ref status))
        {
            descriptor.completed = status;
        }

        status = false;
        if (sender.GetValue(xml_node, "RewardTaken", ref status))
        {
            descriptor.rewardTaken = status;
        }

        achContainers[containerID].Add(descriptor);
        sender.EnumirateNodes("Task", AchDescriptorsTasksReader, xml_node, descriptor.tasks);
    }

    /// <summary>
    /// user_data is the owning descriptor's tasks list; each Task node adds one record, and absent
    /// fields keep their defaults.
    /// </summary>
    private void AchDescriptorsTasksReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string id = string.Empty;
        List<AchTaskData> descriptorID = user_data as List<AchTaskData>;
        AchTaskData dt = new AchTaskData();
        if (sender.GetValue(xml_node, "ID", ref id))
        {
            dt.ID = id;
        }
        bool status = false;
        if (sender.GetValue(xml_node, "Completed", ref status))
        {
            dt.completed = status;
        }
        int intValue = 0;
        if (sender.GetValue(xml_node, "CollectedInt", ref intValue))
        {
            dt.collectedInt = intValue;
        }
        float floatValue = 0f;
        if (sender.GetValue(xml_node, "CollectedFloat", ref floatValue))
        {
            dt.collectedFloat = floatValue;
        }

        descriptorID.Add(dt);
    }



    /// <summary>
    /// Rebuilds the store from scratch after Reset. It needs AchievementManager.Instance to be
    /// present. Container IDs must be unique, because Add throws on a repeated key.
    /// </summary>
    public void StoreAchievements()
    {
        AchievementManager achManager = AchievementManager.Instance;
        Reset();

        foreach (AchievementContainer container in achManager.achievements)
        {
            achContainers.Add(container.UnicID, new List<AchStorageDescriptor>());
            foreach (AchievementDescriptor descriptor in container.achievementsDescriptors)
            {
                AchStorageDescriptor descr = new AchStorageDescriptor();
                descr.completed = descriptor.IsComplete;
                descr.rewardTaken = descriptor.RewardTaken;
                descr.ID = descriptor.UnicID;
                foreach (BaseAchievement task in descriptor.subAchievements)
                {
                    AchTaskData taskData = new AchTaskData();
                    if(task.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
                    {
                        taskData.collectedInt = (task as BaseCollectAchievement).CurrentAmount;
                        taskData.collectedFloat = (task as BaseCollectAchievement).FCurrentAmount;
                    }
                    
                    taskData.completed = task.IsComplete;
                    taskData.ID = task.UnicID;
                    descr.tasks.Add(taskData);
                }
                achContainers[container.UnicID].Add(descr);
            }
        }
    }

    public override void Reset()
    {
        achContainers.Clear();
    }

    /// <summary>
    /// With a stored record, the live task takes the stored amounts and completion; a stored
    /// collectedInt of 3, for example, sets CurrentAmount to 3. Without a record, the task is
    /// recorded from its current state through AddAchievementData.
    /// </summary>
    public void ActualizeAchievementData(string cID, string dID, BaseAchievement Task)
    {
        AchTaskData data = getTaskData(cID, dID, Task.UnicID);
        if (data != null)
        {
			if(Task.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
			{
				(Task as BaseCollectAchievement).SetCurrentAmount(data.collectedInt);
                (Task as BaseCollectAchievement).SetFCurrentAmount(data.collectedFloat);
            }
            
            Task.SetComplete(data.completed);
        }
        else
        {
            AddAchievementData(cID, dID, Task);
        }

    }

    /// <summary>
    /// Copies the stored completion and reward flags into the live descriptor; an unknown
    /// descriptor is left unchanged and no record is created.
    /// </summary>
    public void ActualizeAchievementDescriptor(string cID, AchievementDescriptor AchDescr)
    {
        AchStorageDescriptor dt = getAchievementDescriptor(cID, AchDescr.UnicID);
        if (dt != null)
        {
            AchDescr.SetCompleted(dt.completed);
            AchDescr.SetRewardTaken(dt.rewardTaken);
        }
    }

    /// <summary>
    /// Returns the stored object itself, or null when the container, descriptor or task is unknown.
    /// </summary>
    private AchTaskData getTaskData(string cID, string dID, string tID)
    {
        if (achContainers.ContainsKey(cID))
        {
            int dIDX = getIndexOfDescriptor(cID, dID);
            if (dIDX >= 0)
            {
                int tID2 = achContainers[cID][dIDX].GetTaskID(tID);

                if (tID2 >= 0)
                {
                    return achContainers[cID][dIDX].tasks[tID2];
                }
            }
        }
        return null;
    }

    private AchStorageDescriptor getAchievementDescriptor(string cID, string dID)
    {
        if (achContainers.ContainsKey(cID))
        {
            int dIDX = getIndexOfDescriptor(cID, dID);
            if (dIDX >= 0)
            {
                return achContainers[cID][dIDX];
            }
        }
        return null;
    }

    /// <summary>
    /// The container must exist, because the dictionary indexer throws KeyNotFoundException on an
    /// unknown key; callers check ContainsKey first. For descriptors with IDs a, b and c, looking
    /// up b returns 1 and an absent ID returns -1.
    /// </summary>
    private int getIndexOfDescriptor(string cID, string dID)
    {
        int IDX = 0;
        foreach (AchStorageDescriptor descr in achContainers[cID])
        {
            if (descr.ID == dID) return IDX;
            IDX++;
        }
        return -1;
    }

    /// <summary>
    /// Creates the container and descriptor when they are missing, then appends the task without
    /// checking for an existing task with the same ID; ActualizeAchievementData calls it only after
    /// its lookup found none.
    /// </summary>
    private void AddAchievementData(string cID, string dID, BaseAchievement task)
    {
        if (!achContainers.ContainsKey(cID))
        {
            achContainers.Add(cID, new List<AchStorageDescriptor>());
        }
        int dIDX = getIndexOfDescriptor(cID, dID);
        if (dIDX < 0)
        {
            AchStorageDescriptor descr = new AchStorageDescriptor();
            descr.ID = dID;
            descr.completed = false;
            achContainers[cID].Add(descr);
            dIDX = achContainers[cID].IndexOf(descr);
        }
        AchTaskData taskData = new AchTaskData();
		if(task.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
		{
			taskData.collectedInt = (task as BaseCollectAchievement).CurrentAmount;
            taskData.collectedFloat = (task as BaseCollectAchievement).FCurrentAmount;
        }
        // Amounts come from the live task, but completion is stored as false whatever the task's
        // current state.
        taskData.completed = false;
        taskData.ID = task.UnicID;
        achContainers[cID][dIDX].tasks.Add(taskData);
    }

}
