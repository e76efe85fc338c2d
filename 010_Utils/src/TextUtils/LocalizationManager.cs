/*
 * Loads every translated string from an XML text asset into per-language tables when Start runs,
 * then serves lookups for whichever language is current. Start parses the sheets into localsDict
 * and fixes the language ids in languagesIDs. It then picks a start language: the saved profile
 * choice, the mapped system language or the configured default, and failing those the first loaded
 * language. SetLanguage, SetNextLanguage and SetPrevLanguage change currentLangNum and
 * currentLocalizationSet together under a shared lock, may save the choice, and then raise
 * langugeChanged outside the lock. GetString resolves ids against the current table and never
 * returns null, giving placeholder entries for empty or unknown ids.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


namespace TextUtils
{
    /// <summary>
    /// Most public members read languagesIDs or localsDict, which stay null until Start has run, so
    /// callers must wait for Start; GetLanguagesCount returns 0 until then.
    /// </summary>
    public class LocalizationManager : Singleton<LocalizationManager, SingletoPolicyCreate>
    {
    /*==================================================================
    *                                                                  *
    *   STRING INFO CLASS                                              *
    *                                                                  *
    *==================================================================*/
        public class StringInfo
        {
            protected string _worksheetName;
            protected string _strValue;
            protected string _description;
            /// <summary>
            /// Every StringInfo created in this class, whether loaded or a placeholder, gets 1.0
            /// here.
            /// </summary>
            protected float  _scaleMultiplier;


            /// <summary>
            /// Record of one translation: the sheet it came from, its description, its text and a
            /// scale factor, exposed through get-only properties.
            /// </summary>
            public StringInfo(string worksheetName, string desciption, string val, float multFactor)
            {
                _worksheetName = worksheetName;
                _description = desciption;
                _strValue = val;
                _scaleMultiplier = multFactor;
            }

            public string worksheetName
            {
                get
                {
                    return _worksheetName;
                }
            }

            public string stringValue
            {
                get
                {
                    return _strValue;
                }
            }

            public string description
            {
                get
                {
                    return _description;
                }
            }

            public float scaleMultiplier
            {
                get
                {
                    return _scaleMultiplier;
                }
            }
        }

    /*==================================================================
    *                                                                  *
    *       EVENT DECLARATIONS                                         *
    *                                                                  *
    *==================================================================*/
        public delegate void LanguageChangedHandler(string langId);

    /*==================================================================
    *                                                                  *
    *                CONFIGURATION SECTION                             *
    *                                                                  *
    *==================================================================*/
        [SerializeField]
        protected bool trySystemLanguageAsDefault = false;
        /// <summary>
        /// Fallback id when no saved or mapped language applies; if the file has no such language,
        /// Start still selects the first loaded one.
        /// </summary>
        [SerializeField]
        protected string defaultLanguage = "en";
        /// <summary>
        /// When set, the start language is read from the player profile's game options and every
        /// later change is written back, provided a profile instance exists.
        /// </summary>
        [SerializeField]
        protected bool saveLanguage = false;
        /// <summary>
        /// Only logs; the later translation still replaces the earlier one.
        /// </summary>
        [SerializeField]
        private bool debugErrorOnDuplicates = true;
        /// <summary>
        /// Decodes percent-escapes in each translation as UTF-8 before it is stored.
        /// </summary>
        [SerializeField]
        private bool urlDecodeStrings = true;
        /// <summary>
        /// Case conversion applied to ids in GetString only. Ids read from the file are stored as
        /// written, so they must already be in the chosen case to be found.
        /// </summary>
        public enum IDSProcessing
        {
            NoProcessing,
            Uppercase,
            Lowercase    
        } 
        [SerializeField]
        private IDSProcessing idsProcessingMode;

        /// <summary>
        /// Read only in Awake, so changing it afterwards has no effect.
        /// </summary>
        [SerializeField]
        private bool setDoNotDestroyOnLoad;
        [SerializeField]
        private bool debugLogLoadedStrings;

    /*==================================================================
    *                                                                  *
    *                    PRIVATE SECTION                               *
    *                                                                  *
    *==================================================================*/
        Dictionary<SystemLanguage, string> langDict = new Dictionary<SystemLanguage, string>();

        /// <summary>
        /// Language id to (string id to StringInfo). Null until Start creates it.
        /// </summary>
        private  Dictionary<string, Dictionary<string, StringInfo>> localsDict;
        /// <summary>
        /// The inner table of localsDict for the current language; GetString reads from it.
        /// </summary>
        private  Dictionary<string, StringInfo> currentLocalizationSet;

        /// <summary>
        /// Index into languagesIDs; -1 until Start first selects a language.
        /// </summary>
        int currentLangNum = -1;
        /// <summary>
        /// Static, so every instance shares this lock. It keeps currentLangNum and
        /// currentLocalizationSet changing as a pair.
        /// </summary>
        static object _lockCurLang = new object();
        /// <summary>
        /// Snapshot of the localsDict keys in the dictionary's enumeration order, fixed in Start;
        /// next and previous cycling follows this order.
        /// </summary>
        private string[] languagesIDs;

        /// <summary>
        /// Parses one sheet element. It registers each language named in the comma-separated
        /// languages attribute, then stores every translation of every string under its language.
        /// An element with an unexpected name throws XmlException, and non-element nodes are
        /// skipped. A missing name, languages, id, description or language attribute makes .Value
        /// throw NullReferenceException.
        /// </summary>
        private void LoadWorkSheet(XmlNode sheetRoot)
        {
            if (!sheetRoot.Name.Equals("sheet"))
            {
                throw new XmlException("Incorrect format of localization file!");
            }
            string workSheetName = sheetRoot.Attributes["name"].Value;
            string langStr = sheetRoot.Attributes["languages"].Value;
            // Ids are kept verbatim, without trimming, so "en, ru" registers "en" and " ru" with a
            // leading space.
            var langs = langStr.Split(',');

            foreach (string lang in langs)
            {
                // Several sheets may list the same language; the existing table is reused, so
                // their strings merge.
                if (!localsDict.ContainsKey(lang))
                {
                    var newDict = new Dictionary<string, StringInfo>();
                    localsDict.Add(lang, newDict);
                }
            }

            foreach (XmlNode stringNode in sheetRoot.ChildNodes)
            {
                if (stringNode.NodeType != XmlNodeType.Element)
                    continue;

                if (!stringNode.Name.Equals("string"))
                {
                    throw new XmlException("Incorrect format of localization file!");
                }

                string strId = stringNode.Attributes["id"].Value;
                // A string with an empty id is skipped together with all its translations.
                if (strId.Length == 0)
                {
                    continue;
                }

                string strDesc = stringNode.Attributes["description"].Value;
                foreach (XmlNode translationNode in stringNode.ChildNodes)
                {
                    if (translationNode.NodeType != XmlNodeType.Element)
                        continue;

                    if (!translationNode.Name.Equals("translation"))
                    {
                        throw new XmlException("Incorrect format of localization file!");
                    }
                    string translationLang = translationNode.Attributes["language"].Value;
                    string translationText = translationNode.InnerText;
                    if(this.urlDecodeStrings)
                    {
                        translationText = WWW.UnEscapeURL(translationText, Encoding.UTF8);
                    }
                    StringInfo stringInfo = new StringInfo(workSheetName, strDesc, translationText, 1.0f);

                    // This local shadows the langDict field. A translation whose language was not
                    // listed by this sheet or an earlier one throws KeyNotFoundException here.
                    Dictionary<string, StringInfo> langDict = localsDict[translationLang];
                    if (this.debugErrorOnDuplicates)
                    {
                        if (langDict.ContainsKey(strId))
                            DebugExtension.LogError("Localization manager - string duplicate! String id:" + strId);
                    }
                    // Indexer assignment, so for a repeated id the translation read last wins,
                    // across sheets as well.
                    langDict[strId] = stringInfo;

                    if (this.debugLogLoadedStrings)
                        DebugExtension.Log("LocalizationManager string loaded. String :" + strId + "=" + stringInfo.stringValue);
                }
            }
        }

        /// <summary>
        /// Chooses the starting id in priority order. First comes a non-null id saved in the
        /// profile when saveLanguage is on, then the system language mapped through langDict when
        /// trySystemLanguageAsDefault is on, then defaultLanguage. The result is not checked
        /// against the loaded languages; Start does that. It reads no loaded tables, so it also
        /// works before Start.
        /// </summary>
        public string GetStartLanguage()
        {
            if (this.saveLanguage && HCPlayerProfile.Instance != null)
            {
                HCPlayerProfileGameOptions gameOptions;
                gameOptions = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileGameOptions>();

                if (gameOptions != null)
                {
                    string savedLanguageId = gameOptions.getCurrentLanguage();
                    if (savedLanguageId != null)
                        return savedLanguageId;
                }
            }

            if (trySystemLanguageAsDefault)
            {
                // An unmapped system language falls back to defaultLanguage inside
                // GetIdForLanguage, e.g. German gives "en" with the field's default value.
                return GetIdForLanguage(Application.systemLanguage);
            }

            return this.defaultLanguage;
        }

        /// <summary>
        /// Callers hold _lockCurLang. Nothing is saved when saveLanguage is off or no
        /// HCPlayerProfile instance exists.
        /// </summary>
        protected void SaveCurrentLanguageNoLock()
        {
            if (!saveLanguage || HCPlayerProfile.Instance == null)
                return;

            HCPlayerProfileGameOptions gameOptions;
            gameOptions = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileGameOptions>();
            if (gameOptions != null)
            {
                // Saves the id at currentLangNum, so callers must update the index first.
                gameOptions.setCurrentLanguage(this.languagesIDs[this.currentLangNum]);
            }
        }

        private string GetIdForLanguage(SystemLanguage lang)
        {
            string retVal;
            if (!this.langDict.TryGetValue(lang, out retVal))
            {
                retVal = this.defaultLanguage;
            }

            return retVal;
        }

        /// <summary>
        /// Every other system language stays unmapped and resolves to defaultLanguage.
        /// </summary>
        private void PrepareLanguageDictionary()
        {
            // ru
            langDict.Add(SystemLanguage.Russian, "ru");
            langDict.Add(SystemLanguage.Ukrainian, "ru");
            langDict.Add(SystemLanguage.Belarusian, "ru");
        }

        /// <summary>
        /// Fills the system-language map before Start, which uses it through GetStartLanguage.
        /// </summary>
        private void Awake()
        {
            this.PrepareLanguageDictionary();

            if (setDoNotDestroyOnLoad)
                GameObject.DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Builds all language tables from localizationFile, then selects the starting language.
        /// This order is required because selection indexes languagesIDs, which exists only after
        /// parsing.
        /// </summary>
        private void Start()
        {
            XmlDocument doc = new XmlDocument();
            // The asset must be assigned and hold well-formed XML, otherwise this throws.
            doc.LoadXml(localizationFile.text);
            XmlElement localizationsRoot = doc.DocumentElement;
            if (!localizationsRoot.Name.Equals("localizations"))
            {
                throw new XmlException("Incorrect format of localization file!");
            }

            this.localsDict = new Dictionary<string, Dictionary<string, StringInfo>>();

            // Only element children count as sheets; text and comments between them are skipped.
            foreach (XmlNode worksheetNode in localizationsRoot.ChildNodes)
            {
                if (worksheetNode.NodeType == XmlNodeType.Element)
                    LoadWorkSheet(worksheetNode);
            }

            // For example, sheets declaring "en,ru" and then "ru,de" give three ids, in the
            // enumeration order of localsDict.
            this.languagesIDs = new string[localsDict.Keys.Count];
            int langINum = 0;
            foreach (string langId in localsDict.Keys)
            {
                this.languagesIDs[langINum++] = langId;
            }

            string startingLanguageId = GetStartLanguage();
            // The match ignores case, so a saved "EN" still selects "en".
            if (HasLanguage(startingLanguageId))
            {
                SetLanguage(startingLanguageId);
            }
            else 
            {
                // The start language is not loaded, so the first id is selected and saved. Unlike
                // the SetLanguage path, no change notification is sent. With no languages loaded,
                // index 0 throws.
                lock (_lockCurLang)
                {
                    currentLangNum = 0;
                    currentLocalizationSet = localsDict[languagesIDs[currentLangNum]];
                    SaveCurrentLanguageNoLock();
                }
            }
        }

        private void Update()
        {

        }

        /// <summary>
        /// Raises langugeChanged with the current id. The delegate is copied to a local first so
        /// that a listener removed between the null check and the call cannot leave it null.
        /// </summary>
        protected void SendChangeNotification()
        {
            string currentLanguageId = languagesIDs[currentLangNum];

            LanguageChangedHandler handlerCopy = langugeChanged;
            if(handlerCopy != null)
            {
                handlerCopy(currentLanguageId);
            }
        }

    /*==================================================================
    *                                                                  *
    *                    SETTINGS SECTION                              *
    *                                                                  *
    *==================================================================*/
        [SerializeField]
        protected TextAsset localizationFile;
        /// <summary>
        /// Returns 0 until Start has built languagesIDs, so callers can use it to test whether
        /// languages are loaded.
        /// </summary>
        public int GetLanguagesCount()
        {
            if (this.languagesIDs == null)
                return 0;
            return this.languagesIDs.Length;
        }

        /// <summary>
        /// No range check; num must lie between 0 and GetLanguagesCount() - 1.
        /// </summary>
        public string GetLangugeId(int num)
        {
            return this.languagesIDs[num];
        }

        /// <summary>
        /// Valid only after Start; before that languagesIDs is null and currentLangNum is -1.
        /// </summary>
        public string GetCurrentLanguageID()
        {
            return this.languagesIDs[this.currentLangNum];
        }

        /// <summary>
        /// Counts the strings of the first language only. Other languages may hold more or fewer if
        /// the sheets translate unevenly.
        /// </summary>
        public int GetStringsCount()
        {
            return this.localsDict[this.languagesIDs[0]].Count;
        }

        /// <summary>
        /// Ordinal match that ignores case; needs Start to have run.
        /// </summary>
        public bool HasLanguage(string id)
        {
            foreach (string langId in this.languagesIDs)
            {
                if (string.Equals(langId, id, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the first id matching langId while ignoring case. It swaps the table and the
        /// index together under the lock and saves the choice, then notifies listeners after
        /// releasing the lock. Throws ArgumentException for an unknown id. Listeners are notified
        /// even when that language was already current.
        /// </summary>
        public void SetLanguage(string langId)
        {
            for (int langNum = 0; langNum < this.languagesIDs.Length; langNum++) 
            {
                if (string.Equals(this.languagesIDs[langNum], langId, StringComparison.OrdinalIgnoreCase))
                {
                    lock (_lockCurLang)
                    {
                        this.currentLocalizationSet = localsDict[this.languagesIDs[langNum]];
                        this.currentLangNum = langNum;
                        SaveCurrentLanguageNoLock();
                    }

                    SendChangeNotification();
                    return;
                }
            }
            throw new System.ArgumentException();
        }

        /// <summary>
        /// Moves forward with wrap-around: with three languages, index 2 moves to 0.
        /// </summary>
        public void SetNextLanguage()
        {
            lock (_lockCurLang)
            {
                this.currentLangNum++;
                if (this.currentLangNum >= this.languagesIDs.Length)
                {
                    this.currentLangNum = 0;
                }

                this.currentLocalizationSet = localsDict[this.languagesIDs[this.currentLangNum]];
                SaveCurrentLanguageNoLock();
            }
            SendChangeNotification();
        }

        /// <summary>
        /// Moves back with wrap-around: with three languages, index 0 moves to 2. As in
        /// SetLanguage, the notification follows the lock release.
        /// </summary>
        public void SetPrevLanguage()
        {
            lock (_lockCurLang)
            {
                this.currentLangNum--;
                if (this.currentLangNum < 0)
                {
                    this.currentLangNum = this.languagesIDs.Length - 1;
                }

                this.currentLocalizationSet = localsDict[this.languagesIDs[this.currentLangNum]];
                SaveCurrentLanguageNoLock();
            }
            SendChangeNotification();
        }


        /// <summary>
        /// Looks up stringId in the current language after applying idsProcessingMode. An empty id
        /// yields an entry with empty text. An unknown id logs a warning and yields an entry whose
        /// text is the processed id, so a missing "Menu_Title" shows as "menu_title" in Lowercase
        /// mode.
        /// </summary>
        public StringInfo GetString(string stringId)
        {
            if (stringId == String.Empty)
            {
                return new StringInfo(String.Empty, "empty string", stringId, 1.0f);                
            }

            // Holds the id after whichever conversion is configured: upper case, lower case or
            // unchanged.
            string loweredId = stringId;
            switch (idsProcessingMode)
            {
                case IDSProcessing.Lowercase:
                    loweredId = stringId.ToLower();
                    break;
                case IDSProcessing.Uppercase:
                    loweredId = stringId.ToUpper();
                    break;
            }
            StringInfo stringInfo = null;
            // A null table, as before Start, is treated like a missing id.
            if(currentLocalizationSet != null && currentLocalizationSet.ContainsKey(loweredId))
            {
                stringInfo = currentLocalizationSet[loweredId];
            }

            if(stringInfo == null)
            {
                DebugExtension.LogWarning("LocalizationManager - string not found! String ID:" + loweredId +" (original string id:" + stringId + ").");
                stringInfo = new StringInfo("error", "ID Not found", loweredId, 1.0f);
            }

            return stringInfo;
        }

        public delegate void EnumStringDelegate(string key, string val);

        /// <summary>
        /// Passes every string of one language to the delegate in the table's order. Unlike
        /// SetLanguage, langId must match exactly, and an unknown id throws KeyNotFoundException.
        /// </summary>
        public void EnumStringsForLanguage(string langId, EnumStringDelegate enumDelegate)
        {
            Dictionary<string, StringInfo> langStrings = localsDict[langId];

            foreach (KeyValuePair<string, StringInfo> strPair in langStrings)
            {
                enumDelegate(strPair.Key, strPair.Value.stringValue);
            }
        }

        /// <summary>
        /// Becomes true as soon as Start creates localsDict, which happens before any sheet is
        /// parsed.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return (localsDict != null);
            }
        }

        /// <summary>
        /// Raised by each SetLanguage, SetNextLanguage and SetPrevLanguage call, including the
        /// SetLanguage call Start makes for a found start language, but not by Start's fallback to
        /// the first language.
        /// </summary>
        public event LanguageChangedHandler langugeChanged;
    }
}
