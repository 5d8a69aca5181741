/*
 * Shows one onscreen hint at a time from a small queue, where each hint type becomes eligible once
 * its trigger has been reported a set number of times. Callers report events through UpdateHint.
 * When a type is armed and its counter reaches its threshold, QueueHint adds it to hintQueue and
 * DoQueue drives the display: DoActivateHint instantiates the prefab for the head of the queue,
 * and DoDeactivateHint fades that hint out and removes it. Index 0 of hintQueue is the hint on
 * screen and index 1 is the one waiting. Once every type is completed, display is switched off
 * globally and the setting is saved in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// HintAgent manages the activation and deactivation of the onscreen hints displayed to the
// player on the first few plays.

public class HintAgent : MonoBehaviour
{
	
	/// <summary>
	/// Each value except None indexes the per-type arrays through its int value, so entries must
	/// keep default sequential numbering and None must stay last; the declaration order also ranks
	/// hints in CompareHint.
	/// </summary>
	public enum HintType 
	{
		RailHint,            // Hint for Rail goal type 
		MultiHint,           // Hint for MultiTargetGoal type
		CircleStop101,       // Hint to stop circle right before 101 to hit High Score
		GoalTarget,          // Hint to hit the target piece that doesn't move
		BonusHit1,           // Hint on Hitting a bonus goal for the first time
		BonusHit2,           // Hint on Second Bonus goal hit
		BonusHint,           // This is for bonus hints that come from ChallengeMode 
		Combo1,              // Hint on first combo achieved
		Combo2,              // Hint on second combo achieved		
		Combo3,              // Hint on third combo achieved
		Combo4,              // Hint on fourth combo achieved
		Combo5,              // Hint on fifth combo achieved
		HintOff,             // Hint on how to turn hints off
		Miss1,               // Hint on first missed goal
		Miss2,               // Hint on second missed goal
		Miss3,               // Hint on third missed goal
		TooCloseHint,        // Hint to not hit when highlight is too close to the goal
		ChangeColor,         // Hint on color change
		None                 // dummy entry for count
	};
	
	/// <summary>
	/// Instantiated once per displayed hint; its HintScreen and that screen's fontController, when
	/// present, receive the text and run the fades. With no prefab, DoActivateHint shows nothing.
	/// </summary>
	public GameObject hintPrefab;
	
	/// <summary>
	/// Number of UpdateHint calls for the type before it queues; copied once in Awake, so a value
	/// of 0 or 1 queues on the first call.
	/// </summary>
	public int CircleStop101MaxCounter;
	public int BonusHit1MaxCounter;
	public int BonusHit2MaxCounter;
	public int BonusHintMaxCounter;
	public int ChangeColorMaxCounter;
	public int Combo1MaxCounter;
	public int Combo2MaxCounter;
	public int Combo3MaxCounter;
	public int Combo4MaxCounter;
	public int Combo5MaxCounter;
	public int HintOffMaxCounter;
	public int Miss1MaxCounter ;
	public int Miss2MaxCounter ;
	public int Miss3MaxCounter ;	
	public int MultiHintMaxCounter;
	public int GoalTargetMaxCounter;
	public int RailHintMaxCounter;
	public int TooCloseHintMaxCounter;
	
	
	/// <summary>
	/// Text shown for each type, copied once in Awake; a type whose text is empty is left unarmed
	/// by ClearAllHints.
	/// </summary>
	public string CircleStop101TextString;
	public string BonusHit1TextString;
	public string BonusHit2TextString;
	public string BonusHintTextString;
	public string ChangeColorTextString;
	public string Combo1TextString;
	public string Combo2TextString;
	public string Combo3TextString;
	public string Combo4TextString;
	public string Combo5TextString;
	public string HintOffTextString;
	public string Miss1TextString;
	public string Miss2TextString;
	public string Miss3TextString;	
	public string MultiHintTextString;
	public string GoalTargetTextString;
	public string RailHintTextString;
	public string TooCloseHintTextString;
	
	
	/// <summary>
	/// All four arrays are indexed by (int)HintType and sized to exclude None. shouldDisplayHints
	/// starts all false, so no hint can queue until ClearAllHints arms them, through resetOnStart
	/// or by turning global display back on.
	/// </summary>
	bool[] shouldDisplayHints;
	int[] counters        ;
	int[] internalMaxCounters;
	string[] internalHintStrings;
	
	/// <summary>
	/// Hint currently appearing or shown; DoDeactivateHint captures it before fading so a new
	/// activation can replace this reference.
	/// </summary>
	GameObject activeHintObject;

	bool isFadingIn;
	float fadeInBeginTime;	
	/// <summary>
	/// True from the start of DoDeactivateHint until its object is destroyed; keeps DoQueue's loop
	/// running and blocks further dequeues meanwhile.
	/// </summary>
	bool isFadingOut;
	
	bool isPaused;
	
	/// <summary>
	/// True while DoQueue runs; stops QueueHint from starting a second DoQueue and holds
	/// WaitAndStopDisplayingHints until the queue drains.
	/// </summary>
	bool hasQueue;
	
	/// <summary>
	/// Set by DoDeactivateHint when more hints remain, telling DoQueue's loop to start the next
	/// activation.
	/// </summary>
	bool didDeactivate;
	
	bool didDequeueThisFrame;
	
	/// <summary>
	/// Every instantiated hint object, kept so internalDestroyAllHints can remove them all;
	/// DoCleanup compares its count with the queue's.
	/// </summary>
	List<GameObject> hintObjects;
	List<HintType> hintQueue;
	
	/// <summary>
	/// When set, Awake calls ClearAllHints, arming hints and zeroing counters and stored statuses.
	/// </summary>
	public bool resetOnStart;
	
	/// <summary>
	/// Saved under globalHintDisplayString as 1 or 0; defaults to true on first run.
	/// </summary>
	bool globalHintDisplay;
	string globalHintDisplayString = "GlobalHintDisplay";
	
	// Instance
	
	static HintAgent mInstance = null;
	public static HintAgent instance
	{
		get
		{
			return mInstance;
		}
	}
	
	
	// Initialization, this should always be called
	
	void Awake()
	{
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of HintAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
		}
		else
		{
			mInstance = this;
			
			// GetNames counts None too, so subtracting one gives one slot per real hint type.
			int arraySize = System.Enum.GetNames(typeof(HintType)).Length - 1;
			shouldDisplayHints = new bool[arraySize];
			counters         = new int[arraySize] ;
			internalMaxCounters = new int[arraySize];
			internalHintStrings = new string[arraySize];
			
			hintObjects = new List<GameObject>();
			hintQueue = new List<HintType>();
			
			for (int i = 0; i < arraySize; i++) 
			{
				counters[i] = 0;
				switch ((HintType)i) 
				{
					case HintType.CircleStop101:
						internalMaxCounters[i] = CircleStop101MaxCounter;
						internalHintStrings[i] = CircleStop101TextString;
						break;
					case HintType.BonusHit1:
						internalMaxCounters[i] = BonusHit1MaxCounter;
						internalHintStrings[i] = BonusHit1TextString;
						break;
					case HintType.BonusHit2:
						internalMaxCounters[i] = BonusHit2MaxCounter;
						internalHintStrings[i] = BonusHit2TextString;
						break;
					case HintType.BonusHint:
						internalMaxCounters[i] = BonusHintMaxCounter;
						internalHintStrings[i] = BonusHintTextString;
						break;
					case HintType.ChangeColor:
						internalMaxCounters[i] = ChangeColorMaxCounter;
						internalHintStrings[i] = ChangeColorTextString;
						break;
					case HintType.Combo1:
						internalMaxCounters[i] = Combo1MaxCounter;
						internalHintStrings[i] = Combo1TextString;
						break;
					case HintType.Combo2:
						internalMaxCounters[i] = Combo2MaxCounter;
						internalHintStrings[i] = Combo2TextString;
						break;
					case HintType.Combo3:
						internalMaxCounters[i] = Combo3MaxCounter;
						internalHintStrings[i] = Combo3TextString;
						break;
					case HintType.Combo4:
						internalMaxCounters[i] = Combo4MaxCounter;
						internalHintStrings[i] = Combo4TextString;
						break;
					case HintType.Combo5:
						internalMaxCounters[i] = Combo5MaxCounter;
						internalHintStrings[i] = Combo5TextString;
						break;
					case HintType.HintOff:
						internalMaxCounters[i] = HintOffMaxCounter;
						internalHintStrings[i] = HintOffTextString;
						break;
					case HintType.Miss1:
						internalMaxCounters[i] = Miss1MaxCounter;
						internalHintStrings[i] = Miss1TextString;
						break;
					case HintType.Miss2:
						internalMaxCounters[i] = Miss2MaxCounter;
						internalHintStrings[i] = Miss2TextString;
						break;
					case HintType.Miss3:
						internalMaxCounters[i] = Miss3MaxCounter;
						internalHintStrings[i] = Miss3TextString;
						break;
					case HintType.MultiHint:
						internalMaxCounters[i] = MultiHintMaxCounter;
						internalHintStrings[i] = MultiHintTextString;
						break;
					case HintType.GoalTarget:
						internalMaxCounters[i] = GoalTargetMaxCounter;
						internalHintStrings[i] = GoalTargetTextString;
						break;
					case HintType.RailHint:
						internalMaxCounters[i] = RailHintMaxCounter;
						internalHintStrings[i] = RailHintTextString;
						break;
					case HintType.TooCloseHint:
						internalMaxCounters[i] = TooCloseHintMaxCounter;
						internalHintStrings[i] = TooCloseHintTextString;
						break;
				}
			}
			
			if (PlayerPrefs.HasKey(globalHintDisplayString)) 
			{
				globalHintDisplay = (PlayerPrefs.GetInt(globalHintDisplayString) == 1);
			} 
			else 
			{
				globalHintDisplay = true;
				PlayerPrefs.SetInt(globalHintDisplayString, 1);
			}
			
			activeHintObject = null;
			isFadingOut = false;

			isPaused = false;
			
			hasQueue = false;
			
			didDeactivate = false;
			
			didDequeueThisFrame = false;
			
			// The static wrapper works here because mInstance and the arrays were set up above.
			if (resetOnStart) 
			{
				ClearAllHints();
			}
		}
	}
	
	public static void StartDisplayingHints()
	{
		if (instance)
		{
			instance.setGlobalHintDisplay(true);
		}
	}
	
	public static void StopDisplayingHints()
	{
		if (instance)
		{
			instance.setGlobalHintDisplay(false);
		}
	}
	
	void setGlobalHintDisplay(bool newGlobalHintDisplay)
	{
		// Returning early when unchanged keeps a repeated StartDisplayingHints from zeroing
		// counters and rearming hints.
		if (globalHintDisplay == newGlobalHintDisplay) 
		{
			return;
		}
		
		globalHintDisplay = newGlobalHintDisplay;
		
		if (globalHintDisplay) 
		{
			ClearAllHints();
			PlayerPrefs.SetInt(globalHintDisplayString, 1);
		}
		else
		{
			PlayerPrefs.SetInt(globalHintDisplayString, 0);
		}
	}
	
	/// <summary>
	/// Started when the last armed hint is completed; waits for DoQueue to finish so hints already
	/// queued still play before display is switched off.
	/// </summary>
	IEnumerator WaitAndStopDisplayingHints()
	{
		while (hasQueue)
		{
			yield return null; 
		}
		
		StopDisplayingHints();
	}
	
	public static bool GetGlobalHintDisplay()
	{
		if (instance)
		{
			return instance.internalGetGlobalHintDisplay();
		}
		else
		{
			return false;
		}
	}
	
	bool internalGetGlobalHintDisplay()
	{
		return globalHintDisplay;
	}
	
	
	public static void DestroyAllHints()
	{
		if (instance)
		{
			instance.internalDestroyAllHints();
		}
	}
	
	void internalDestroyAllHints()
	{
		activeHintObject = null;
		
		// Stopping by name only affects coroutines started with the string overload, which is how
		// every coroutine here is started.
		StopCoroutine("DoActivateHint");
		StopCoroutine("DoDeactivateHint");
		
		foreach (GameObject hintObject in hintObjects) 
		{
			Destroy(hintObject);
		}
		
		hintObjects.Clear();
	}
	
	public static void ClearAllHints()
	{
		if (instance)
		{
			instance.internalClearAllHints();
		}
	}
	
	void internalClearAllHints()
	{
		int arraySize = System.Enum.GetNames(typeof(HintType)).Length - 1;
		for (int i = 0; i < arraySize; i++) 
		{
				// Rearms each type whose text is not empty and zeroes its counter; the status key
				// is the enum name plus DisplayStatus, for example Combo1DisplayStatus, written as
				// 0.
				shouldDisplayHints[i] = (internalHintStrings[i] != string.Empty);
				PlayerPrefs.SetInt((HintType)i + "DisplayStatus", 0);
				counters[i] = 0;
		}
	}
	
	public static void CompleteHint (HintType type)
	{
		if (instance) 
		{
			instance.internalCompleteHint(type);
		}
	}
	
	void internalCompleteHint (HintType type)
	{
		int iType = (int)type;
		
		// Disarming stops later UpdateHint calls from queuing this type; when no type is left
		// armed, display is turned off once the queue empties.
		shouldDisplayHints[iType] = false;
		PlayerPrefs.SetInt(type + "DisplayStatus", 0);
		
		bool isAnyHintArmed = false;
		for (int i = 0; i < shouldDisplayHints.Length; i++) 
		{
			if (shouldDisplayHints[i]) 
			{
				isAnyHintArmed = true;
			}
		}
		
		if (!isAnyHintArmed) 
		{
			StartCoroutine("WaitAndStopDisplayingHints");
		}		
	}
	
	public static void ClearHint()
	{
		if (instance) 
		{
			instance.DequeueHint();
		}
	}
	
	public static void UpdateHint (HintAgent.HintType type, bool autoComplete=false)
	{
		if (instance) 
		{
			instance.internalUpdateHint(type, autoComplete);
		}
	}
	
	void internalUpdateHint (HintType type, bool autoComplete)
	{
		int iType = (int)type;
		
		// The counter keeps rising past the threshold, so an armed type without autoComplete
		// queues again on every later call. With a threshold of 3, calls 1 and 2 only count and
		// call 3 queues the hint.
		counters[iType]++;
		
		if (shouldDisplayHints[iType] && counters[iType] >= internalMaxCounters[iType]) 
		{
			QueueHint (type);
			if (autoComplete) 
			{
				CompleteHint (type);
			}
		}
	}
	
	bool CompareHint(HintType type1, HintType type2)
	{
		// Ranks by declaration order: true when type1 is declared before type2.
		return type1 < type2;
	}
	
	void QueueHint(HintType type)
	{
		// A new hint first asks the shown one to fade out; the dequeue is refused in its first
		// half second, twice in one frame, or while a hint is already fading out.
		if (hintQueue.Count > 0) 
		{
			DequeueHint();
		}
		
		// StartCoroutine runs DoDeactivateHint synchronously up to its first yield, and it removes
		// the head before that, so this count already reflects a dequeue. With two entries, the
		// waiting one at index 1 is replaced only if the new type is declared later in the enum;
		// otherwise the new type is not added, so the queue holds at most two.
		if (hintQueue.Count > 1) {
			HintType type2 = hintQueue[1];
			if (CompareHint(type2, type)) 
			{
				hintQueue.Add (type);
				hintQueue.RemoveAt(1);
			}
		} 
		else 
		{
			hintQueue.Add(type);
		}
		
		// DoQueue sets hasQueue on its first synchronous step, so a second QueueHint in the same
		// frame does not start another.
		if (!hasQueue) 
		{
			StartCoroutine("DoQueue");
		}
	}
	
	void DequeueHint()
	{
		// Only dequeue once per frame, even if we get called twice in the same frame
		if (hintQueue.Count > 0 && Time.time - fadeInBeginTime > 0.5 && !didDequeueThisFrame && !isFadingOut) 
		{
			StartCoroutine ("DoDidDequeueThisFrame");
			StartCoroutine("DoDeactivateHint");
		}
	}
	
	IEnumerator DoDidDequeueThisFrame()
	{
		didDequeueThisFrame = true;
		yield return null;
		didDequeueThisFrame = false;
	}
	
	IEnumerator DoQueue()
	{
		// DoCleanup is stopped while a queue plays because it destroys hint objects whenever their
		// count differs from the queue length.
		StopCoroutine("DoCleanup");
		hasQueue = true;
		
		if (hintObjects.Count > 0)
		{
			DestroyAllHints();
		}
		
		// Shows the head of the queue; later hints start only when DoDeactivateHint reports that
		// entries remain.
		StartCoroutine("DoActivateHint");
		
		while (hintQueue.Count > 0 || isFadingOut)
		{
			if (didDeactivate) 
			{
				StartCoroutine("DoActivateHint");
				didDeactivate = false;
			}
			yield return null;
		}
		
		// With the queue empty and no fade running, DoCleanup restarts and, since the queue length
		// is now zero, destroys any hint objects still tracked.
		hintQueue.Clear();
		hasQueue = false;
		StartCoroutine("DoCleanup");
	}
	
	IEnumerator DoCleanup()
	{ 
		// Runs every frame until the next DoQueue stops it.
		while (true) {
			if (hintObjects.Count != hintQueue.Count)
			{
				DestroyAllHints();
			}
			yield return null;
		}
	}
	
	
	IEnumerator DoActivateHint()
	{
		if (hintPrefab == null || hintQueue.Count == 0)
		{
			yield break;
		}
		isFadingIn = true;
		fadeInBeginTime = Time.time;
		
		activeHintObject = Instantiate(hintPrefab) as GameObject;
		
		hintObjects.Add (activeHintObject);
		
		HintScreen screen = activeHintObject.GetComponent<HintScreen>();
		if (screen) 
		{
			FontController fontController = screen.fontController;
			if (fontController)
			{
				// Text comes from the head entry, which is the hint just queued or the one
				// promoted after a fade-out.
				fontController.displayString = internalHintStrings[(int)hintQueue[0]];
			}
			
			// Waits for the screen to finish adjusting and then for the font fade-in before
			// marking the fade-in done.
			while (!screen.screenAdjusted)
			{
				yield return null;
			}
			
			if (fontController)
			{
				while (fontController.GetIsFadingIn()) 
				{
					yield return null;
				}
			}
		}
		
		isFadingIn = false;
	}
	
	
	IEnumerator DoDeactivateHint()
	{
		isFadingOut = true;
		
		GameObject fadingHintObject = activeHintObject;
		
		// The head is removed before any yield, so a caller checking the count right after
		// starting this coroutine sees the shorter queue.
		hintQueue.RemoveAt(0);
		
		HintScreen activeScreen = null;
		if (fadingHintObject != null) 
		{
			activeScreen = fadingHintObject.GetComponent<HintScreen>();
		}
		float duration = 1f;
		if (activeScreen)
		{
			FontController fontController = activeScreen.fontController;
			if (fontController) 
			{
				fontController.FadeOut(duration);	
			}
			
			// The one-second wait only advances on frames where GameAgent reports the game
			// unpaused, so pausing keeps the fading hint on screen longer.
			float currentTime = 0.0f;
			while (currentTime < duration) 
			{
				if (!GameAgent.isPaused()) 
				{
					currentTime += Time.deltaTime;
				}
				yield return null;
			}
		}
		
		// The destroyed object stays in hintObjects until internalDestroyAllHints clears the list.
		Destroy(fadingHintObject);
		
		if (hintQueue.Count > 0) 
		{
			didDeactivate = true;
		}
		
		isFadingOut = false;
		
	}
}
