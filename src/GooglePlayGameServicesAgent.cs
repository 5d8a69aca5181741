using UnityEngine;

// GooglePlayGameServicesAgent manages the activation and deactivation of the GPGSEventListener
// and GPGSManager components. Both GPGSEventListener and GPGSManager components will be
// created in the game but neither of them will be active unless Google Play Game Services
// has been activated.

public class GooglePlayGameServicesAgent : MonoBehaviour
{
	
	public enum AchievementType 
	{
		bullseyeMaster,
		soClose,
		luckyLucky,
		lightsAndSounds,
		onlyJustBegun
	};
	
	// These are the states that were edited in the scene
	
	public GPGSEventListener eventListener;
	public GPGSManager gpgsManager;
	
	// The rest are scripted
	
	bool hasConnectedGPGS;
	string hasConnectedGPGSString = "hasConnectedGPGS";
	
	/// <summary>
	/// bullseyeMaster and soClose share the same id, so either one increments the same achievement.
	/// </summary>
	string bullseyeMasterString = "YOUR_ACHIEVEMENT_ID_A";
	string soCloseString         = "YOUR_ACHIEVEMENT_ID_A";
	string luckyLuckyString      = "YOUR_ACHIEVEMENT_ID_B";
	string lightsAndSoundsString = "YOUR_ACHIEVEMENT_ID_C";
	string onlyJustBegunString    = "YOUR_ACHIEVEMENT_ID_D";	
	
	// Instance
	
	static GooglePlayGameServicesAgent mInstance = null;
	public static GooglePlayGameServicesAgent instance
	{
		get
		{
			return mInstance;
		}
	}
	
	
	// Initialization, this should always be called
	
	void Awake()
	{
		// Any extra agent destroys its own GameObject, leaving mInstance on the first one and
		// PlayerPrefs read only once.
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of GooglePlayGameServicesAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
		}
		else
		{
			mInstance = this;
			
			// On first launch the key is written as 0, so later reads always find it and the saved
			// state stays not connected.
			if (PlayerPrefs.HasKey(hasConnectedGPGSString)) 
			{
				hasConnectedGPGS = (PlayerPrefs.GetInt(hasConnectedGPGSString) == 1);
			} 
			else 
			{
				hasConnectedGPGS = false;
				PlayerPrefs.SetInt(hasConnectedGPGSString, 0);
			}
		}
	}
	
	
	// Start after Awake, this should always be called
	
	void Start()
	{
		if (hasConnectedGPGS)
		{
			ActivateGPGS();
		}
	}
	
	public static void ActivateGPGS()
	{
		if (instance)
		{
			instance.internalActivateGPGS();
		}
	}
	
	void internalActivateGPGS()
	{
		if (eventListener)
		{
			eventListener.enabled = true;
		}
		
		if (gpgsManager)
		{
			gpgsManager.enabled = true;
		}
	}
	
	public static void DeactivateGPGS()
	{
		if (instance)
		{
			instance.internalDeactivateGPGS();
		}
	}
	
	void internalDeactivateGPGS()
	{
		if (eventListener)
		{
			eventListener.enabled = false;
		}
		
		if (gpgsManager)
		{
			gpgsManager.enabled = false;
		}
	}
	
	public static bool GetHasConnectedGPGS()
	{
		if (instance)
		{
			return instance.hasConnectedGPGS;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// This only stores the flag and saves it as 1 or 0; enabling the listener and manager is left
	/// to ActivateGPGS and DeactivateGPGS.
	/// </summary>
	public static void SetHasConnectedGPGS(bool newHasConnectedGPGS)
	{
		if (instance)
		{
			instance.hasConnectedGPGS = newHasConnectedGPGS;
			if (newHasConnectedGPGS) 
			{
				PlayerPrefs.SetInt(instance.hasConnectedGPGSString, 1);
			} 
			else 
			{
				PlayerPrefs.SetInt(instance.hasConnectedGPGSString, 0);
			}
		}
	}
	/// <summary>
	/// With no agent in the scene the call is dropped without reporting anything.
	/// </summary>
	public static void updateAchievement (AchievementType type){
		if (instance)
		{
			instance.internalUpdateAchievement(type);	
		}
	}
	
	/// <summary>
	/// The first three types are incremented by one step on each call; the last two are unlocked
	/// outright, so repeated calls for those change nothing.
	/// </summary>
	void internalUpdateAchievement(AchievementType type){
		switch (type) {
			case AchievementType.bullseyeMaster:
			PlayGameServices.incrementAchievement (bullseyeMasterString, 1);
			break;
			case AchievementType.soClose:
			PlayGameServices.incrementAchievement (soCloseString, 1);			
			break;
			case AchievementType.luckyLucky:
			PlayGameServices.incrementAchievement (luckyLuckyString, 1);			
			break;
			case AchievementType.lightsAndSounds:
			PlayGameServices.unlockAchievement (lightsAndSoundsString, false);			
			break;
			case AchievementType.onlyJustBegun:
			PlayGameServices.unlockAchievement (onlyJustBegunString, false);			
			break;
		}
	}
	
}
