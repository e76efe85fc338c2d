/*
 * Serializable quality settings for one runtime platform. They say whether devices are checked by
 * name and by hardware, give the ids for the low, medium and high requirements, list device names
 * to ignore, and hold Requirement entries, each with an id, a profile id and hardware figures.
 */
using System;
using UnityEngine;

namespace Utils.Quality
{
    [Serializable]
    public class PlatformData
    {   
        public RuntimePlatform platform = RuntimePlatform.Android;
        public bool checkByName;
        public bool checkByHardware = true;
        public string lowRequrementId = "New Requirement";
        public string medRequirementId = "New Requirement";
        public string highRequirementId = "New Requirement";
        public Requirement[] requirements;
        public string[] ignoredDevices;

        /// <summary>
        /// Field names as strings, for code that finds fields by name. Each must equal its field
        /// exactly, including the spelling of lowRequrementId, and the last four constants name
        /// fields of Requirement.
        /// </summary>
        public static class PropertyNames
        {            
            public const string Platform = "platform";
            public const string CheckByName = "checkByName";
            public const string CheckByHardware = "checkByHardware";
            public const string LowRequirementId = "lowRequrementId";
            public const string MedRequirementId = "medRequirementId";
            public const string HighRequirementId = "highRequirementId";
            public const string IgnoredDevice = "ignoredDevices";
            public const string RequirementId = "id";
            public const string CPUFrequency = "cpuFrequency";
            public const string SystemMemory = "systemMemory";
            public const string gpuMemory = "gpuMemory";
        }
    }

    [Serializable]
    public class Requirement
    {
        public string id = "New Requirement";        
        public string profileId = "New Profile";
        public int cpuFrequency = 1000;
        public int systemMemory = 600;
        public int gpuMemory = 128;
    }
}
