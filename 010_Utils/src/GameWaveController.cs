/*
 * Drives timed unit waves for the delivery bases on the map. Init resolves a wave description and
 * a limitation set from WaveController, falling back to default IDs. It binds both to players and
 * their buildings by name and arms the timer of the first timeline step. Update then alternates
 * two phases. While idle, it ticks the timer, and once the timer fires and every base is
 * order-free, ApplyWave orders the current step's flows. While in progress, it waits for all bases
 * to be ready, starts the wave, advances the step and arms the next timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameWaveController {

	/// <summary>
	/// One delivery building, with its owner and the flows of the descriptor that named it.
	/// </summary>
	class HCBaseDesc {
		public Player player;
		public DeliveryBaseObject deliveryObject;
		public List <WaveController.HCFlow> flows;
	}

	/// <summary>
	/// A limitation bound to a player; a null deliveryBase means the limit counts all of the
	/// player's units.
	/// </summary>
	class HCLimitationDescEx{
		public Player player;
		public DeliveryBaseObject deliveryBase;
		public WaveController.HCLimitationDesc desc;
	}

	private WaveController.HCWaveDesc waveDesc;
	private string timePoint;
	private int currentStep;
	private float globalTime;

	private FixedDelayProcessor nextWaveTimer;
	private List<HCBaseDesc> deliveryObjects;
	private bool waveInProgress;

	List <HCLimitationDescEx> limitations;

	public GameWaveController(){
	}

	public void Init (string wavesID, string limitationId) {
		DebugExtension.Log("Init waves group: " + wavesID + ", with limitations: " + limitationId);

		deliveryObjects = new List<HCBaseDesc> ();
		waveInProgress = false;

		// Set the waves and limitations configurations
		waveDesc = WaveController.GetInstance ().GetWave (wavesID);
		if (waveDesc == null) {
			waveDesc = WaveController.GetInstance ().GetWave (ApplicationSettings.defaultWavesID);
		} 

		List<WaveController.HCLimitationDesc> limitationsDesc = WaveController.GetInstance ().GetLimitations (limitationId);
		if (limitationsDesc == null) {
			limitationsDesc = WaveController.GetInstance().GetLimitations(ApplicationSettings.defaultLimitationID);
		}

		globalTime = 0.0f;
		currentStep = 0;

		// Set limitations
		limitations = new List<HCLimitationDescEx>();
		foreach(WaveController.HCLimitationDesc ld in limitationsDesc){
			// Players are matched by comparing the configured string with each PlayerID enum name;
			// players that don't exist are skipped.
			for (int id = 0; id <= ((int)StaticGameObject.PlayerID.PIDCount); id++){
				StaticGameObject.PlayerID pid = (StaticGameObject.PlayerID)id;
				if (ld.player_id == pid.ToString()){
					HCLimitationDescEx hcDescEx = new HCLimitationDescEx();
					hcDescEx.player = BattleControllers.GetPlayersController().GetPlayerById(id);
					if (hcDescEx.player == null){
						continue;
					}
					hcDescEx.desc = ld;

					List<StaticGameObject> buildings = hcDescEx.player.GetBuildingsOnMap();
					// If several buildings match the name, the last DeliveryBaseObject found wins;
					// with none, deliveryBase stays null.
					foreach(ObvoNexGameObject b in buildings){
						if ((b).name == ld.delivery_object_units){
							DeliveryBaseObject dBase = b as DeliveryBaseObject;
							if (dBase != null){
								hcDescEx.deliveryBase = dBase;
							}
						}
					}
					limitations.Add(hcDescEx);
				}
			}
		}

		// Set delivery bases
		for (int i = 0; i < waveDesc.descriptor.Count; i++) {
			// Unlike limitations, every matching building gets its own entry, and these entries
			// share the descriptor's flows list.
			for (int id = 0; id <= ((int)StaticGameObject.PlayerID.PIDCount); id++){
				StaticGameObject.PlayerID pid = (StaticGameObject.PlayerID)id;
				if (waveDesc.descriptor[i].player_id == pid.ToString()){
					Player p = BattleControllers.GetPlayersController().GetPlayerById(id);
					if (p != null){
						List<StaticGameObject> buildings = p.GetBuildingsOnMap();

						foreach(ObvoNexGameObject b in buildings){
							if ((b).name == waveDesc.descriptor[i].delivery_object){
								DeliveryBaseObject dBase = b as DeliveryBaseObject;
								if (dBase != null){
									HCBaseDesc bDesc = new HCBaseDesc();
									bDesc.player = p;
									bDesc.deliveryObject = dBase;
									bDesc.flows = waveDesc.descriptor[i].flows;
									deliveryObjects.Add(bDesc);
								}
							}
						}
					}
				}
			}
		}

		// Update uses the nextWaveTimer made here, so Init must run first and the timeline needs
		// at least one step.
		PrepareWave ();
	}

	private WaveController.HCWaveTimeLine GetNextPoint() {
		WaveController.HCWaveTimeLine retVal = null;
		return retVal;
	}

	private bool CheckPoint() {
		bool retVal = false;
		return retVal;
	}

	public void DeInit(){
	}

	/// <summary>
	/// All bases must be order-free; with no bases the result is true.
	/// </summary>
	private bool CheckBasesOrderFree() {
		bool result = true;
		for (int i = 0; i < deliveryObjects.Count; i++) {
			result = result && deliveryObjects[i].deliveryObject.IsOrderFree ();
		}
		return result;
	}

	/// <summary>
	/// Returns the timer's DelayRest when dbo's name equals the delivery_object of a descriptor
	/// whose player_id names a PlayerID, otherwise 0. It is also 0 for a null dbo or once the
	/// timeline is exhausted.
	/// </summary>
	public float GetTimeToNextWave(DeliveryBaseObject dbo) {
		float retVal = 0.0f;

		if (dbo != null && waveDesc.timeLine.Count > currentStep) {
			string crntLabel = waveDesc.timeLine [currentStep].label;

			for (int i = 0; i < waveDesc.descriptor.Count; i++) {
				int id = dbo.GetOwner ().GetId ();
				for (int pidi = 0; pidi <= ((int)StaticGameObject.PlayerID.PIDCount); pidi++){
					StaticGameObject.PlayerID pid = (StaticGameObject.PlayerID)pidi;
					if (waveDesc.descriptor[i].player_id == pid.ToString() && 
					    (dbo).name == waveDesc.descriptor[i].delivery_object){
						retVal = nextWaveTimer.DelayRest;
					}
				}
			}
		}

		return retVal;
	}
	


	public void Update(float deltaTime) {
		if (waveInProgress) {
			bool result = true;
			for (int i = 0; i < deliveryObjects.Count; i++) {
				result = result && deliveryObjects [i].deliveryObject.IsWaveReady ();
			}

			if (result == true){
				for (int i = 0; i < deliveryObjects.Count; i++) {
					deliveryObjects[i].deliveryObject.StartWave();
				}
				waveInProgress = false;
				// The step advances before PrepareWave, so the new timer uses the next step's
				// time.
				SetNextWave();

				PrepareWave ();
			}
		} else {
			nextWaveTimer.FixedUpdate();
			
			// The timer firing isn't enough: bases still busy with orders delay the wave while the
			// timer keeps ticking.
			if (nextWaveTimer.Check(false) && CheckBasesOrderFree()) {
				ApplyWave();
				waveInProgress = true;
			}

		}
	}

	public bool IsWaveInProgress () {
		return waveInProgress;
	}

	public float GetTimeToNextWave(){
		return nextWaveTimer.TimeLeft ();
	}

	/// <summary>
	/// A step with a loop label jumps to the last timeline entry carrying that label; otherwise the
	/// step advances by one. Example: with labels a, b, c and c.loop = b, after c the step returns
	/// to 1, so b and c repeat. An unmatched loop label leaves the step unchanged.
	/// </summary>
	private void SetNextWave(){
		if (waveDesc.timeLine.Count > currentStep) {
			if (waveDesc.timeLine [currentStep].loop.Length > 0) {
				string loopLabel = waveDesc.timeLine [currentStep].loop;
				for (int i = 0; i < waveDesc.timeLine.Count; i++) {
					if (loopLabel == waveDesc.timeLine [i].label) {
						currentStep = i;
					}
				}
			} else {
				currentStep++;
			}
		}
	}

	private void PrepareWave() {	
		// Past the end of the timeline no new timer is made, and the previous one stays.
		if (waveDesc.timeLine.Count > currentStep) {
			nextWaveTimer = new FixedDelayProcessor(waveDesc.timeLine [currentStep].time);
			nextWaveTimer.Reset();
		}
	}

	/// <summary>
	/// Rejects when any limitation for this player is reached. Without a base, it compares the
	/// player's total units on the map; with a base, it compares units of this type, and only when
	/// baseObj is that base. Example: limit_value 10 with 10 units gives false, with 9 units gives
	/// true.
	/// </summary>
	private bool CheckLimitation(Player player, DeliveryBaseObject baseObj, UnitType unitType, int count) {
		bool result = true;

		foreach(HCLimitationDescEx limitation in limitations){
			if (limitation.player == player){
				if (!limitation.deliveryBase){
					int cnt = player.GetUnitsOnMapCnt();
					if (cnt >= limitation.desc.limit_value){
						result = false;
					}
				}else{
					if (baseObj == limitation.deliveryBase){
						if (player.GetUnitsCountOnMap(unitType) >= limitation.desc.limit_value){
							result = false;
						}
					}
				}
			}
		}

		return result;
	}

	private void ApplyWave() {
		if (waveDesc.timeLine.Count > currentStep) {
			string crntLabel = waveDesc.timeLine [currentStep].label;
			DebugExtension.Log("GameWaveController apply flow: " + waveDesc.timeLine [currentStep].label);

			foreach (HCBaseDesc db in deliveryObjects) {
				foreach(WaveController.HCFlow hcflow in db.flows){
					// Only flows labelled like the current step are spawned, and each is checked
					// against the limits first.
					if (hcflow.label == crntLabel) {
						UnitType hcUnitType = GameOptions.GetInstance ().GetUnitTypeIdByString (hcflow.unit);
						if (CheckLimitation(db.deliveryObject.GetOwner(), db.deliveryObject, hcUnitType, hcflow.count)){
							db.deliveryObject.GenerateWave (hcUnitType, hcflow.count);
						}
					}
				}
			}
		}
	}
	
}
