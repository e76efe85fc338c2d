/*
 * Persistent state machine that loads a scene asynchronously and hands control to it. It starts
 * idle, requests the scene named by the level load controller, polls the load each frame, then
 * calls MyLoadScene on the named start object's BaseScene, destroys itself and notifies the level
 * load and SDK draw controllers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour 
{
    /// <summary>
    /// Starts at idle, the enum's first value, so the first Update begins loading.
    /// </summary>
    LoadingScreenState mState;
    string mStartObject;
    AsyncOperation mLoadAsyncObject;
	
    void Start() 
    {
        GlobalControllers.Instance.PersistentGUIController.HideWaitScreen();
        // Must outlive the scene switch it triggers, or its Update would stop before the load
        // completes.
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    void Update() 
    {
        switch (mState)
        {
            case LoadingScreenState.idle:
                // Начинаем загрузку указанного уровня и переходим в состояние загрузки           
                LoadLevel( GlobalControllers.Instance.LevelLoadController.SceneName, GlobalControllers.Instance.LevelLoadController.GameWorldName);
                break;
            case LoadingScreenState.loading:
                    // Polled each frame; the operation is dropped once it is done.
                    if (mLoadAsyncObject.isDone)
                    {
                        SwitchState(LoadingScreenState.finish);
                        mLoadAsyncObject = null; 
                    }
                break;
            case LoadingScreenState.finish:
                {
                    // The start object is looked up by name in the new scene; if it is missing or
                    // has no BaseScene, loading still completes.
                    GameObject go = GameObject.Find(mStartObject);
                    if (go)
                    {
                        BaseScene sc = go.GetComponent<BaseScene>();
                        if (sc)
                        {
                            sc.MyLoadScene();
                        }
                    }
                    SwitchState(LoadingScreenState.finished);

                }
				// Destruction is deferred to the end of the frame, so the notifications below
				// still run.
				KillSelf();
				
				GlobalControllers.Instance.LevelLoadController.FinishLevelLoading();
                SingletonMonoBehaviour<HCSDKDrawController>.Instance.LevelLoaded();
                break;
            case LoadingScreenState.finished:
                
                break;
            case LoadingScreenState.error:
                
                break;
        }
                
                                
        
    }
    enum LoadingScreenState
    {
        idle,
        loading,
        error,
        finish,
        finished
    }

    public void LoadLevel(string LevelName, string StartObject)
    {
        DebugExtension.Log(">>>>>>>>>>>>>> LoadLevel: " + LevelName + "; Start Object: " + StartObject);
        mStartObject = StartObject;
        mLoadAsyncObject = SceneManager.LoadSceneAsync(LevelName);

        // If LoadSceneAsync returns null the state stays idle and the next Update tries again.
        if (mLoadAsyncObject != null)
        {
            SwitchState(LoadingScreenState.loading);
        }
    }
    
    void OffState(LoadingScreenState NewState)
    {
        switch (mState)
        {
            case LoadingScreenState.idle:
                
                break;
            case LoadingScreenState.loading:
                
                break;
            case LoadingScreenState.finish:
                
                break;
            case LoadingScreenState.finished:
                
                break;
            case LoadingScreenState.error:
                
                break;
        }
    }

    void OnState(LoadingScreenState NewState)
    {
        switch (NewState)
        {
            case LoadingScreenState.idle:
                
                break;
            case LoadingScreenState.loading:
                
                break;
            case LoadingScreenState.finish:
                
                break;
            case LoadingScreenState.finished:
                
                break;
            case LoadingScreenState.error:
                
                break;
        }
    }

    void SwitchState(LoadingScreenState NewState)
    {
        // Switching to the current state does nothing; otherwise the old state's exit hook runs
        // before the new state's entry hook.
        if (NewState != mState)
        {
            OffState(mState);
            OnState(NewState);
            mState = NewState;
        }
    }

    void KillSelf()
    {
        DestroyObject(this.gameObject);
    }
}
