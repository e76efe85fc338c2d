/*
 * Loads wave and limitation configs from an XML file and serves them by ID. Start registers the
 * static instance and calls Init. Init parses each wave node into timeline steps and per-player
 * descriptors with flows, and each limitations node into a list of per-player limits. It does this
 * through enumerator callbacks that each fill the list or dictionary passed as user_data.
 * GameWaveController reads the results through GetInstance, GetWave and GetLimitations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaveController : MonoBehaviour {

	public HCString configName;
	
	/// <summary>
	/// A flow spawns count units of the named unit type when the timeline reaches its label.
	/// </summary>
	public class HCFlow {
		public string label;
		public string unit;
		public int count;
	}

	public class HCWaveConfigurator {
		public string player_id;
		public string delivery_object;
		public List<HCFlow> flows;
	}

	/// <summary>
	/// One timer step: time feeds the wave timer, label selects the flows, and a non-empty loop
	/// names the step to jump to afterwards.
	/// </summary>
	public class HCWaveTimeLine {
		public float time;
		public string label;
		public string loop;
	}

	public class HCWaveDesc{
		public string id;
		public List<HCWaveTimeLine> timeLine;
		public List<HCWaveConfigurator> descriptor;
	}

	public class HCLimitationDesc{
		public string player_id;
		public string delivery_object_units;
		public int limit_value;
	}

	private Dictionary <string, HCWaveDesc> waves;
	private Dictionary <string, List<HCLimitationDesc>> limitations;

	private static WaveController self;

	public WaveController(){
	}

	/// <summary>
	/// Returns null until Start has run.
	/// </summary>
	public static WaveController GetInstance() {
		return self;
	}

	private void  Start()
	{
		self = this;
		
		Init();
	}

	private void TLEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		float time = 0.0f;
		string label = string.Empty;

		List<HCWaveTimeLine> crntTimeLines = user_data as List<HCWaveTimeLine>;

		// Entries lacking time or label are dropped; loop is optional, and an empty loop means
		// advance to the next step.
		if (sender.GetValue (xml_node, "time", ref time) &&
			sender.GetValue (xml_node, "label", ref label)) {
			HCWaveTimeLine twaveTimeLine = new HCWaveTimeLine();
			twaveTimeLine.time = time;
			twaveTimeLine.label = label;
			twaveTimeLine.loop = string.Empty;
			sender.GetValue (xml_node, "loop", ref twaveTimeLine.loop);

			crntTimeLines.Add(twaveTimeLine);		
		}
	}

	private void FlowEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		List<HCFlow> crntFlows = user_data as List<HCFlow>;

		string sUnit = string.Empty;
		string sLabel = string.Empty;
		int iCount = 0;
		
		// A flow needs all of label, unit and count; otherwise it is skipped.
		if (sender.GetValue (xml_node, "label", ref sLabel) &&
			sender.GetValue (xml_node, "unit", ref sUnit) &&
			sender.GetValue (xml_node, "count", ref iCount)) {

			HCFlow nFlow = new HCFlow ();
			nFlow.label = sLabel;
			nFlow.unit = sUnit;
			nFlow.count = iCount;
			
			crntFlows.Add (nFlow);
		}
	}
	
	private void DescEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		string player_id = string.Empty;
		string delivery_object = string.Empty;

		List<HCWaveConfigurator> crntDescriptor = user_data as List<HCWaveConfigurator>;
		
		if (sender.GetValue (xml_node, "player_id", ref player_id) &&
		    sender.GetValue (xml_node, "delivery_object", ref delivery_object) &&
		    crntDescriptor != null) {

			HCWaveConfigurator nDescriptor = new HCWaveConfigurator ();
			nDescriptor.flows = new List<HCFlow> ();

			nDescriptor.player_id = player_id;
			nDescriptor.delivery_object = delivery_object;

			// Flow nodes under this desc node fill its own flows list.
			sender.EnumirateNodes ("flow", FlowEnumerator, xml_node, nDescriptor.flows);
			crntDescriptor.Add(nDescriptor);
		}
	}

	private void WaveEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		HCWaveDesc crntWave = new HCWaveDesc ();
		Dictionary <string, HCWaveDesc> crntWaves = user_data as Dictionary <string, HCWaveDesc>;

		string id = string.Empty;

		if (sender.GetValue (xml_node, "id", ref id) &&
		    crntWaves != null) {
			crntWave.id = id;
			crntWave.timeLine = new List<HCWaveTimeLine>();
			crntWave.descriptor = new List<HCWaveConfigurator>();

			sender.EnumirateNodes("timeline", TLEnumerator, xml_node, crntWave.timeLine);
			sender.EnumirateNodes("desc", DescEnumerator, xml_node, crntWave.descriptor);

			// Add throws if two waves share an id.
			crntWaves.Add(id, crntWave);
		}
	}

	public HCWaveDesc GetWave(string id) {
		HCWaveDesc retVal = null;
		// Requires a loaded config, since waves is created only when the file opens; unknown ids
		// give null.
		waves.TryGetValue (id, out retVal);

		return retVal;
	}

	private void BoundEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		string player_id = string.Empty;
		string delivery_object = string.Empty;
		int limit_value = 0;

		// delivery_object_units is optional; without it the limit gets an empty string, which
		// binds to no base unless a building has an empty name.
		sender.GetValue (xml_node, "delivery_object_units", ref delivery_object);

		List<HCLimitationDesc> crntLimitations = user_data as List<HCLimitationDesc>;
		
		if (sender.GetValue (xml_node, "player_id", ref player_id) &&
			sender.GetValue (xml_node, "limit_value", ref limit_value) &&
			crntLimitations != null) {
			
			HCLimitationDesc nLimitationDesc = new HCLimitationDesc ();
			
			nLimitationDesc.player_id = player_id;
			nLimitationDesc.delivery_object_units = delivery_object;
			nLimitationDesc.limit_value = limit_value;
			
			crntLimitations.Add(nLimitationDesc);
		}
	}

	private void LimitationEnumerator(HCXMLParser sender, object xml_node, object user_data) {
		Dictionary <string, List<HCLimitationDesc>> crntLimitations = user_data as Dictionary <string, List<HCLimitationDesc>>;
		
		string id = string.Empty;
		
		if (sender.GetValue (xml_node, "id", ref id) &&
		    crntLimitations != null) {
			
			List<HCLimitationDesc> nBounds = new List<HCLimitationDesc>();
			sender.EnumirateNodes("limits", BoundEnumerator, xml_node, nBounds);

			// Indexer assignment: a later limitations node with the same id replaces the earlier
			// one.
			crntLimitations[id] = nBounds;
		}
	}
	
	public void Init () {
		// If the document can't be created, waves and limitations stay null.
		HCXMLParser config = HCXMLParser.CreateDocument ("/Configs/" + configName + ".xml");
		
		if (config != null) {
			waves = new Dictionary<string, HCWaveDesc>();
			limitations = new Dictionary<string, List<HCLimitationDesc>>();

			config.EnumirateNodes ("wave", WaveEnumerator, null, waves);
			config.EnumirateNodes ("limitations", LimitationEnumerator, null, limitations);

			DebugExtension.Log("waves " + waves.Count);
		}
	}

	public List<HCLimitationDesc> GetLimitations(string limitId) {
		List<HCLimitationDesc> retVal = null;
		// Unknown ids log and return null, which GameWaveController.Init replaces with the default
		// limitation set.
		if (limitations.ContainsKey (limitId)) {
			retVal = limitations [limitId];
		} else {
			DebugExtension.Log("Limitation ID not defined");
		}
		return retVal;
	}
}
