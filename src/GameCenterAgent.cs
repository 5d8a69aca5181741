using UnityEngine;

// GameCenterAgent manages the activation and deactivation of the GameCenterEventListener
// and GCManager components. Both GameCenterEventListener and GCManager components will be
// created in the game but neither of them will be active unless Game Center has been
// activated.

public class GameCenterAgent : MonoBehaviour
{
	
	// These are the states that were edited in the scene
	
	public GameCenterEventListener eventListener;
	public GCManager gcManager;
	
	// The rest are scripted
	
	bool hasConnectedGameCenter;
	bool wasGameCenterConnectCancelled;
	bool hasAttemptedToConnect;
	string hasConnectedGameCenterString = "hasConnectedGameCenter";
	
	
	// Instance
	
	static GameCenterAgent mInstance = null;
	public static GameCenterAgent instance
	{
		get
		{
			return mInstance;
		}
	}
	
	
	// Initialization, this should always be called
	
	void Awake()
	{
		// A second agent destroys its own GameObject so that the static instance keeps pointing at
		// the first.
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of GameCenterAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
		}
		else
		{
			mInstance = this;
			
			if (PlayerPrefs.HasKey(hasConnectedGameCenterString)) 
			{
				hasConnectedGameCenter = (PlayerPrefs.GetInt(hasConnectedGameCenterString) == 1);
			} 
			else 
			{
				hasConnectedGameCenter = false;
				PlayerPrefs.SetInt(hasConnectedGameCenterString, 0);
			}
			
			ResetGameCenterConnectCancelled();
		}
	}
	
	
	// Start after Awake, this should always be called
	
	void Start()
	{
		// Start runs after every Awake, so both agents are set up before the components are
		// enabled on a saved connection.
		if (hasConnectedGameCenter)
		{
			ActivateGameCenter();
		}
	}
	
	public static void GameCenterConnectCancelled()
	{
		if (instance)
		{
			instance.wasGameCenterConnectCancelled = true;
		}
	}
	
	/// <summary>
	/// Reports whether the last connect attempt was cancelled; with no agent in the scene it
	/// answers false.
	/// </summary>
	public static bool GetGameCenterConnectedCancelled()
	{
		if (instance)
		{
			return instance.wasGameCenterConnectCancelled;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Also run from Awake, after mInstance is set, so every launch starts with the cancelled flag
	/// cleared.
	/// </summary>
	public static void ResetGameCenterConnectCancelled()
	{
		if (instance)
		{
			instance.wasGameCenterConnectCancelled = false;
		}
	}
	
	public static bool GetHasConnectedGameCenter()
	{
		if (instance)
		{
			return instance.hasConnectedGameCenter;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// With no agent in the scene this answers true, so callers treat a connect as already
	/// attempted and do not try one.
	/// </summary>
	public static bool GetHasAttemptedToConnect()
	{
		if (instance)
		{
			return instance.hasAttemptedToConnect;
		}
		else
		{
			// Fail safe
			return true;
		}
	}
	
	public static void SetHasAttemptedToConnect(bool newHasAttemptedToConnect)
	{
		if (instance)
		{
			instance.hasAttemptedToConnect = newHasAttemptedToConnect;
		}
	}

	/// <summary>
	/// Writes the flag to PlayerPrefs as 1 or 0 so that Awake restores it on the next launch, but
	/// it does not enable or disable the components; call ActivateGameCenter or
	/// DeactivateGameCenter as well.
	/// </summary>
	public static void SetHasConnectedGameCenter(bool newHasConnectedGameCenter)
	{
		if (instance)
		{
			instance.hasConnectedGameCenter = newHasConnectedGameCenter;
			if (newHasConnectedGameCenter) 
			{
				PlayerPrefs.SetInt(instance.hasConnectedGameCenterString, 1);
			} 
			else 
			{
				PlayerPrefs.SetInt(instance.hasConnectedGameCenterString, 0);
			}
		}
	}
	
	public static void ActivateGameCenter()
	{
		if (instance)
		{
			instance.internalActivateGameCenter();
		}
	}
	
	/// <summary>
	/// A reference left unassigned in the scene is skipped, so activation can enable just one of
	/// the two components.
	/// </summary>
	void internalActivateGameCenter()
	{
		if (eventListener)
		{
			eventListener.enabled = true;
		}
		
		if (gcManager)
		{
			gcManager.enabled = true;
		}
	}
	
	public static void DeactivateGameCenter()
	{
		if (instance)
		{
			instance.internalDeactivateGameCenter();
		}
	}
	
	void internalDeactivateGameCenter()
	{
		if (eventListener)
		{
			eventListener.enabled = false;
		}
		
		if (gcManager)
		{
			gcManager.enabled = false;
		}
	}
}
