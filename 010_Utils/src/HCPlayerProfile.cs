/*
 * Loads, holds and saves a player profile built from pluggable components, keeping a local copy in
 * PlayerPrefs and a network copy sent through SocialNetworksManager. Awake builds the components
 * by reflection, resets them, then loads the local XML and hands it to each one. FixedUpdate then
 * steps a mode machine that waits for the SDK and the network manager, requests the network save,
 * waits for OnNetworkDataChanged to fill netStringBuffer, and applies it. Store runs the other
 * way: components write into fresh XML documents, which are stamped with a version and time,
 * copied to UTF-16 bytes, encrypted for the net copy, and base64 encoded. The static self field
 * holds the last awakened instance, and both IsReady and Instance read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using ConfigurationEncryptor;
using UnityEngine;

public class HCPlayerProfile : MonoBehaviour
{
	private enum PlayerProfileMode
	{
		HCPPStart,
		HCPPRequestData,
		HCPPWaitData,
		HCPPLoadData,
		HCPPComplete
	}

	/// <summary>
	/// Written into every save as the version value and passed to each component's load and store
	/// calls alongside the version read back from storage.
	/// </summary>
	private readonly int actualSaveVersion = 258;

	private readonly bool ExtendedLog = true;

	private readonly bool SaveToNet = true;

	/// <summary>
	/// Prefix of the PlayerPrefs keys: the local copy is kept under this name plus "local". An
	/// empty name makes SavelData skip saving altogether.
	/// </summary>
	private string actualProfileName = "LocalPlayer_v1_01";

	/// <summary>
	/// Version read by the last local load; set to 0 when the local key is missing.
	/// </summary>
	private int storedLocalSaveVersion;

	/// <summary>
	/// Reset to 0 at the start of each net load, so it stays 0 unless parsing sets it.
	/// LoadNetworkData treats 0 as no saved profile.
	/// </summary>
	private int storedNetSaveVersion;

	/// <summary>
	/// Seconds of fixed time spent in HCPPWaitData since the last request; compared against
	/// timeOutValue.
	/// </summary>
	private float waitTimer;

	private readonly float timeOutValue = 5f;

	/// <summary>
	/// Type names resolved in Awake. Each name must name a type with a public constructor that
	/// takes an HCPlayerProfile.
	/// </summary>
	public List<string> ProfileNameOfComponents;

	private List<HCPlayerProfileBase> ProfileComponents;

	private static HCPlayerProfile self = null;

	private XmlDocument LocalXml;

	private XmlElement LocalRoot;

	private XmlDocument NetXml;

	private XmlElement NetRoot;

	/// <summary>
	/// Base64 save text taken from the main network's descriptor, which LoadNetworkData decodes.
	/// </summary>
	private string netStringBuffer = string.Empty;

	/// <summary>
	/// Set by LoadFromNetStore for a reload started mid-session. During a reload an empty net save
	/// does not erase the profile, and a wait timeout ends loading instead of sending the request
	/// again.
	/// </summary>
	private bool onFlyLoad;

	/// <summary>
	/// True once a descriptor for the main network has arrived; without it, HCPPLoadData completes
	/// without applying anything.
	/// </summary>
	private bool onNetLoadComplete;

	private PlayerProfileMode mode;

	private bool hasInterstitial;

	/// <summary>
	/// Raised each time HCPPLoadData finishes, whether or not net data was applied.
	/// </summary>
	private readonly Observer saveDataChangedObserver = new Observer();

	public bool IsLocalLoaded { get; set; }

	public bool IsNetworkLoaded { get; set; }

	public Observer SaveDataChangedObserver
	{
		get
		{
			return saveDataChangedObserver;
		}
	}

	private void Awake()
	{
		DebugExtension.Log("save version: " + actualSaveVersion);
		IsLocalLoaded = false;
		IsNetworkLoaded = false;
		onFlyLoad = false;
		netStringBuffer = string.Empty;
		mode = PlayerProfileMode.HCPPStart;
		ProfileComponents = new List<HCPlayerProfileBase>();
		// Components are built in list order, which is also the order in which every later Init,
		// load, store and Update call visits them.
		foreach (string item in ProfileNameOfComponents)
		{
			// The lookup ignores case. Objects that turn out not to be HCPlayerProfileBase are
			// dropped instead of added.
			Type type = Type.GetType(item, false, true);
			ConstructorInfo constructor = type.GetConstructor(new Type[1] { typeof(HCPlayerProfile) });
			object obj = constructor.Invoke(new object[1] { this });
			HCPlayerProfileBase hCPlayerProfileBase = obj as HCPlayerProfileBase;
			if (hCPlayerProfileBase != null)
			{
				ProfileComponents.Add(hCPlayerProfileBase);
			}
		}
		// Because self is assigned before Init runs, Instance already returns this profile inside
		// the components' Init calls.
		self = this;
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			profileComponent.Init();
		}
		// A soft erase blanks the documents and resets every component without writing anything,
		// so components start from defaults before the local load overlays them.
		EraseProfile(true);
		LoadLocalData();
	}

	/// <summary>
	/// True only once the mode machine reaches HCPPComplete. It reads the static instance, so a
	/// profile must have been awakened.
	/// </summary>
	public static bool IsReady()
	{
		return self.mode == PlayerProfileMode.HCPPComplete;
	}

	private void OnNetworkDataChanged(SocialNetwork.DataDescriptor[] networdDescs)
	{
		if (ExtendedLog)
		{
			DebugExtension.Log("HCPlayerProfile: OnNetworkDataChanged");
		}
		// Only a call made while waiting is accepted; it moves the machine to HCPPLoadData, so any
		// later call falls into the unexpected-call branch.
		if (mode == PlayerProfileMode.HCPPWaitData)
		{
			if (ExtendedLog)
			{
				DebugExtension.Log("HCPlayerProfile: " + networdDescs.Length);
			}
			mode = PlayerProfileMode.HCPPLoadData;
			onNetLoadComplete = false;
			netStringBuffer = string.Empty;
			SocialNetwork.DataDescriptor[] array = networdDescs;
			// If several descriptors belong to the main network, the last one wins. If none does,
			// onNetLoadComplete stays false and the load step applies nothing.
			foreach (SocialNetwork.DataDescriptor dataDescriptor in array)
			{
				if (dataDescriptor.netType == SocialNetworksManager.GetMainNetwork())
				{
					netStringBuffer = dataDescriptor.data;
					onNetLoadComplete = true;
				}
			}
		}
		else if (ExtendedLog)
		{
			DebugExtension.LogError("HCPlayerProfile: OnNetworkDataChanged - unexpected call");
		}
	}

	/// <summary>
	/// Returns the first component in list order that is a T or a subclass of it, or null if none
	/// is; later matches are ignored by the null check.
	/// </summary>
	public T GetProfileComponent<T>() where T : HCPlayerProfileBase
	{
		T result = (T)(object)null;
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			if ((object)result == null)
			{
				result = profileComponent as T;
			}
		}
		return result;
	}

	public static HCPlayerProfile Instance
	{
		get
		{
			return self;
		}
	}

	/// <summary>
	/// Fresh empty documents for both copies, so each store or erase starts with no elements left
	/// over.
	/// </summary>
	private void CreateBlank()
	{
		LocalXml = new XmlDocument();
		LocalXml.LoadXml("<xml></xml>");
		LocalRoot = LocalXml.DocumentElement;
		NetXml = new XmlDocument();
		NetXml.LoadXml("<xml></xml>");
		NetRoot = NetXml.DocumentElement;
	}

	private void OnDestroy()
	{
		self = null;
	}

	/// <summary>
	/// Only changes the key prefix and always returns true; nothing is loaded or saved under the
	/// new name here.
	/// </summary>
	public bool CreateProfile(string profileName)
	{
		bool result = true;
		actualProfileName = profileName;
		return result;
	}

	public void Store()
	{
		if ((bool)HCSDKWrapper.Instance)
		{
			HCPlayerProfileStatistics profileComponent = GetProfileComponent<HCPlayerProfileStatistics>();
			// Scores are submitted only when wins plus kills is non-zero, e.g. 30 + 0 sends 30,
			// while 0 + 0 sends nothing.
			if (profileComponent != null && profileComponent.ScoresForWins + profileComponent.ScoresForKills != 0)
			{
				HCSDKWrapper.Instance.SendScoresToNetwork(SocialNetwork.Type.GOOGLE_PLAY_GAMES, profileComponent.ScoresForWins + profileComponent.ScoresForKills);
			}
		}
		// Components write into freshly blanked documents, so anything a component no longer
		// writes drops out of the save.
		CreateBlank();
		SoreLocalDataSignal(LocalXml, LocalRoot);
		SoreNetDataSignal(NetXml, NetRoot);
		// A single timestamp, formatted with the current culture, is shared by both copies so the
		// local and net saves carry the same saveTime.
		string saveTime = DateTime.UtcNow.ToString();
		SavelData(LocalXml, LocalRoot, "local", saveTime);
		SavelData(NetXml, NetRoot, "net", saveTime);
	}

	private void LoadLocalData()
	{
		LocalXml = new XmlDocument();
		LocalXml.LoadXml("<xml></xml>");
		LocalRoot = LocalXml.DocumentElement;
		// LoadData replaces the document through ref. When the key is missing the blank document
		// stays in place, and components receive an empty root with stored version 0.
		LoadData(ref LocalXml, ref LocalRoot, "local");
		IsLocalLoaded = true;
		ChangeLocalProfileDataSignal(LocalXml, LocalRoot);
	}

	private void LoadNetworkData(bool overwrite)
	{
		NetXml = new XmlDocument();
		NetXml.LoadXml("<xml></xml>");
		NetRoot = NetXml.DocumentElement;
		bool flag;
		// Decoding and decryption errors are caught here and handled the same way as an empty
		// save.
		try
		{
			flag = LoadData(ref NetXml, ref NetRoot, "net", netStringBuffer);
		}
		catch (Exception ex)
		{
			DebugExtension.LogError("HCPlayerProfile: net data load failed: " + ex.Message);
			flag = false;
		}
		// No data, or a version left at 0, counts as no saved profile.
		if (!flag || storedNetSaveVersion == 0)
		{
			if (ExtendedLog)
			{
				DebugExtension.Log("Empty Profile!");
			}
			// A startup load passes true, and a full erase then saves blank local and net copies
			// over the old ones. Reloads from LoadFromNetStore pass false and keep the current
			// profile.
			if (overwrite)
			{
				EraseProfile();
				if (ExtendedLog)
				{
					DebugExtension.Log("Erase Profile!");
				}
			}
		}
		else
		{
			// The local document held in LocalXml is sent first and the net document second, so
			// components receive the net values last.
			ChangeLocalProfileDataSignal(LocalXml, LocalRoot);
			ChangeNetProfileDataSignal(NetXml, NetRoot);
		}
		// Set even when nothing was applied.
		IsNetworkLoaded = true;
	}

	private void SavelData(XmlDocument doc, XmlElement root, string postfix, string saveTime)
	{
		if (actualProfileName.Length <= 0)
		{
			return;
		}
		StringWriter stringWriter = new StringWriter();
		HCXMLParser hCXMLParser = HCXMLParser.OpenXMLParser(doc, root);
		if (hCXMLParser != null)
		{
			// Version and time are written into the root before serialising, so every save records
			// both.
			hCXMLParser.SetValue(root, "version", actualSaveVersion.ToString());
			hCXMLParser.SetValue(root, "saveTime", saveTime);
			if (ExtendedLog)
			{
				DebugExtension.Log("save time: " + saveTime);
			}
		}
		XmlTextWriter w = new XmlTextWriter(stringWriter);
		doc.WriteTo(w);
		w.Flush();
		string xmlText = stringWriter.ToString();
		if (ExtendedLog)
		{
			DebugExtension.Log("Save data: " + postfix);
			int num = 0;
			// Long text is logged in 1000-character pieces. For example, 2500 characters are
			// logged as 0–999, 1000–1999 and a final 500, while exactly 1000 characters take the
			// single-log path.
			if (xmlText.Length > 1000)
			{
				while (num < xmlText.Length)
				{
					string logChunk = string.Empty;
					logChunk = ((xmlText.Length - num < 1000) ? xmlText.Substring(num) : xmlText.Substring(num, 1000));
					DebugExtension.Log(logChunk);
					num += 1000;
				}
			}
			else
			{
				DebugExtension.Log(xmlText);
			}
		}
		w.Close();
		stringWriter.Close();
		// Two bytes per char copy the UTF-16 code units as they sit in memory, so "<xml></xml>"
		// (11 chars) becomes 22 bytes. LoadData reverses this by halving the byte count.
		byte[] rawBytes = new byte[xmlText.Length * 2];
		Buffer.BlockCopy(xmlText.ToCharArray(), 0, rawBytes, 0, rawBytes.Length);
		byte[] savedBytes = null;
		// Only the net copy is encrypted; the local copy is stored as base64 of the plain UTF-16
		// bytes.
		if (postfix == "net")
		{
			Encryptor encryptor = EncryptionFactory.GetEncryptor(true, true);
			encryptor.AddInputData(rawBytes);
			try
			{
				savedBytes = encryptor.Process();
			}
			catch (NotSupportedException)
			{
				// The cipher refuses: only the local copy is kept.
				return;
			}
		}
		else
		{
			savedBytes = rawBytes;
		}
		string base64Data = Convert.ToBase64String(savedBytes);
		bool flag = false;
		// With SaveToNet set, the net copy goes to every network and not to PlayerPrefs. The local
		// copy goes to PlayerPrefs under the profile name plus postfix.
		if (postfix == "net" && SaveToNet)
		{
			SocialNetworksManager.Instance.SaveDataToAllNetworks(base64Data);
			flag = true;
		}
		if (!flag)
		{
			PlayerPrefs.SetString(actualProfileName + postfix, base64Data);
		}
	}

	/// <summary>
	/// Fills doc and root from custom_buffer or PlayerPrefs and reads the stored version. It
	/// returns true whenever a read was attempted, even if the result is a blank document, and
	/// false only when a local key is missing.
	/// </summary>
	private bool LoadData(ref XmlDocument doc, ref XmlElement root, string postfix, string custom_buffer = null)
	{
		bool result = false;
		// Net loads always go ahead; LoadNetworkData supplies their base64 text through
		// custom_buffer.
		if (PlayerPrefs.HasKey(actualProfileName + postfix) || postfix == "net")
		{
			if (postfix == "net")
			{
				storedNetSaveVersion = 0;
			}
			string text = string.Empty;
			byte[] src = null;
			if (custom_buffer != null)
			{
				if (ExtendedLog)
				{
					DebugExtension.Log("LoadlData - custom buffer mode");
				}
				// An empty string decodes to zero bytes, which leads to the blank document below.
				src = Convert.FromBase64String(custom_buffer);
			}
			else
			{
				string @string = PlayerPrefs.GetString(actualProfileName + postfix, string.Empty);
				src = Convert.FromBase64String(@string);
			}
			List<byte[]> list = null;
			if (postfix == "net")
			{
				Decryptor decryptor = EncryptionFactory.GetDecryptor(true, true);
				decryptor.SetInputData(src);
				try
				{
					list = decryptor.Process();
				}
				catch (NotSupportedException)
				{
					// Read as an empty save, like data that fails to decode.
					list = null;
				}
			}
			else
			{
				list = new List<byte[]>
				{
					src
				};
			}
			if (list != null && list.Count != 0)
			{
				// Exactly one decoded block is accepted. Zero blocks or several leave the text
				// empty, and it falls back to a blank document.
				if (list.Count == 1)
				{
					// Half the byte count gives the char count: 22 bytes rebuild the 11-char
					// "<xml></xml>".
					char[] array = new char[list[0].Length / 2];
					Buffer.BlockCopy(list[0], 0, array, 0, list[0].Length);
					text = new string(array);
				}
				else if (ExtendedLog)
				{
					DebugExtension.LogError("Error data in profile!");
				}
			}
			if (text.Length == 0)
			{
				text = "<xml></xml>";
			}
			if (ExtendedLog)
			{
				DebugExtension.Log("Load data: " + postfix);
				DebugExtension.Log(text);
			}
			StringReader input = new StringReader(text);
			XmlReader reader = XmlReader.Create(input);
			// doc is loaded in place and root is read again, so the caller's ref variables point
			// at the parsed content.
			doc.Load(reader);
			reader.Close();
			input.Close();
			root = doc.DocumentElement;
			HCXMLParser hCXMLParser = HCXMLParser.OpenXMLParser(doc, root);
			if (hCXMLParser != null)
			{
				// Net loads write the version into storedNetSaveVersion, local loads into
				// storedLocalSaveVersion.
				if (postfix == "net")
				{
					hCXMLParser.GetValue(root, "version", ref storedNetSaveVersion);
				}
				else
				{
					hCXMLParser.GetValue(root, "version", ref storedLocalSaveVersion);
				}
				if (ExtendedLog)
				{
					string s = string.Empty;
					hCXMLParser.GetValue(root, "saveTime", ref s);
					DebugExtension.Log("save time: " + s);
				}
			}
			result = true;
		}
		else
		{
			// A missing local key leaves doc as the caller's blank document and the local stored
			// version at 0.
			DebugExtension.Log("load data: not found: " + actualProfileName + postfix);
			if (SaveToNet && postfix == "net")
			{
				storedNetSaveVersion = 0;
			}
			else
			{
				storedLocalSaveVersion = 0;
			}
		}
		return result;
	}

	private void ChangeLocalProfileDataSignal(XmlDocument doc, XmlElement root)
	{
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			// Each component reads its part, given the current version and the version read from
			// storage.
			profileComponent.LoadLocal(doc, root, actualSaveVersion, storedLocalSaveVersion);
		}
	}

	private void ChangeNetProfileDataSignal(XmlDocument doc, XmlElement root)
	{
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			profileComponent.LoadNet(doc, root, actualSaveVersion, storedNetSaveVersion);
		}
	}

	private void SoreLocalDataSignal(XmlDocument doc, XmlElement root)
	{
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			// All components write into the same root of the shared document.
			profileComponent.StoreLocal(doc, root, actualSaveVersion);
		}
	}

	private void SoreNetDataSignal(XmlDocument doc, XmlElement root)
	{
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			profileComponent.StoreNet(doc, root, actualSaveVersion);
		}
	}

	/// <summary>
	/// Advances the load state machine one step per fixed update until HCPPComplete. From then on
	/// it only ticks the components with the fixed time step.
	/// </summary>
	private void FixedUpdate()
	{
		if (IsReady())
		{
			foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
			{
				profileComponent.Update(Time.fixedDeltaTime);
			}
			return;
		}
		if (ExtendedLog)
		{
			DebugExtension.Log("PP FixedUpdate");
		}
		switch (mode)
		{
		case PlayerProfileMode.HCPPStart:
			if (ExtendedLog)
			{
				DebugExtension.Log("PP PlayerProfileMode.HCPPStart");
			}
			// On iOS and Android with the SDK enabled, loading waits until the SDK wrapper reports
			// ready; in every other case it moves on at once.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				if (ExtendedLog)
				{
					DebugExtension.Log("PP IPhonePlayer");
				}
				if (HCSDKWrapper.SDKEnabled)
				{
					if (HCSDKWrapper.IsReady())
					{
						if (ExtendedLog)
						{
							DebugExtension.Log("PP HCSDKWrapper Ready");
						}
						mode = PlayerProfileMode.HCPPRequestData;
					}
					else if (ExtendedLog)
					{
						DebugExtension.Log("PP HCSDKWrapper wait...");
					}
				}
				else
				{
					mode = PlayerProfileMode.HCPPRequestData;
				}
			}
			else
			{
				mode = PlayerProfileMode.HCPPRequestData;
			}
			break;
		case PlayerProfileMode.HCPPRequestData:
			if (ExtendedLog)
			{
				DebugExtension.Log("PlayerProfileMode.HCPPRequestData");
			}
			if (ExtendedLog)
			{
				DebugExtension.Log("pre SocialNetworksManager.Instance");
			}
			// Stays in this state, trying again every fixed step, until the network manager
			// exists, is initialized and its main-network check passes.
			if ((bool)SocialNetworksManager.Instance)
			{
				if (ExtendedLog)
				{
					DebugExtension.Log("SocialNetworksManager.Instance - exist");
				}
				if (SocialNetworksManager.Instance.Initialized)
				{
					if (ExtendedLog)
					{
						DebugExtension.Log("SocialNetworksManager.Instance.Initialized");
					}
					if (ExtendedLog)
					{
						DebugExtension.Log("Request data sended");
					}
					onNetLoadComplete = false;
					if (SaveToNet && SocialNetworksManager.Instance.CheckMainNetwork())
					{
						if (ExtendedLog)
						{
							DebugExtension.Log("SaveToNet and CheckMainNetwork - passed");
						}
						// Mode changes to HCPPWaitData before the handler is subscribed and the
						// request goes out, because OnNetworkDataChanged ignores replies in any
						// other mode.
						mode = PlayerProfileMode.HCPPWaitData;
						SocialNetworksManager.Instance.DataPackReceivedObserver.Subscribe(OnNetworkDataChanged);
						SocialNetworksManager.Instance.RequestDataFromAllNetworks();
						waitTimer = 0f;
					}
				}
			}
			break;
		case PlayerProfileMode.HCPPWaitData:
			if (ExtendedLog)
			{
				DebugExtension.Log("PlayerProfileMode.HCPPWaitData");
			}
			// With a 0.02 s fixed step, the 5 s timeout passes after about 250 steps.
			waitTimer += Time.fixedDeltaTime;
			if (!(waitTimer > timeOutValue))
			{
				break;
			}
			// A reload gives up after the timeout and completes with the current profile. A
			// startup load instead sends the request again every 5 s until data arrives.
			if (onFlyLoad)
			{
				mode = PlayerProfileMode.HCPPComplete;
				DebugExtension.Log("PlayerProfileMode.HCPPWaitData onFlyLoad timeout detect");
				break;
			}
			if (ExtendedLog)
			{
				DebugExtension.Log("Repeat request data");
			}
			SocialNetworksManager.Instance.RequestDataFromAllNetworks();
			waitTimer = 0f;
			break;
		case PlayerProfileMode.HCPPLoadData:
			if (ExtendedLog)
			{
				DebugExtension.Log("PlayerProfileMode.HCPPLoadData");
			}
			// A startup load may erase on an empty save; a reload (onFlyLoad) never does.
			if (onNetLoadComplete)
			{
				if (onFlyLoad)
				{
					LoadNetworkData(false);
				}
				else
				{
					LoadNetworkData(true);
				}
			}
			// Completion, clearing onFlyLoad and raising the change event all happen even when no
			// main-network data arrived.
			mode = PlayerProfileMode.HCPPComplete;
			onFlyLoad = false;
			saveDataChangedObserver.RaiseEvent();
			break;
		case PlayerProfileMode.HCPPComplete:
			if (ExtendedLog)
			{
				DebugExtension.Log("PlayerProfileMode.HCPPComplete");
			}
			break;
		}
	}

	/// <summary>
	/// Restarts the machine at the request step as a reload. IsReady turns false until the reload
	/// completes, which also pauses component updates.
	/// </summary>
	public void LoadFromNetStore()
	{
		onFlyLoad = true;
		IsNetworkLoaded = false;
		mode = PlayerProfileMode.HCPPRequestData;
	}

	/// <summary>
	/// A soft erase only resets in memory. A full erase first saves blank documents to both copies,
	/// then Store writes the reset component data over them with a new timestamp.
	/// </summary>
	private void EraseProfile(bool soft = false)
	{
		CreateBlank();
		foreach (HCPlayerProfileBase profileComponent in ProfileComponents)
		{
			profileComponent.Reset();
		}
		if (!soft)
		{
			string saveTime = DateTime.UtcNow.ToString();
			SavelData(LocalXml, LocalRoot, "local", saveTime);
			SavelData(NetXml, NetRoot, "net", saveTime);
			ForceSaveProfile();
		}
	}

	private void OnApplicationPause(bool appPause)
	{
		// Saves only when the app is being paused, and only while signed in to Google Play Games.
		if (appPause && SocialNetworksManager.Instance.IsLoggedIn(SocialNetwork.Type.GOOGLE_PLAY_GAMES))
		{
			Store();
		}
	}

	/// <summary>
	/// Key 0 restores normal time; key 1 slows the game to a tenth of its speed.
	/// </summary>
	private void DebugInputProcessing()
	{
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			Time.timeScale = 1f;
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Time.timeScale = 0.1f;
		}
	}

	private void CheatEraseProfile()
	{
		// A full erase, which overwrites both saved copies.
		EraseProfile();
	}

	private void CheatAddBooster()
	{
		HCPlayerprofileBooster profileComponent = GetProfileComponent<HCPlayerprofileBooster>();
		if (profileComponent != null)
		{
			profileComponent.TakeBooster("standart_booster", 1);
		}
	}

	private void TakeDailyBooster()
	{
		HCPlayerProfileTimeEvents profileComponent = GetProfileComponent<HCPlayerProfileTimeEvents>();
		if (profileComponent != null)
		{
			profileComponent.ForceReach("daily_booster");
		}
	}

	private void TakeScullsReward()
	{
		HCPlayerProfileTimeEvents profileComponent = GetProfileComponent<HCPlayerProfileTimeEvents>();
		if (profileComponent != null)
		{
			profileComponent.ForceReach("mainScreenVideo");
		}
	}

	private void TakeFreeLevelStart()
	{
		HCPlayerProfileTimeEvents profileComponent = GetProfileComponent<HCPlayerProfileTimeEvents>();
		if (profileComponent != null)
		{
			profileComponent.ForceReach("freeLevelStart");
		}
	}

	private void AddAllCards()
	{
		HCPlayerProfileCards profileComponent = GetProfileComponent<HCPlayerProfileCards>();
		if (profileComponent != null)
		{
			// Gives 99 of every card listed in AllCardsSetting.
			string[] allCardsSetting = ApplicationSettings.AllCardsSetting;
			foreach (string cardId in allCardsSetting)
			{
				profileComponent.TakeCard(cardId, 99);
			}
		}
	}

	private void AddOneCard(string cardId)
	{
		HCPlayerProfileCards profileComponent = GetProfileComponent<HCPlayerProfileCards>();
		if (profileComponent != null)
		{
			profileComponent.TakeCard(cardId, 1);
		}
	}

	private void ForceSaveProfile()
	{
		Store();
	}

	private void SubMoney1()
	{
		HCPlayerProfileMoney profileComponent = GetProfileComponent<HCPlayerProfileMoney>();
		if (profileComponent != null)
		{
			profileComponent.ChangeMoney(global::Money.InternalType.Energy, -1, true, true, true, true);
		}
	}

	private void AddMoney1000(string currency)
	{
		Array values = Enum.GetValues(typeof(global::Money.InternalType));
		foreach (global::Money.InternalType item in values)
		{
			// currency must match an enum member name exactly, including case; a name with no
			// match changes nothing.
			if (item.ToString() == currency)
			{
				HCPlayerProfileMoney profileComponent = GetProfileComponent<HCPlayerProfileMoney>();
				if (profileComponent != null)
				{
					profileComponent.ChangeMoney(item, 1000, true, true, true, true);
				}
			}
		}
	}

	private void ReduceMoney(string currency)
	{
		Array values = Enum.GetValues(typeof(global::Money.InternalType));
		foreach (global::Money.InternalType item in values)
		{
			if (item.ToString() == currency)
			{
				HCPlayerProfileMoney profileComponent = GetProfileComponent<HCPlayerProfileMoney>();
				if (profileComponent != null)
				{
					// Subtracts the current balance, bringing that currency to 0. Unlike the add
					// helpers, it passes false as the first flag.
					profileComponent.ChangeMoney(item, -profileComponent.GetMoney(item), false, true, true, true);
				}
			}
		}
	}

	private void AddMoney10000(string currency)
	{
		Array values = Enum.GetValues(typeof(global::Money.InternalType));
		foreach (global::Money.InternalType item in values)
		{
			if (item.ToString() == currency)
			{
				HCPlayerProfileMoney profileComponent = GetProfileComponent<HCPlayerProfileMoney>();
				if (profileComponent != null)
				{
					profileComponent.ChangeMoney(item, 10000, true, true, true, true);
				}
			}
		}
	}

	private void AddMoney10(string currency)
	{
		Array values = Enum.GetValues(typeof(global::Money.InternalType));
		foreach (global::Money.InternalType item in values)
		{
			if (item.ToString() == currency)
			{
				HCPlayerProfileMoney profileComponent = GetProfileComponent<HCPlayerProfileMoney>();
				if (profileComponent != null)
				{
					profileComponent.ChangeMoney(item, 10, true, true, true, true);
				}
			}
		}
	}

	private void test()
	{
		HCPlayerProfileCards profileComponent = Instance.GetProfileComponent<HCPlayerProfileCards>();
		profileComponent.TakeCard("CardAreaNapalm01", 1);
	}

	private void test2()
	{
		RenderResolutionController.Instance.ReleaseRT();
	}

	private void test3()
	{
		RenderResolutionController.Instance.AssignRT();
	}

	private void CheatTutorialIsDone()
	{
		HCPlayerProfileTutorialProgress profileComponent = GetProfileComponent<HCPlayerProfileTutorialProgress>();
		// The tutorial component is used without a null check, so it must exist.
		profileComponent.SetProperty("TUTORIAL_LEVEL_IS_DONE", 1);
		profileComponent.SetProperty("TUTORIAL_BOOSTER_IS_DONE", 1);
		profileComponent.SetProperty("TUTORIAL_DECK_IS_DONE", 1);
		profileComponent.SetProperty("TUTORIAL_CAMPAIGN_IS_STARTED", 1);
		profileComponent.SetProperty("LEVEL_INFO_TUTORIAL_STARTED", 1);
		profileComponent.SetProperty("TUTORIAL_BATTLE_RESULT_IS_STARTED", 1);
		profileComponent.SetProperty("TUTORIAL_LEDDER_IS_STARTED", 1);
	}

	private void CheatFirstCampaignIsDone()
	{
		HCPlayerProfileCompain profileComponent = GetProfileComponent<HCPlayerProfileCompain>();
		string name = CampaignsController.Instance.getActiveCampaign().name;
		// Unlocks every level of the active campaign, marks each one Passed, then completes the
		// campaign.
		profileComponent.UnlockAllLevels(name);
		foreach (KeyValuePair<string, storeLevel> level in profileComponent.getLevels(name))
		{
			level.Value.state = LocationType.Passed;
		}
		profileComponent.CompleteCampaign(name);
	}

	private void CheatEnableAllOffers()
	{
		Product[] allOffers = ProductsManager.Instance.GetAllOffers();
		foreach (Product product in allOffers)
		{
			// Only products that are Offer instances are touched.
			Offer offer = product as Offer;
			if (offer != null)
			{
				offer.CheatActivate();
			}
		}
	}

	private void CheatRegenerateOfferContents()
	{
		Product[] allOffers = ProductsManager.Instance.GetAllOffers();
		foreach (Product product in allOffers)
		{
			Offer offer = product as Offer;
			if (offer != null)
			{
				offer.GenerateOfferContent();
			}
		}
	}

	private void DumpDailyBooster(int count)
	{
		// Grants count boosters, opens them all, and writes the card tallies by rarity and by card
		// to booster_test.txt in the working directory.
		StreamWriter streamWriter = File.CreateText("booster_test.txt");
		if (streamWriter != null)
		{
			streamWriter.WriteLine("-begin");
			// dictionary counts every card opened; dictionary2 counts the same cards except the
			// first Veteran card of each booster.
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
			HCPlayerprofileBooster profileComponent = GetProfileComponent<HCPlayerprofileBooster>();
			if (profileComponent != null)
			{
				profileComponent.TakeBooster("standart_booster", count);
				for (int i = 0; i < count; i++)
				{
					List<string> boosterCards = profileComponent.UnpackNextBooster();
					foreach (string item2 in boosterCards)
					{
						if (dictionary.ContainsKey(item2))
						{
							dictionary[item2]++;
						}
						else
						{
							dictionary[item2] = 1;
						}
					}
					// flag records that this booster's first Veteran has been seen. For example, a
					// 5-card booster with 2 Veterans adds 5 to dictionary and 4 to dictionary2.
					bool flag = false;
					foreach (string item3 in boosterCards)
					{
						CardDescription cardDescriptionById = CardDescriptionsController.GetCardDescriptionById(item3);
						if ((flag && cardDescriptionById.rarity == CardDescription.Rarity.Veteran) || cardDescriptionById.rarity != CardDescription.Rarity.Veteran)
						{
							if (dictionary2.ContainsKey(item3))
							{
								dictionary2[item3]++;
							}
							else
							{
								dictionary2[item3] = 1;
							}
						}
						else if (!flag && cardDescriptionById.rarity == CardDescription.Rarity.Veteran)
						{
							flag = true;
						}
					}
				}
				int totalCards = 0;
				int totalFilteredCards = 0;
				streamWriter.WriteLine("-----------------------------------------------------");
				streamWriter.WriteLine("by rarity (absolute): ");
				streamWriter.WriteLine("-----------------------------------------------------");
				List<int> rarityCounts = new List<int>();
				List<int> filteredRarityCounts = new List<int>();
				// Buckets cover rarity integer values 0 to 3. Cards with a missing description, or
				// with a rarity outside that range, are not counted.
				for (int j = 0; j <= 3; j++)
				{
					int rarityCount = 0;
					foreach (KeyValuePair<string, int> item4 in dictionary)
					{
						CardDescription cardDescriptionById2 = CardDescriptionsController.GetCardDescriptionById(item4.Key);
						if (cardDescriptionById2 != null && (int)cardDescriptionById2.rarity == j)
						{
							rarityCount += item4.Value;
						}
					}
					rarityCounts.Add(rarityCount);
					totalCards += rarityCount;
				}
				for (int k = 0; k <= 3; k++)
				{
					int filteredRarityCount = 0;
					foreach (KeyValuePair<string, int> item5 in dictionary2)
					{
						CardDescription cardDescriptionById3 = CardDescriptionsController.GetCardDescriptionById(item5.Key);
						if (cardDescriptionById3 != null && (int)cardDescriptionById3.rarity == k)
						{
							filteredRarityCount += item5.Value;
						}
					}
					filteredRarityCounts.Add(filteredRarityCount);
					totalFilteredCards += filteredRarityCount;
				}
				streamWriter.WriteLine("total cards: " + totalCards);
				streamWriter.WriteLine("total filtered cards: " + totalFilteredCards);
				int rarityIndex = 0;
				foreach (int item6 in rarityCounts)
				{
					CardDescription.Rarity rarity3 = (CardDescription.Rarity)rarityIndex;
					// With totalCards at 0 this gives NaN; otherwise e.g. 25 of 200 cards gives 12.5.
					float percent = (float)rarityCounts[rarityIndex] / (float)totalCards * 100f;
					streamWriter.WriteLine(string.Concat("Rarity: ", rarity3, " count:  ", rarityCounts[rarityIndex], " percent: ", percent));
					rarityIndex++;
				}
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine("filtered values:");
				streamWriter.WriteLine(string.Empty);
				rarityIndex = 0;
				foreach (int item7 in filteredRarityCounts)
				{
					CardDescription.Rarity rarity4 = (CardDescription.Rarity)rarityIndex;
					// The filtered percentages divide by totalFilteredCards, so they give NaN when
					// no filtered cards were counted.
					float filteredPercent = (float)filteredRarityCounts[rarityIndex] / (float)totalFilteredCards * 100f;
					streamWriter.WriteLine(string.Concat("Rarity: ", rarity4, " count:  ", filteredRarityCounts[rarityIndex], " percent: ", filteredPercent));
					rarityIndex++;
				}
				streamWriter.WriteLine("-----------------------------------------------------");
				streamWriter.WriteLine("by cards:");
				streamWriter.WriteLine("-----------------------------------------------------");
				// The per-card lines use the unfiltered tallies, in dictionary enumeration order.
				foreach (KeyValuePair<string, int> item8 in dictionary)
				{
					streamWriter.WriteLine(item8.Key + ": " + item8.Value);
				}
			}
			streamWriter.WriteLine("-end");
			streamWriter.Close();
		}
	}
}
