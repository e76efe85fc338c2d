/*
 * Sets up the persistent game root. Start keeps this object, the splash object and the persistent
 * UI canvas alive across scene loads, shows the starting wait screen and calls LoadStartScene. A
 * connection status change unsubscribes its handler and loads the login screen level. Quitting
 * unsubscribes and tears down the global controllers.
 */
using UnityEngine;
using System;
//---------------------------------------------------------
public class Game : MonoBehaviour
{
    private GameObject splashToDestroy;
    //---------------------------------------------------------
    void Start()
    {
        GlobalControllers.Instance.ConnectionController.ConnectionStatusChangedObserver.Subscribe(OnConnectionStatusChanged);
        DontDestroyOnLoad(this);

        splashToDestroy = GameObject.Find("HCLogo");
        DontDestroyOnLoad(splashToDestroy);

        GameObject gameUICanvas = GameObject.Find("PersistentUICanvas");
        if (gameUICanvas == null)
        {
            // Thrown after the splash has already been marked to persist, so a missing canvas
            // leaves the wait screen unshown and LoadStartScene uncalled.
            throw new Exception("PersistentUICanvas object not found in scene Game");
        }
        DontDestroyOnLoad(gameUICanvas);
        GlobalControllers.Instance.PersistentGUIController.ShowWaitScreen("ID_STARTING");
        LoadStartScene();
	}
    //---------------------------------------------------------
    void LoadStartScene()
    {
        // Removes the connection handler subscribed in Start.
        GlobalControllers.Instance.ConnectionController.ConnectionStatusChangedObserver.UnSubscribe(OnConnectionStatusChanged);
    }
    //---------------------------------------------------------
    void OnDestroy()
    {
    }
    //---------------------------------------------------------
    void OnApplicationQuit()
    {
        // The handler is removed before DeInit tears the global controllers down.
        GlobalControllers.Instance.ConnectionController.ConnectionStatusChangedObserver.UnSubscribe(OnConnectionStatusChanged);
        GlobalControllers.DeInit();
    }
    //---------------------------------------------------------
    void OnConnectionStatusChanged()
    {
        // Start login screen controller
        GlobalControllers.Instance.ConnectionController.ConnectionStatusChangedObserver.UnSubscribe(OnConnectionStatusChanged);
        GlobalControllers.Instance.LevelLoadController.LoadLevel("LoginScreen", "LoginScreenController", string.Empty);
	}

    public void DestroySplashes()
    {
        // Destroys the splash found in Start, which otherwise persists across scene loads.
        GameObject.DestroyObject(splashToDestroy);
    }
}
//---------------------------------------------------------
