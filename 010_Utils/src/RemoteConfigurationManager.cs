/*
 * Loads an encrypted configuration blob, either from a streaming-assets file or over HTTP,
 * decrypts it into RemoteConfigurationCore and refetches it periodically. Update drives a state
 * machine. Each ProcessX method runs every frame for its state and decides when to move on, while
 * each SwitchToX method sets the state with its bookkeeping of request, timestamp and failure
 * count. A success schedules the next fetch after delayBetweenRequests. A failure retries after
 * delayBetweenAttempts until maxFailedAttemptsCount consecutive failures reach FatalFail, which
 * does nothing further.
 */
using System;
using System.IO;
using UnityEngine;

public class RemoteConfigurationManager : MonoBehaviour
{
	private const string localFilePathName = "Test.enc";
	
	private static WeakReference self;
	
	[SerializeField]
	private float delayBetweenRequests;
	
	[SerializeField]
	private float delayBetweenAttempts;
	
	[SerializeField]
	private int maxFailedAttemptsCount;
	
	[SerializeField]
	private bool tryLocalFileFirst;
	
	[SerializeField]
	private bool enableUnderEditor;
	
	private string remoteFileAddress = "http://res.talrinix.example/res/game_files/wip/Config.enc";
	
	private WWW currentRequest;
	
	private float lastEventTime = -1;
	
	private int failuresCount;
	
	private State state;
	
	/// <summary>
	/// Yields the most recently awakened instance while it lives, otherwise null. OnDestroy drops
	/// the reference only when it points at the object being destroyed.
	/// </summary>
	public static RemoteConfigurationManager Instance
	{
		get
		{
			if ((self != null) && self.IsAlive)
			{
				return self.Target as RemoteConfigurationManager;
			}
			return null;
		}
	}
	
	private void Awake()
	{
		self = new WeakReference(this);
		DontDestroyOnLoad(gameObject);
		// Awake runs before Start, so the cache is wired into the core before the first load.
		RemoteConfigurationCore.Instance.RcCache = GetComponent<RemoteConfigurationCache>();
	}
	
	void OnDestroy()
	{
		if (self != null) 
		{
			if (!self.IsAlive || (self.IsAlive && self.Target == this))
				{
				self = null;
			}
		}
	}
	
	private void Start()
	{
		SwitchToState(State.New);
	}
	
	private void Update()
	{
		ProcessState();
	}
	
	private void ProcessState()
	{
		switch (state)
		{
			case State.New: ProcessNew();               return; 
			case State.Succeeded: ProcessSucceeded();   return; 
			case State.Failed: ProcessFailed();         return; 
			case State.WaitingForWWW: ProcessWaitingForWWW(); return; 
			case State.LocalFail: ProcessLocalFail(); return; 
			case State.FatalFail: ProcessFatalFail(); return; 
		}
	}
	
	private void ProcessNew()
	{
		// check in local, then run web request if needed
		// if we can't read data from local file, we'll try to load it from the internet
		if (tryLocalFileFirst)
		{
			LoadFromLocalSource();
		}
		else
		{
			LoadFromRemoteSource();
		}
	}
	
	private void ProcessSucceeded()
	{
		// check if some time is past
		// switch to new state in such case
		if (Time.realtimeSinceStartup - lastEventTime >= delayBetweenRequests)
		{
			LoadFromRemoteSource();
		}
	}
	
	private void ProcessFailed()
	{
		// check if some time is past
		// switch to new state in such case
		if (Time.realtimeSinceStartup - lastEventTime >= delayBetweenAttempts)
		{
			LoadFromRemoteSource();
		}
	}
	
	private void ProcessWaitingForWWW()
	{
		// The request is only inspected once isDone. Decryption or parsing exceptions count as
		// failures, just like transport errors.
		if (currentRequest.isDone)
		{
			if (String.IsNullOrEmpty(currentRequest.error))
			{
				// there's no error, process the configuration
				try
				{
					var encDec = EncryptionFactory.GetDecryptor(true, true);
					encDec.SetInputData(currentRequest.bytes);
					var data = encDec.Process();
					// If decryption throws, Clear is never reached and the previously loaded
					// configuration stays.
					RemoteConfigurationCore.Instance.Clear();
					RemoteConfigurationCore.Instance.LoadFromArrays(data);
					SwitchToState(State.Succeeded);
				}
				catch(Exception ex)
				{
					DebugExtension.LogError(ex);
					SwitchToState(State.Failed);
				}
			}
			else
			{
				// there's error
				SwitchToState(State.Failed);
			}
		}
	}
	
	private void ProcessLocalFail()
	{
		LoadFromRemoteSource();
	}
	
	private void ProcessFatalFail()
	{
		// nothing to do here
	}
	
	private void SwitchToState(State newState)
	{
		switch (newState)
		{
			case State.New: SwitchToNew();                        return;
			case State.Succeeded: SwitchToSucceeded();            return;
			case State.Failed: SwitchToFailed();                  return;
			case State.WaitingForWWW: SwitchToWaitingForWWW();    return;
			case State.LocalFail: SwitchToLocalFail();            return;
			case State.FatalFail: SwitchToFatalFail();            return;
		}
	}
	
	private void SwitchToNew()
	{
		state = State.New;
	}
	
	private void SwitchToSucceeded()
	{
		state = State.Succeeded;
		currentRequest = null;
		lastEventTime = Time.realtimeSinceStartup;
		failuresCount = 0;
		RemoteConfigurationCore.Instance.ClearCache();
	}
	
	/// <summary>
	/// Example with a limit of 3: the third failure in a row moves to FatalFail, and any success
	/// resets the count to 0. A limit of 0 or below makes the first failure fatal.
	/// </summary>
	private void SwitchToFailed()
	{
		state = State.Failed;
		currentRequest = null;
		lastEventTime = Time.realtimeSinceStartup;
		failuresCount++;
		
		if (failuresCount >= maxFailedAttemptsCount)
		{
			SwitchToState(State.FatalFail);
		}
	}
	
	private void SwitchToWaitingForWWW()
	{
		state = State.WaitingForWWW;
	}
	
	private void SwitchToLocalFail()
	{
		state = State.LocalFail;
	}
	
	private void SwitchToFatalFail()
	{
		state = State.FatalFail;
		currentRequest = null;
	}
	
	/// <summary>
	/// A missing or unreadable file, or a decryption error, leads to LocalFail, whose next frame
	/// starts a remote request.
	/// </summary>
	private void LoadFromLocalSource()
	{
		if(Application.isEditor && !enableUnderEditor)
			return;
		
		var combinedPath = Path.Combine(Application.streamingAssetsPath, localFilePathName);
		FileStream fileStream = null;
		
		try
		{
			fileStream = new FileStream(combinedPath, FileMode.Open, FileAccess.Read);
			byte[] result;
			
			// dispose reader after finish
			using (var binaryReader = new BinaryReader(fileStream))
			{
				result = binaryReader.ReadBytes((int)fileStream.Length);
			}
			
			var encDec = EncryptionFactory.GetDecryptor(true, true);
			encDec.SetInputData(result);
			var data = encDec.Process();
			RemoteConfigurationCore.Instance.Clear();
			RemoteConfigurationCore.Instance.LoadFromArrays(data);
			SwitchToState(State.Succeeded);
		}
		catch (Exception ex)
		{
			DebugExtension.LogError(ex);
			SwitchToState(State.LocalFail);
		}
		
		// dispose the stream after finish
		if (fileStream != null)
		{
			fileStream.Close();
		}
	}
	
	private void LoadFromRemoteSource()
	{
		// In the editor with enableUnderEditor off, nothing is requested and the state is left as
		// it was.
		if(Application.isEditor && !enableUnderEditor)
			return;
		
		// create request and switch to state
		currentRequest = new WWW(remoteFileAddress);
		SwitchToState(State.WaitingForWWW);
	}
	
	private enum State
	{
		New = 0,
		
		Succeeded,
		Failed,
		
		WaitingForWWW,
		
		LocalFail,
		FatalFail
		
	}
}
