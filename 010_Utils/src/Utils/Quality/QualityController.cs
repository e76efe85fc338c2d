/*
 * Chooses and persists the game's graphics quality profile and exposes per-category quality
 * controls over it. Once the player profile is ready, Update calls Load, which deserializes
 * quality profiles, platform data and alias tables from JSON files listed through ZipLib. Update
 * then checks the device against its platform's low requirement and either reapplies the profile
 * saved in the player's local properties or picks one by hardware tier and tunes it by GPU model
 * and screen width. The static IsReady, IsPassRequirements and IsProfileApplied flags publish that
 * progress to other components. The Get and Set methods read and edit savedProfile, so a profile
 * must be in place first, and each Set method persists through SaveProfile.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

using UnityEngine;


namespace Utils.Quality
{
	public class QualityController : SingletonMonoBehaviour<QualityController>
	{
		#region Fields

		/// <summary>
		/// Each folder path is appended to "assets" and looked up inside the archive at
		/// Application.dataPath, and .meta entries in these folders are skipped.
		/// </summary>
		private const string QualityProfilesFolderName = "/Quality/Profiles/";
		private const string PlatformDataFolderName = "/Quality/Platforms/";
		private const string AliasesFolderName = "/Quality/Aliaces/";
		private const string DefaultPrefabName = "QualityController";
		private const string MetaFileExtension = ".meta";

		/// <summary>
		/// Key under which the whole applied profile is stored as JSON in the player's local
		/// properties; Load reads it back on the next start.
		/// </summary>
		private const string LocalPropertiesKey = "SavedQualityProfile";

		/// <summary>
		/// Ids of the render texture entries that SetEffectsQuality retunes and GetEffectsQuality
		/// grades.
		/// </summary>
		private const string FowRTId = "Fog Of War";
		private const string IlluminationRTId = "Illumination";

		/// <summary>
		/// Alias lookups take a group, a quality level and a key: GPU thresholds use the vendor
		/// prefix as key, and screen widths use the Resolution key.
		/// </summary>
		private const string AliasGPUVendor = "GPU Vendor";
		private const string AliasGPUVendorLow = "low";
		private const string AliasGPUVendorMed = "med";
		private const string AliasGPUVendorHigh = "high";
		private const string AliasGPUVendorAdreno = "Adreno";
		private const string AliasGPUVendorPowerVR = "PowerVR";

		private const string AliasGroupScreenResolution = "ScreenResolution";
		private const string AliasScreenResolutionLow = "low";
		private const string AliasScreenResolutionMed = "med";
		private const string AliasScreenResolutionHigh = "high";
		private const string AliasSettingScreenResolution = "Resolution";

		private QualityProfile[] profiles;
		/// <summary>
		/// Load fills these arrays from the files in the profile, platform and alias folders;
		/// lookups use Array.FindLast, so when ids repeat the last file listed wins.
		/// </summary>
		private PlatformData[] platforms;
		private Aliaces[] aliaces;
		/// <summary>
		/// Profile currently in force; it stays null until Load finds a saved one or a profile is
		/// applied, and every getter and setter below dereferences it.
		/// </summary>
		private QualityProfile savedProfile;
		/// <summary>
		/// Raised at the end of every SetEffectsQuality call, after the profile is saved.
		/// </summary>
		private Observer changeEffectQuality = new Observer();

		#endregion

		#region Properties

		public Observer ChangeEffectQuality
		{
			get { return this.changeEffectQuality; }
		}

		public static bool IsProfileApplied
		{
			get;
			private set;
		}

		public static bool IsReady
		{
			get;
			private set;
		}

		public static bool IsPassRequirements
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		#region Unity

		protected override void Awake()
		{
			base.Awake();

			this.gameObject.name = DefaultPrefabName;

			// The flags are static, so a fresh instance resets them and Update runs the
			// load-and-apply sequence again.
			IsReady = false;
			IsProfileApplied = false;
			IsPassRequirements = false;
		}
		
		private void Update()
		{
			// The sequence runs once per flag reset, because Update returns early once a profile
			// counts as applied, even when none was found.
			if (IsProfileApplied)
				return;

			// Loading waits for HCPlayerProfile because the saved profile comes from its local
			// properties; until then Update just polls every frame.
			if (!IsReady && HCPlayerProfile.IsReady())
				this.Load();

			if (IsReady)
			{
				IsPassRequirements = this.CheckRequirements();

				// A saved profile is applied as stored, so the GPU and screen adjustments made on
				// the first run are kept rather than recomputed; only without one is a tier chosen
				// and then tuned.
				if (this.savedProfile != null)
				{
					this.savedProfile.Apply();
				}
				else
				{		
					// ApplyProfileByRequirements already applies and saves the chosen profile; the
					// individual properties then adjust it and apply it a second time.
					this.ApplyProfileByRequirements();
					if (this.savedProfile != null)
						this.ApplyIndividualProfileProperties();
				}

				// Set even when no profile could be chosen, so the log then reports none and no
				// retry follows.
				IsProfileApplied = true;

				DebugExtension.Log("<--- Quality Profile Was Applied : " + (this.savedProfile != null ? this.savedProfile.id : "none") + "--->");
			}
		}

		private void Load()
		{
			HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
			if (properties != null)
			{
				string jsonSettings = properties.GetProperty(LocalPropertiesKey);
				// An empty or missing property means there is no saved profile; a stored one
				// becomes savedProfile directly, without being matched against the loaded
				// profiles.
				if (!string.IsNullOrEmpty(jsonSettings))			
					this.savedProfile = JsonUtility.FromJson<QualityProfile>(jsonSettings);
			}

			List<QualityProfile> profilesList = new List<QualityProfile>();

			string[] fNames = this.GetFileNamesFromDirectory(QualityProfilesFolderName);
			// Each file that does not end in .meta becomes one entry, in the order ZipLib lists
			// them.
			foreach(var fName in fNames)
				if(!fName.EndsWith(MetaFileExtension))
					profilesList.Add(QualityPreferencesSerializer.DeserializeFromJSONFile<QualityProfile>(fName));

			this.profiles = profilesList.ToArray();

			List<PlatformData> platformsList = new List<PlatformData>();

			fNames = this.GetFileNamesFromDirectory(PlatformDataFolderName);
			foreach (var fName in fNames)
				if (!fName.EndsWith(MetaFileExtension))
					platformsList.Add(QualityPreferencesSerializer.DeserializeFromJSONFile<PlatformData>(fName));

			this.platforms = platformsList.ToArray();

			List<Aliaces> aliacesList = new List<Aliaces>();

			fNames = this.GetFileNamesFromDirectory(AliasesFolderName);
			foreach(var fName in fNames)
				if (!fName.EndsWith(MetaFileExtension))
					aliacesList.Add(QualityPreferencesSerializer.DeserializeFromJSONFile<Aliaces>(fName));			

			this.aliaces = aliacesList.ToArray();

			// Set only after all three arrays exist, so the requirement and alias lookups that
			// Update runs next can use them.
			IsReady = true;
		}

		public bool CheckRequirements()
		{
			DebugExtension.Log("Start Checking Requirements");

			// A platform with no entry counts as passing, so it does not trigger the
			// low-performance dialog.
			PlatformData platformData = Array.FindLast(platforms ,p => p.platform == PlatformFeatures.Platform);

			if (platformData == null)
			{
				DebugExtension.Log("Error!!! Platform data for current platform not found !!!");
				return true;
			}

			bool checkByNameRes = false;
			bool result = true;

			if(platformData.checkByName)
			{
				DebugExtension.Log("Start Checking By Name");

				// The device is flagged when its model contains any ignoredDevices entry as a
				// substring: the entry "AB1" matches the model "AB1-X" and also "XAB12".
				string ignored = Array.FindLast(platformData.ignoredDevices ,d => PlatformFeatures.DeviceModel.Contains(d));
                checkByNameRes = !string.IsNullOrEmpty(ignored);

				DebugExtension.Log("Check Result Is : " + checkByNameRes);
			}

			if(platformData.checkByHardware)
			{
				DebugExtension.Log("Start Checking By Low Requirement");

                // Only the low tier is tested, so passing here means the device meets the minimum
                // hardware.
                Requirement req = Array.FindLast(platformData.requirements ,r => r.id == platformData.lowRequrementId);
                result = this.CheckRequirement(req);
			}

            // With both checks on, the device passes only if it is not flagged by name and meets
            // the low requirement; with neither check on, it passes.
            if (platformData.checkByName && platformData.checkByHardware)
                return (!checkByNameRes && result);

            if (platformData.checkByName && !platformData.checkByHardware)
                return !checkByNameRes;

            if (!platformData.checkByName && platformData.checkByHardware)
                return result;

            if (!platformData.checkByName && !platformData.checkByHardware)
                return true;

			return false;
		}

		private bool CheckRequirement(Requirement req)
		{
			if (req != null)
			{
				DebugExtension.Log("Start Check Requirement : " + req.id + " with profile : " + req.profileId);

				// A reading of 0 skips that check, so a device that cannot report a value is not
				// failed on it. For example, a cpuFrequency of 1500 fails a device at 1200, but
				// the same device reporting 0 passes this test.
				if (PlatformFeatures.CPUFrequency < req.cpuFrequency && PlatformFeatures.CPUFrequency != 0)
				{
					DebugExtension.Log("Device CPU Frequency Lower Then Requirement : " + PlatformFeatures.CPUFrequency + " / " + req.cpuFrequency);
					return false;
				}

				if (PlatformFeatures.SystemMemory < req.systemMemory && PlatformFeatures.SystemMemory != 0)
				{
					DebugExtension.Log("Device System Memory Lower Then Requirement : " + PlatformFeatures.SystemMemory + " / " + req.systemMemory);
					return false;
				}

				if (PlatformFeatures.GPUMemory < req.gpuMemory && PlatformFeatures.GPUMemory != 0)
				{
					DebugExtension.Log("Device GPU Memory Lower Then Requirement : " + PlatformFeatures.GPUMemory + " / " + req.gpuMemory);
					return false;
				}

				return true;
			}
			else
			{
				// A missing requirement counts as failing, so CheckRequirements reports the device
				// as below requirements when the low requirement id matches no entry.
				DebugExtension.Log("Error!!! Requirement is Empty");
				return false;
			}
		}

		public void ApplyProfile(string name)
		{
			// An unknown id only logs, and savedProfile and the stored settings stay as they were.
			QualityProfile profile = Array.FindLast(profiles, p => p.id == name);

			if (profile != null)
			{				
				// The clone is applied at once and persisted, so Load picks the choice up again on
				// the next start.
				this.savedProfile = profile.Clone();
				this.savedProfile.Apply();

				this.SaveProfile();
			}
			else
			{
				DebugExtension.Log("Error !!! Quality Profile : " + name + " Not Found !!!");
			}
		}

		public bool ApplyProfileByRequirements()
		{			
			PlatformData platformData = Array.FindLast(platforms, p => p.platform == PlatformFeatures.Platform);

			if (platformData != null)
			{				
				// Tiers are tried from high to medium, and the low tier is applied without a check
				// as the floor. For example, a device that fails high on memory but meets medium
				// gets the medium requirement's profileId.
				Requirement req = Array.FindLast(platformData.requirements ,r => r.id == platformData.highRequirementId);

				if (this.CheckRequirement(req))
				{					
					this.ApplyProfile(req.profileId);
					return true;
				}

				req  = Array.FindLast(platformData.requirements ,r => r.id == platformData.medRequirementId);

				if (this.CheckRequirement(req))
				{					
					this.ApplyProfile(req.profileId);
					return true;
				}

				req = Array.FindLast(platformData.requirements, r => r.id == platformData.lowRequrementId);

				this.ApplyProfile(req.profileId);				
				return true;
			}
			else
			{
				DebugExtension.Log("Error!!! Graphics Profile for current platform not found !!!");

				return false;
			}
		}

		private void ApplyIndividualProfileProperties()
		{
			// Adjusts render size and effects on savedProfile, then Apply pushes the adjusted
			// values; SetEffectsQuality inside it has already saved them.
			this.ApplyGPUDependedProperties();				

			this.savedProfile.Apply();
		}

		private void ApplyGPUDependedProperties()
		{
			QualityState gpuState = this.GetGPUVendorState();
			QualityState resState = this.GetScreenResolutionState();

			DebugExtension.Log(string.Format("GPUDepended Properties : GPU State : {0} , Screen State : {1}" ,gpuState ,resState));
		
			// The GPU tier picks the row and the screen tier the column. A High GPU keeps full
			// render size except on High-width screens (0.7 with Med effects). A Med GPU gets 0.5
			// on High screens, 0.7 on Med ones and 1.0 with Low effects on smaller ones. Low and
			// VeryLow GPUs always get 0.5 with Low effects.
			switch (gpuState)
			{
				case QualityState.High:
					switch (resState)
					{
						case QualityState.High:
							this.savedProfile.finalRenderSize = 0.7f;
							this.SetEffectsQuality(QualityState.Med);
							break;

						case QualityState.Med:
							this.savedProfile.finalRenderSize = 1f;
							this.SetEffectsQuality(QualityState.High);
							break;

						case QualityState.Low:
							this.savedProfile.finalRenderSize = 1f;
							this.SetEffectsQuality(QualityState.High);
							break;

						case QualityState.VeryLow:
							this.savedProfile.finalRenderSize = 1f;
							this.SetEffectsQuality(QualityState.High);
							break;
					}
					break;

				case QualityState.Med:
					switch (resState)
					{
						case QualityState.High:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.Med:
							this.savedProfile.finalRenderSize = 0.7f;
							this.SetEffectsQuality(QualityState.Med);
							break;

						case QualityState.Low:
							this.savedProfile.finalRenderSize = 1f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.VeryLow:
							this.savedProfile.finalRenderSize = 1f;
							this.SetEffectsQuality(QualityState.Low);
							break;
					}
					break;

				case QualityState.Low:
					switch (resState)
					{
						case QualityState.High:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.Med:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.Low:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.VeryLow:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;
					}
					break;

				case QualityState.VeryLow:
					switch (resState)
					{
						case QualityState.High:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.Med:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.Low:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;

						case QualityState.VeryLow:
							this.savedProfile.finalRenderSize = 0.5f;
							this.SetEffectsQuality(QualityState.Low);
							break;
					}
					break;
			}			
		}

		private QualityState GetGPUVendorState()
		{
			string vendorName = PlatformFeatures.GPUVendorName;
			string vendorModel = string.Empty;			

			int gpuValue = 0;
			int aliasValue = 0;

			// Only names starting with Adreno or PowerVR are graded, and any other GPU is VeryLow;
			// these prefixes guarantee at least six characters, so taking the last four cannot
			// fail.
			if (vendorName.StartsWith(AliasGPUVendorAdreno))
				vendorModel = AliasGPUVendorAdreno;
			else if (vendorName.StartsWith(AliasGPUVendorPowerVR))
				vendorModel = AliasGPUVendorPowerVR;

			if (string.IsNullOrEmpty(vendorModel))
				return QualityState.VeryLow;
			
			// The last four characters are parsed as the model number, and leading spaces are
			// allowed, so "PowerVR 640" ends in " 640" and yields 640; a non-numeric ending yields
			// 0.
			Int32.TryParse(vendorName.Substring(vendorName.Length - 4), out gpuValue);

			// Thresholds come from the alias tables, keyed by vendor: with high 600 and med 500,
			// model 540 is Med. A missing alias parses to 0, which any non-negative model number
			// meets, so the tier then becomes High.
			Int32.TryParse(this.GetAliace(AliasGPUVendor, AliasGPUVendorHigh, vendorModel), out aliasValue);
			if (gpuValue >= aliasValue)
				return QualityState.High;

			Int32.TryParse(this.GetAliace(AliasGPUVendor, AliasGPUVendorMed, vendorModel), out aliasValue);
			if (gpuValue >= aliasValue)
				return QualityState.Med;

			Int32.TryParse(this.GetAliace(AliasGPUVendor, AliasGPUVendorLow, vendorModel), out aliasValue);
			if (gpuValue >= aliasValue)
				return QualityState.Low;

			return QualityState.VeryLow;
		}

		private QualityState GetScreenResolutionState()
		{
			int aliasValue = 0;
			string strAliasValue = string.Empty;

			// Screen width follows the same pattern: high 1920 and med 1280 put a screen 1440
			// pixels wide in Med. A missing alias again reads as 0 and matches.
			strAliasValue = this.GetAliace(AliasGroupScreenResolution, AliasScreenResolutionHigh, AliasSettingScreenResolution);

			Int32.TryParse(strAliasValue, out aliasValue);
			if (PlatformFeatures.ScreenWidth >= aliasValue)
				return QualityState.High;

			strAliasValue = this.GetAliace(AliasGroupScreenResolution, AliasScreenResolutionMed, AliasSettingScreenResolution);

			Int32.TryParse(strAliasValue, out aliasValue);
			if (PlatformFeatures.ScreenWidth >= aliasValue)
				return QualityState.Med;

			strAliasValue = this.GetAliace(AliasGroupScreenResolution, AliasScreenResolutionLow, AliasSettingScreenResolution);

			Int32.TryParse(strAliasValue, out aliasValue);
			if (PlatformFeatures.ScreenWidth >= aliasValue)
				return QualityState.Low;

			return QualityState.VeryLow;
		}

		private string GetConfigurationFileData(string fName)
		{
			// Reads one file from the archive at Application.dataPath under "/Assets"; missing
			// data is logged and returned as null, and anything else is decoded as UTF-8.
			byte[] fileData = ZipLib.ReadFileFromArchive(Application.dataPath, "/Assets" + fName);

			if (fileData == null)
			{
				DebugExtension.LogError("Error !!! File " + fName + " Cannot Be read !!!");
				return null;
			}

			return Encoding.UTF8.GetString(fileData);
		}

		private string[] GetFileNamesFromDirectory(string dir)
		{
			// Lists the entries under "assets" plus the folder constant; Load filters the result
			// by extension.
			return ZipLib.GetFilesListFromDirectory(UnityEngine.Application.dataPath ,"assets" + dir);
		}

		//working with graphics configuration

		public QualityState GetTerrainQuality()
		{
			// These getters read savedProfile directly and throw if no profile has been loaded or
			// applied yet.
			return this.savedProfile.terrainQuality;
		}

		public float GetFinalRenderSize()
		{
			return this.savedProfile.finalRenderSize;
		}

		public string GetMaterialPresset()
		{
			return this.savedProfile.material_preset;
		}

		public string GetUIPresset()
		{
			return this.savedProfile.ui_presset;
		}

		public string GetAliace(string AliaceGroup, string QualityStr, string Key)
		{
			string falias = string.Empty;

			// Tables are searched in load order and the first non-empty value wins; with no match,
			// or no tables, the result is an empty string.
			foreach (var aliace in this.aliaces)
			{
				falias = aliace.GetAliace(AliaceGroup, QualityStr, Key);
				if (!string.IsNullOrEmpty(falias))
					return falias;
			}

			return falias;
		}

		public bool CheckPrefereseVal(string AliaceGroup, string QualityStr, string CurrentSettingParam)
		{
			bool result = false;

			foreach (var aliace in this.aliaces)
			{				
				// The result becomes true as soon as any table reports a match, and later tables
				// are not asked once it is true.
				if (!result)				
					result = aliace.CheckPrefereseVal(AliaceGroup, QualityStr, CurrentSettingParam);
			}

			return result;
		}


		/// <summary>
		/// Writes the whole current profile as JSON under one key, hands it to the profile's quality
		/// settings component, and stores the player profile, even if either component is absent.
		/// </summary>
		private void SaveProfile()
		{
			HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
			if (properties != null)
			{
				properties.SetProperty(LocalPropertiesKey, JsonUtility.ToJson(this.savedProfile));
			}
			HCPlayerProfileQualitySettings qualitySettings = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileQualitySettings>();
			if (qualitySettings != null)
			{
				qualitySettings.SetSavedQualityProfile(this.savedProfile);
			}
			HCPlayerProfile.Instance.Store();
		}

		#endregion

		#region Setters/Getters

		public void ApplyCurrentProfile()
		{
			// Reapplies the profile as currently edited, because the Set methods change
			// savedProfile but do not call Apply themselves.
			this.savedProfile.Apply();
		}

		private QualityState GetMaxRTQuality(string rtId)
		{
			QualityProfile lowProfile = null;
			QualityProfile medProfile = null;
			QualityProfile highProfile = null;

			// Resolves the platform's low, medium and high profiles through their requirement
			// entries, and any missing link leaves that profile null.
			PlatformData platformData = Array.FindLast(platforms ,p => p.platform == PlatformFeatures.Platform);
			if (platformData != null)
			{
                Requirement req = Array.FindLast(platformData.requirements ,r => r.id == platformData.lowRequrementId);
                if (req != null)
					lowProfile = Array.FindLast(profiles ,p => p.id == req.profileId);

                req = Array.FindLast(platformData.requirements, r => r.id == platformData.medRequirementId);
                if (req != null)
					medProfile = Array.FindLast(profiles ,p => p.id == req.profileId);

                req = Array.FindLast(platformData.requirements, r => r.id == platformData.highRequirementId);
                if (req != null)
					highProfile = Array.FindLast(profiles ,p => p.id == req.profileId);
			}

			// Grades the saved texture by width against the same texture in each tier profile.
			// With widths high 1024, med 512 and low 256, a saved 512 is Med and 1024 or more is
			// High. A saved 256 is Low because the low tier needs an exact width match, and 300
			// falls to VeryLow.
			RenderTextureData savedRT = Array.FindLast(savedProfile.renderTextures ,r => r.id == rtId);

			if (highProfile != null)
			{				
				RenderTextureData highRT = Array.FindLast(highProfile.renderTextures ,r => r.id == rtId);
				if (savedRT != null && highRT != null && savedRT.width >= highRT.width)
					return QualityState.High;
            }

			if (medProfile != null)
			{				
				RenderTextureData medRT = Array.FindLast(medProfile.renderTextures ,r => r.id == rtId);				
				if (savedRT != null && medRT != null && savedRT.width >= medRT.width)
					return QualityState.Med;
            }

			if (lowProfile != null)
			{
				RenderTextureData lowRT = Array.FindLast(lowProfile.renderTextures ,r => r.id == rtId);
				if (savedRT != null && lowRT != null && savedRT.width <= lowRT.width && savedRT.width >= lowRT.width)
					return QualityState.Low;
            }

			return QualityState.VeryLow;
		}

		private RenderTextureData GetRTByQuality(string rtId ,QualityState state)
		{
			QualityProfile lowProfile = null;
			QualityProfile medProfile = null;
			QualityProfile highProfile = null;
            Requirement req = null;

            PlatformData platformData = Array.FindLast(platforms ,p => p.platform == PlatformFeatures.Platform);
			if (platformData != null)
			{
                req = Array.FindLast(platformData.requirements ,r => r.id == platformData.lowRequrementId);
                if (req != null)
					lowProfile = Array.FindLast(profiles ,p => p.id == req.profileId);

                req = Array.FindLast(platformData.requirements, r => r.id == platformData.medRequirementId);
                if (req != null)
					medProfile = Array.FindLast(profiles, p => p.id == req.profileId);

                req = Array.FindLast(platformData.requirements, r => r.id == platformData.highRequirementId);
                if (req != null)
					highProfile = Array.FindLast(profiles, p => p.id == req.profileId);
            }else
				return null;

			// Returns the matching tier profile's texture entry; VeryLow, an unknown platform or
			// any missing link yields null.
			switch (state)
			{
				case QualityState.Low :					
					req = Array.FindLast(platformData.requirements ,r => r.id == platformData.lowRequrementId);
					if(req != null && lowProfile != null)
					{						
						RenderTextureData rt = Array.FindLast(lowProfile.renderTextures ,r => r.id == rtId);
						if(rt != null)
							return rt;
					}
					break;

				case QualityState.Med :					
					req = Array.FindLast(platformData.requirements ,r => r.id == platformData.medRequirementId);
					if(req != null && medProfile != null)
					{						
						RenderTextureData rt = Array.FindLast(medProfile.renderTextures ,r => r.id == rtId);
						if(rt != null)
							return rt;
					}
					break;
				
				case QualityState.High :					
					req = Array.FindLast(platformData.requirements ,r => r.id == platformData.highRequirementId);
					if(req != null && highProfile != null)
					{					
						RenderTextureData rt = Array.FindLast(highProfile.renderTextures ,r => r.id == rtId);
						if(rt != null)
							return rt;
					}
					break;
			}

			return null;
		}

		private void SetRTQuality(string rtId ,QualityState state)
		{
			RenderTextureData newRT = this.GetRTByQuality(rtId ,state);
			RenderTextureData savedRT = Array.FindLast(this.savedProfile.renderTextures ,r => r.id == rtId);
			// Copies the tier's texture settings into the saved entry in place and keeps its id.
			// When either side is missing, as for VeryLow, the saved entry is left as it was.
			if(newRT != null && savedRT != null)
			{
				savedRT.width = newRT.width;
				savedRT.height = newRT.height;
				savedRT.depth = newRT.depth;
				savedRT.anisotropicLevel = newRT.anisotropicLevel;
				savedRT.antiAliasing = newRT.antiAliasing;
				savedRT.filterMode = newRT.filterMode;
				savedRT.wrapMode = newRT.wrapMode;
			}
		}

		public QualityState GetTexturesQuality()
		{
			// 0 maps to High and 3 to VeryLow, the inverse of SetTexturesQuality, and any other
			// value reads as VeryLow.
			switch (this.savedProfile.textureQuality)
			{
				case 0 :
					return QualityState.High;
				case 1 :
					return QualityState.Med;
				case 2 :
					return QualityState.Low;
				case 3 :
					return QualityState.VeryLow;
			}

			return QualityState.VeryLow;
		}

		public QualityState GetMaxTexturesQuality()
		{
			// Caps texture quality by system memory alone, taking the highest tier whose
			// systemMemory the device reaches; an unknown platform or too little memory gives
			// VeryLow.
			PlatformData platformData = Array.FindLast(this.platforms, p => p.platform == PlatformFeatures.Platform);
			if (platformData != null)
			{
                Requirement req = Array.FindLast(platformData.requirements ,r => r.id == platformData.highRequirementId);
				if (req != null && PlatformFeatures.SystemMemory >= req.systemMemory)
					return QualityState.High;

                req = Array.FindLast(platformData.requirements, r => r.id == platformData.medRequirementId);
				if (req != null && PlatformFeatures.SystemMemory >= req.systemMemory)
					return QualityState.Med;
				
                req = Array.FindLast(platformData.requirements, r => r.id == platformData.lowRequrementId);
				if (req != null && PlatformFeatures.SystemMemory >= req.systemMemory)
					return QualityState.Low;
			}

			return QualityState.VeryLow;
		}	

		public float GetRenderQuality()
		{
			return this.savedProfile.finalRenderSize;
		}

		public QualityState GetEffectsQuality()
		{
			// Effects quality is recognised only when terrain quality, material preset and both
			// render-texture grades match one fixed combination. Both VeryLow and Low expect Low
			// textures, and any other mix reads as VeryLow.
			QualityState fowRTState = this.GetMaxRTQuality(FowRTId);
			QualityState illRTState = this.GetMaxRTQuality(IlluminationRTId);

			if (this.savedProfile.terrainQuality == QualityState.VeryLow && 
			    this.savedProfile.material_preset == "simple" && 
			    fowRTState == QualityState.Low && 
			    illRTState == QualityState.Low)
				return QualityState.VeryLow;

			if (this.savedProfile.terrainQuality == QualityState.Low && 
			    this.savedProfile.material_preset == "simple" && 
			    fowRTState == QualityState.Low && 
			    illRTState == QualityState.Low)
				return QualityState.Low;

			if (this.savedProfile.terrainQuality == QualityState.Med && 
			    this.savedProfile.material_preset == "fast" && 
			    fowRTState == QualityState.Med && 
			    illRTState == QualityState.Med)
				return QualityState.Med;

			if (this.savedProfile.terrainQuality == QualityState.High && 
			    this.savedProfile.material_preset == "quality" && 
			    fowRTState == QualityState.High && 
			    illRTState == QualityState.High)
				return QualityState.High;

			return QualityState.VeryLow;
		}

		public QualityState GetGeometryQuality()
		{
			// Bands: a lodBias up to 1 is Low, above 1 up to 3 is Med and above 3 is High, and
			// SetGeometryQuality's values 0.5, 3 and 6 fall in those bands. Only a NaN bias fails
			// every test and gives VeryLow.
			if (this.savedProfile.lodBias <= 1f)
				return QualityState.Low;

			if (this.savedProfile.lodBias > 1 && this.savedProfile.lodBias <= 3)
				return QualityState.Med;

			if (this.savedProfile.lodBias > 3f)
				return QualityState.High;

			return QualityState.VeryLow;
		}

		public void SetTexturesQuality(QualityState state)
		{
			switch (state)
			{
				case QualityState.VeryLow:
					// Inverse of GetTexturesQuality, and every call saves the profile, even when
					// the state is unchanged.
					this.savedProfile.textureQuality = 3;
					break;

				case QualityState.Low:
					this.savedProfile.textureQuality = 2;
					break;


				case QualityState.Med:
					this.savedProfile.textureQuality = 1;
					break;


				case QualityState.High:
					this.savedProfile.textureQuality = 0;
					break;			
			}

			this.SaveProfile();
		}

		public void SetRenderQuality(float value)
		{
			// Values outside 0.5 to 1 are ignored but the profile is still saved, so 0.3 leaves
			// finalRenderSize unchanged.
			if (value >= 0.5f && value <= 1f)
				this.savedProfile.finalRenderSize = value;

			this.SaveProfile();
		}

		public void SetEffectsQuality(QualityState state)
		{
			// Each state sets a terrain quality and material preset pair, and the two render
			// textures are then copied from that tier's profile. VeryLow has no tier profile, so
			// its textures keep their current settings.
			switch (state)
			{
				case QualityState.VeryLow:
					this.savedProfile.terrainQuality = QualityState.VeryLow;
					this.savedProfile.material_preset = "simple";
					break;

				case QualityState.Low:
					this.savedProfile.terrainQuality = QualityState.Low;
					this.savedProfile.material_preset = "simple";
					break;

				case QualityState.Med:
					this.savedProfile.terrainQuality = QualityState.Med;
					this.savedProfile.material_preset = "fast";
					break;

				case QualityState.High:
					this.savedProfile.terrainQuality = QualityState.High;
					this.savedProfile.material_preset = "quality";
					break;
			}

			this.SetRTQuality(FowRTId ,state);
			this.SetRTQuality(IlluminationRTId ,state);

			this.SaveProfile();

			// Listeners are notified only after the profile has been saved.
			this.changeEffectQuality.RaiseEvent();
		}

		public void SetGeometryQuality(QualityState quality)
		{
			// maxLODLevel is reset to 0 for every state; VeryLow has no case, so it changes
			// nothing else, but the profile is still saved.
			this.savedProfile.maxLODLevel = 0;

			switch (quality)
			{
				case QualityState.Low:
					this.savedProfile.lodBias = 0.5f;
					break;

				case QualityState.Med:
					this.savedProfile.lodBias = 3;
					break;
				
				case QualityState.High:
					this.savedProfile.lodBias = 6;
					break;
			}

			this.SaveProfile();
		}

		#endregion

		#endregion
	}
}
