/*
 * Lazy process-wide holder of the core controllers. The first Instance access or Init call builds
 * them in a fixed order and seeds Unity's random generator from TimeUtils.GetTimeFromEpoch. DeInit
 * shuts part of them down, stores the player profile and clears the singleton, so the next access
 * rebuilds everything.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Utils.PushNotification;

public class GlobalControllers {

	// singleton

	static		private		GlobalControllers						_self;

	private 				NetworkController						networkController			= null;
	private 				ConnectionController					connectionController		= null;
	private					LevelLoadController						levelLoadController			= null;
	private					Game									game						= null;
	private					PersistentGUIController					persistentGUIController		= null;
	private					NetworkSubscriptionsController			networkSubscriptionsController = null;
	private					ConfiguratorController					configuratorController		= null;

	/// <summary>
	/// Every read calls Init, so the instance is created on first use and again after DeInit.
	/// </summary>
	static	public 			GlobalControllers						Instance 
	{
		get 
		{
			Init();
			return _self;
		}
	}

	private			bool										loggedToServer;
	public			bool 										LoggedToServer
	{
		get{
			return loggedToServer;
		}
		set{
			loggedToServer = value;
		}
	}

	private GlobalControllers() {
	}

	public static void Init() {
		if (_self == null) {
			_self = new GlobalControllers();
			_self.InitSelf();
		}
	}

	/// <summary>
	/// Needs a prior Init, since it dereferences _self; the profile is stored only when
	/// HCPlayerProfile.Instance evaluates true.
	/// </summary>
	public static void DeInit() {
		SingletonMonoBehaviour<PushNotificationController>.Instance.Deinit();
	
		if (HCPlayerProfile.Instance)
			HCPlayerProfile.Instance.Store();
		
		CardDescriptionsController.Deinit();
		_self.networkSubscriptionsController.Deinit();
		
		_self = null;
	} 

	private void InitSelf() {
		// Requires a GameObject named Game in the scene: NetworkController is taken from its
		// children and Game from the object itself.
		GameObject gameGameObject = GameObject.Find("Game");

		loggedToServer = false;
		
		networkSubscriptionsController = new NetworkSubscriptionsController();
		networkSubscriptionsController.Init();
		
		networkController = gameGameObject.GetComponentInChildren<NetworkController>();
		networkController.Init();

		connectionController = new ConnectionController();
		connectionController.Init();

		levelLoadController = new LevelLoadController();

		game = gameGameObject.GetComponent<Game>();

		persistentGUIController = new PersistentGUIController();
		persistentGUIController.Init();
		
		CardDescriptionsController.Init();
		
		SingletonMonoBehaviour<PushNotificationController>.Instance.Init();

		// Its constructor also replaces ConfiguratorController's static self.
		configuratorController = new ConfiguratorController();

		UnityEngine.Random.seed = TimeUtils.GetTimeFromEpoch();
	}

	public NetworkController NetworkController {

		get {
			return networkController;
		}
	}

	public ConnectionController ConnectionController {
		
		get {
			return connectionController;
		}
	}

	public LevelLoadController LevelLoadController {
		
		get {
			return levelLoadController;
		}
	}

	public ConfiguratorController ConfiguratorController {
		
		get {
			return configuratorController;
		}
	}

	public Game Game {
		
		get {
			return game;
		}
	}

	public PersistentGUIController PersistentGUIController {

		get {
			return persistentGUIController;
		}
	}

	public NetworkSubscriptionsController NetworkSubscriptionsController {
		
		get {
			return networkSubscriptionsController;
		}
	}

}
