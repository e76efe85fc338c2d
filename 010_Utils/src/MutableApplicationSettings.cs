/*
 * Holds runtime-changeable settings on a scene component and exposes the first such component
 * through a static Instance backed by a WeakReference. Start refreshes that reference and marks
 * the settings initialized only when HCSDKWrapper reports it is ready.
 */
using System;

using UnityEngine;

public class MutableApplicationSettings : MonoBehaviour
{
    public bool permanentHealth = false;
    
    private static WeakReference instance;
    
    #region Singleton Pattern

    	/// <summary>
    	/// A lookup happens only while the field is null. Once set, the same WeakReference is
    	/// returned, and its Target is null when no component was found.
    	/// </summary>
    	public static MutableApplicationSettings Instance
	    {
	        get
	        {
	        	if (instance == null)
	        	{
            		InitSingleton();				
	        	}
	        	
	            return instance.Target as MutableApplicationSettings;
	        }
	    }
	    
		private static void InitSingleton()
	    {
	        MutableApplicationSettings ins = FindObjectOfType<MutableApplicationSettings>();
	        instance = new WeakReference(ins);
	    }
	
    #endregion

    public bool Initialized { get; private set; }

    void Start()
    {
		Initialized = false;	
		
		//init singleton
		InitSingleton();
		
		TryToInit();
    }

    private void TryToInit()
    {
		// Init runs only if the SDK is ready at Start. Otherwise Initialized stays false, because
		// TryToInit is called only from Start here.
		if (HCSDKWrapper.IsReady())
		{
			Init();
		}
    }

    private void Init()
    {
    	Initialized = true;
        LoadData();
    }

    private void LoadData()
    {
		
    }

	public void SaveData()
	{
		if (Initialized){
		}
	}
			
}
