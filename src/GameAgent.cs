/*
 * Runs one game on a ring of numCells board cells as a single Unity component. It keeps score,
 * strikes, speed and the combo multiplier, places the current goal (stationary, moving, rail or
 * multi-target), and judges each finger press against the hero's current cell. Finger-down events
 * reach evaluateHit, which scores or adds a strike and usually calls setNextGoal to lay out the
 * next goal; while a rail is held, each hero move runs evaluateHit again. setState drives the game
 * states, and coroutines grow targets in, radiate hit circles and time the bonus goal, most of
 * them counting only unpaused time. Other scripts reach the single instance through static Enable,
 * Pause, Register and Unregister calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAgent : MonoBehaviour
{
	/// <summary>
	/// Outcome of the latest press. It is passed with the goal type to
	/// MechanicScheduleAgent.UpdateGoalWeights, and Reset sets Invalid before the first goal of a
	/// game.
	/// </summary>
	public enum ActionType
	{
		Miss = 0,
		StationaryGoalHit = 1,
		MovingGoalHit = 2,
		RailHit = 3,
		BonusGoalHit = 4,
		MultiTargetHit = 5,
		Invalid = 6
	}

	/// <summary>
	/// Game states handled by setState. Awake sets Start, and OnDisable moves to Invalid when the
	/// component is disabled.
	/// </summary>
	private enum State
	{
		Start = 0,
		PreGame = 1,
		Playing = 2,
		Pause = 3,
		PostGame = 4,
		Invalid = 5
	}

	/// <summary>
	/// Kind of goal now on the board. It decides which sprites SetActiveEnabled shows, how
	/// isInRange sizes the scoring window and which evaluateHit branch scores a press.
	/// </summary>
	public enum GoalType
	{
		Stationary = 0,
		Moving = 1,
		Rail = 2,
		MultiTarget = 3,
		Invalid = 4
	}

	/// <summary>
	/// Kind of the previous scoring hit. evaluateHit compares it with the new hit to decide whether
	/// a background-coloured blank circle is emitted as well.
	/// </summary>
	private enum HitType
	{
		Goal = 0,
		GoalPost = 1,
		Combo = 2,
		Bonus = 3,
		MultiTarget = 4,
		Invalid = 5
	}

	// Properties //
	private State currentState;

	private HitType lastHit;
	private GoalType currentGoal;
	private ActionType lastAction;
	/// <summary>
	/// Window in seconds after lastHitTime within which a repeat hit of the same kind also gets the
	/// blank circle.
	/// </summary>
	private float lastHitDuration = 1.0f;
	private float lastHitTime;

	/// <summary>
	/// Direction flag that setNextGoal flips with even odds for each new goal. Rail layout,
	/// rail-post checks and the moving target read it, and being static it is shared beyond this
	/// instance.
	/// </summary>
	public static bool isCounterClockwise;
	/// <summary>
	/// Rotation given to every object this class instantiates; Awake sets it to identity.
	/// </summary>
	public static Quaternion rotation;

	// Public Objects //
	public InputController inputController;
	public Camera backgroundCamera;
	public GameObject goalPrefab;
	public GameObject goalRadialPrefab;
	public GameObject goalPostPrefab;
	public GameObject goalPostRadialPrefab;
	public GameObject wrongRadialPrefab;
	public GameObject comboRadialPrefab;
	public GameObject bonusGoalPrefab;
	public GameObject bonusGoalRadialPrefab;
	public GameObject blankRadialPrefab;
	public GameObject railTrailPrefab;
	/// <summary>
	/// When set, setNextGoal always picks a rail and WaitAndCreateBonusGoal skips its random wait.
	/// </summary>
	public bool hackyMode;

	// Rail Renderer Materials
	public Material railRendererMaterialLeft;
	public Material railRendererMaterialRight;

	// Scoring Data
	private float scoreGoalPost = 50.0f;
	/// <summary>
	/// Base points per hit. Each formula-scored hit multiplies its base by currentComboMultiplier
	/// and by a speed factor that runs linearly from 1 at baseSpeed to scoreSpeedRange at maxSpeed.
	/// </summary>
	private float scoreGoal = 150.0f;
	private float scoreBonusGoal = 400.0f;
	/// <summary>
	/// Flat points for a press made while score is still zero. They replace the formula for a plain
	/// goal or goal-post hit.
	/// </summary>
	private ulong scoreFirstGoalPost = 22;
	private ulong scoreFirstGoal = 87;
	/// <summary>
	/// Top of the speed factor. At speed 35.875, halfway from 11.75 to 60, the factor is 0.5 * (9 -
	/// 1) + 1 = 5, so a plain goal at combo 1 earns 150 * 5 = 750.
	/// </summary>
	private float scoreSpeedRange = 9.0f;
	/// <summary>
	/// Grows with scoring hits and completed multi-targets. Only Reset sets it back to 1; misses
	/// leave it as it is.
	/// </summary>
	private float currentComboMultiplier = 1.0f;
	private float maxComboMultiplier = float.PositiveInfinity;
	/// <summary>
	/// Amounts added to currentComboMultiplier per goal hit and per bonus hit. A multi-target in
	/// which every press hit a centre also adds the bonus amount.
	/// </summary>
	private float goalComboMultiplier = 0.25f;
	private float goalPostComboMultiplier;
	private float bonusGoalComboMultiplier = 0.5f;
	/// <summary>
	/// Time from which the combo window of multiDuration seconds is measured. setNextGoal and a
	/// bonus hit both restart it, so a goal hit soon after either counts as a combo.
	/// </summary>
	private float multiBeginTime;
	private float multiDuration;

	// Experience Data
	private string currentStrikes;
	/// <summary>
	/// Hero speed, capped at maxSpeed by updateSpeed. Each goal adds deltaSpeed * goalSpeedDelta
	/// and each goal post deltaSpeed * goalPostSpeedDelta, while a miss keeps only a quarter of the
	/// gain over baseSpeed.
	/// </summary>
	private float speed;
	private float baseSpeed = 11.75f;
	private float deltaSpeed = 1.0f;
	private float maxSpeed = 60f;
	private float goalSpeedDelta = 0.3f;
	private float bonusGoalSpeedDelta;
	private float goalPostSpeedDelta = 0.2f;
	/// <summary>
	/// Running point total. goalsScore, goalPostsScore and bonusGoalsScore count hits of each kind,
	/// not points.
	/// </summary>
	private ulong score;
	private ulong oldScore;
	private ulong goalsScore;
	private ulong goalPostsScore;
	private ulong bonusGoalsScore;
	private Rect scoreRect;
	private float Xwidth = 95f;
	private Rect XRect;
	public GUIStyle textStyle;
	/// <summary>
	/// Stays true only while every press on the current multi-target has hit a target centre. It
	/// decides whether the multi-target sum is multiplied by the target count.
	/// </summary>
	private bool isMultiTargetAllGoalHits;
	/// <summary>
	/// Points gathered across the current multi-target. They reach score only once every target has
	/// been hit.
	/// </summary>
	private ulong multiTargetScoreSum;

	// GUI //
	private UILabel scoreLabel;
	private UILabel strikesLabel;
	private UILabel deltaScoreLabel;
	private FontController scoreController;
	private FontController strikesController;

	// Hero //
	private HeroController heroController;

	// Main Target //
	private GameObject goal;
	private UISprite miss1Sprite;
	private UISprite miss2Sprite;
	private UISprite miss3Sprite;
	private UISprite goalSprite;
	/// <summary>
	/// Board cell of the goal centre, which is also the rail's begin cell. Modular arithmetic keeps
	/// it in 0..numCells-1.
	/// </summary>
	private int currentGoalIndex;
	private int numCells;

	// Radiating Circles //
	private List<Transform> radiatingCircles;

	// Goal Posts //
	private int numGoalPosts = 4;
	/// <summary>
	/// Goal posts on each side of the centre. The pair at offset 1 frames a stationary goal; a
	/// moving goal shows all of them.
	/// </summary>
	private int numHalfGoalPosts;
	private UISprite[] goalPostLeftSprites;
	private UISprite[] goalPostRightSprites;
	private GameObject[] goalPostLeftObjects;
	private GameObject[] goalPostRightObjects;

	// Rail //
	private GameObject rail;
	private GameObject[] railPostObjects;
	private LineRenderer railRenderer;
	private UISprite[] railPostSprites;
	/// <summary>
	/// LineRenderer vertices added per board cell as the rail grows in.
	/// </summary>
	private int railRendererDensity = 5;
	/// <summary>
	/// Cells at the two ends of the drawn rail, with railEndIndex at currentGoalIndex + railLength
	/// + 1. GrowInTarget walks the rail post between them.
	/// </summary>
	private int railBeginIndex;
	private int railEndIndex;
	/// <summary>
	/// Cells inside the rail, drawn from 6 to 12 by setNextGoal. The rail spans currentGoalIndex to
	/// currentGoalIndex + railLength + 1.
	/// </summary>
	private int railLength;
	private int numRailPosts = 1;
	/// <summary>
	/// Line points between railBeginIndex and railEndIndex, fetched from
	/// BoardAgent.GetPositionsBetween. GrowInTarget reveals them railRendererDensity at a time.
	/// </summary>
	private List<Vector3> railPositions;

	// MultiTarget
	private int minMultiTarget = 2;
	/// <summary>
	/// Cap on currentMaxMultiTarget. That value starts each game at 3 and rises by one whenever a
	/// multi-target with the current maximum count is completed.
	/// </summary>
	private int baseMaxMultiTarget = 6;
	private int currentMaxMultiTarget;
	private int currentNumMultiTarget;
	/// <summary>
	/// Multi-target objects and sprites keyed by board cell. One pair of maps holds the target
	/// centres, the other the posts on both sides of each centre.
	/// </summary>
	private Dictionary<int, GameObject> multiTargetGoalObjects;
	private Dictionary<int, UISprite> multiTargetGoalSprites;
	private Dictionary<int, GameObject> multiTargetGoalPostObjects;
	private Dictionary<int, UISprite> multiTargetGoalPostSprites;
	private List<int> multiPositions;
	/// <summary>
	/// Maps each target centre cell to whether it has been hit in the current multi-target.
	/// </summary>
	private Dictionary<int, bool> activeMultiTargets;

	/// <summary>
	/// Colour of the explosion seed grown at each hit cell, keyed by that cell. The seeds are
	/// replayed as radiating circles when the multi-target completes.
	/// </summary>
	private Dictionary<int, Color> multiTargetExplosionSeeds;
	private List<UISprite> multiTargetExplosionSeedSprites;

	// Bonus Goal //
	private GameObject bonusGoalObject;
	/// <summary>
	/// Cell of the bonus goal. It is set to -2 whenever the bonus is stopped or expires, so it
	/// matches neither a board cell nor the -1 used when no hero is registered.
	/// </summary>
	private int bonusGoalIndex;
	/// <summary>
	/// Direction of the moving target, set opposite to isCounterClockwise. The bonus branch of
	/// evaluateHit also uses it to find the next cell.
	/// </summary>
	private bool isTargetCounterClockwise;

	// Scaling
	private float scale = 0.6f;
	/// <summary>
	/// Width given to both ends of the rail LineRenderer.
	/// </summary>
	private float railScale = 0.575f;

	// Timing
	private float radiateDuration = 0.75f;

	// Bonus Goal Timing
	private float bonusDuration = 7f;
	/// <summary>
	/// Grow and shrink time of the bonus goal. It stays fully shown for bonusDuration minus twice
	/// this, 7 - 2 = 5 seconds.
	/// </summary>
	private float bonusAppearDuration = 1f;

	// Moving Target Stuff
	private float targetSpeedDelta = 5.0f;
	private float movingTargetPercent = 0.25f;
	/// <summary>
	/// Speed of the moving target, drawn by setNextGoal between 1 and 6 below the hero's speed.
	/// </summary>
	private float currentTargetSpeed;
	private float toTargetSpeed;
	/// <summary>
	/// Angular distance travelled since the moving target last stepped a cell; Update compares it
	/// with arcDistance.
	/// </summary>
	private float currentTargetDistance;
	private float arcDistance;
	private float radius;
	/// <summary>
	/// Alpha range for the moving goal's graded posts, computed in setNextGoal.
	/// </summary>
	private float maxTargetAlpha = 1f;
	private float minTargetAlpha = 0.4f;

	// Grow In
	private float growInTargetDuration = 1f;
	/// <summary>
	/// Multiplies the grow-in progress of the goal and multi-target centres. The posts grow with
	/// the unmodified progress.
	/// </summary>
	private float growInGoalPostModifier = 1f;

	// Wrong Hits
	private int numWrongHits = 4;
	/// <summary>
	/// Delay between successive wrong-hit circles, which alternate between two background colours.
	/// </summary>
	private float wrongHitInterval = 0.125f;

	// Bonus Hit
	private int numBonusHits = 1;

	// Blank Delay
	private float blankDelay = 0.035f;

	// InputController
	private bool isEvaluatingHits;
	/// <summary>
	/// True while a pressed rail is being travelled. It makes a release finish the rail and makes a
	/// miss abandon it.
	/// </summary>
	private bool isGrinding;
	/// <summary>
	/// Set once the rail's entry end has been pressed. It turns the later rail-post hit into a
	/// double-point combo.
	/// </summary>
	private bool hitFirstRailPost;
	/// <summary>
	/// The rail hint is completed only when more than this many rail cells were hit, that is six or
	/// more.
	/// </summary>
	private int minNumHitsOnRail = 5;
	private int numHitsOnRail;
	/// <summary>
	/// Set as soon as a bonus goal is scheduled, so further presses cannot schedule another during
	/// the wait.
	/// </summary>
	private bool hasBonusGoal;

	// Pause Stuff
	private UISprite pauseSprite;

	/// <summary>
	/// Single live instance, set in Awake. Every static call does nothing while it is null.
	/// </summary>
	private static GameAgent mInstance = null;
	public static GameAgent instance { get { return mInstance; } }

	/// <summary>
	/// Keeps a single instance, then builds the long-lived board objects once: the goal, rail post,
	/// goal posts and rail line. Later they are only moved and shown or hidden, while multi-target
	/// objects are created per goal in setNextGoal.
	/// </summary>
	private void Awake()
	{
		if(mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of GameAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
			return;
		}

		mInstance = this;

		radiatingCircles = new List<Transform>();
		currentState = State.Start;
		scoreRect = new Rect(Screen.width * 0.0125f, 0, Screen.width * 0.9875f, Screen.height * 0.075f);
		XRect = new Rect(Screen.width - Xwidth, 0, Xwidth, Screen.height * 0.075f);
		numCells = BoardAgent.numCells;
		arcDistance = BoardAgent.arcDistance;
		radius = BoardAgent.radius;
		// Start cell for the first layout only. Reset calls setNextGoal, which repositions
		// everything around the hero.
		currentGoalIndex = Random.Range(0, numCells);
		rotation = Quaternion.identity;

		// Create rail post.
		railPostObjects = new GameObject[numRailPosts];
		railPostSprites = new UISprite[numRailPosts];
		if(goalPrefab)
		{
			goal = Instantiate(goalPrefab, BoardAgent.GetPositionAt(currentGoalIndex) + Vector3.forward, rotation) as GameObject;
			goal.name = "Goal";
			goalSprite = goal.GetComponentInChildren<UISprite>();
			goalSprite.transform.localScale = new Vector3(scale,scale, 1.0f);

			for(int i = 0; i < numRailPosts; i++)
			{
				// Adding numCells - k before the modulo keeps the result non-negative, because C#
				// % keeps the sign of the dividend. With 32 cells, one step back from cell 0 is (0
				// + 31) % 32 = 31 rather than -1.
				railPostObjects[i] = Instantiate(goalPrefab, BoardAgent.GetPositionAt((currentGoalIndex + (numCells - (i + 1))) % numCells) + Vector3.forward, rotation) as GameObject;
				railPostObjects[i].name = "RailPost";
				railPostSprites[i] = railPostObjects[i].GetComponentInChildren<UISprite>();
				railPostSprites[i].transform.localScale = new Vector3(scale,scale, 1.0f);
			}
		}

		// Create goal Posts.
		numHalfGoalPosts = numGoalPosts / 2;
		goalPostLeftObjects = new GameObject[numHalfGoalPosts];
		goalPostRightObjects = new GameObject[numHalfGoalPosts];
		goalPostLeftSprites = new UISprite[numHalfGoalPosts];
		goalPostRightSprites = new UISprite[numHalfGoalPosts];
		if(goalPostPrefab)
		{
			for(int i = 0; i < numHalfGoalPosts; i++)
			{
				// Left posts sit at offsets -1 and -2 from the goal centre, right posts at +1 and
				// +2.
				goalPostLeftObjects[i] = Instantiate(goalPostPrefab, BoardAgent.GetPositionAt((currentGoalIndex + (numCells - (i + 1))) % numCells) + Vector3.forward, rotation) as GameObject;
				goalPostLeftObjects[i].name = "GoalPostLeft";
				goalPostLeftSprites[i] = goalPostLeftObjects[i].GetComponentInChildren<UISprite>();
				goalPostLeftSprites[i].transform.localScale = new Vector3(scale,scale, 1.0f);

				goalPostRightObjects[i] = Instantiate(goalPostPrefab, BoardAgent.GetPositionAt((currentGoalIndex + (i + 1)) % numCells) + Vector3.forward, rotation) as GameObject;
				goalPostRightObjects[i].name = "GoalPostRight";
				goalPostRightSprites[i] = goalPostRightObjects[i].GetComponentInChildren<UISprite>();
				goalPostRightSprites[i].transform.localScale = new Vector3(scale,scale, 1.0f);
			}
		}

		// Create RailTrail.
		if(railTrailPrefab)
		{
			rail = Instantiate(railTrailPrefab, Vector3.zero, rotation) as GameObject;
			rail.name = "RailTrail";
			railRenderer = rail.GetComponent<LineRenderer>();
			if(railRenderer)
			{
				// Gives the rail line the same width at both ends.
				railRenderer.SetWidth(railScale, railScale);
			}
		}

		// Create multi goals.
		multiTargetGoalObjects = new Dictionary<int, GameObject>();
		multiTargetGoalSprites = new Dictionary<int, UISprite>();
		multiTargetGoalPostObjects = new Dictionary<int, GameObject>();
		multiTargetGoalPostSprites = new Dictionary<int, UISprite>();
		multiPositions = new List<int>();
		activeMultiTargets = new Dictionary<int, bool>();
		multiTargetExplosionSeeds = new Dictionary<int, Color>();
		multiTargetExplosionSeedSprites = new List<UISprite>();
	}

	/// <summary>
	/// Shows the title screen. Play starts only when Enable switches the state to Playing.
	/// </summary>
	private void Start()
	{
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Title);
	}

	/// <summary>
	/// Setting enabled runs OnEnable, which subscribes to finger events, before setState. Coming
	/// from Pause this resumes the game; from any other state it starts a new game through Reset.
	/// </summary>
	public static void Enable()
	{
		if(instance)
		{
			instance.enabled = true;
			instance.setState(State.Playing);
		}
	}

	/// <summary>
	/// These subscriptions are undone in OnDisable, so the handlers are registered once per enabled
	/// period.
	/// </summary>
	private void OnEnable()
	{
		FingerGestures.OnFingerDown += ActionButtonDown;
		FingerGestures.OnFingerUp += ActionButtonUp;
	}

	/// <summary>
	/// Clearing enabled runs OnDisable, which hides every sprite and moves to the Invalid state.
	/// </summary>
	public static void Disable()
	{
		if(instance)
		{
			instance.enabled = false;
		}
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= ActionButtonDown;
		FingerGestures.OnFingerUp -= ActionButtonUp;

		SetAllEnabled(false);

		// Invalid tears down the bonus goal, explosion seeds and hints, so a later Enable starts a
		// fresh game instead of resuming.
		setState(State.Invalid);
	}

	/// <summary>
	/// Only a game that is playing can pause; in any other state the call is ignored.
	/// </summary>
	public static void Pause()
	{
		if(instance && instance.currentState == State.Playing)
		{
			instance.setState(State.Pause);
		}
	}

	public static bool IsPlaying()
	{
		if(instance && instance.currentState == State.Playing)
		{
			return true;
		}
		return false;
	}

	public static bool isPaused()
	{
		if(instance && instance.currentState == State.Pause)
		{
			return true;
		}
		return false;
	}

	private void Update()
	{
		// Moving Target Hack
		if(currentState != State.Pause && currentGoal == GoalType.Moving)
		{
			// Speed divided by radius gives an angle per second. The target steps one cell for
			// each arcDistance gathered, and the loop lets a fast target cross several cells in
			// one frame.
			currentTargetDistance += currentTargetSpeed * Time.deltaTime / radius;

			while(currentTargetDistance >= arcDistance)
			{
				// Increment Goal Position
				currentGoalIndex = isTargetCounterClockwise ? (currentGoalIndex + 1) % numCells : (currentGoalIndex + (numCells - 1)) % numCells;

				if(goal != null)
				{
					goal.transform.position = BoardAgent.GetPositionAt(currentGoalIndex) + Vector3.forward;
				}

				// The posts move with the centre, so the moving goal keeps its five-cell shape.
				for(int i = 0; i < numHalfGoalPosts; i++)
				{
					goalPostLeftObjects[i].transform.position = BoardAgent.GetPositionAt((currentGoalIndex + (numCells - (i + 1))) % numCells) + Vector3.forward;
					goalPostRightObjects[i].transform.position = BoardAgent.GetPositionAt((currentGoalIndex + (i + 1)) % numCells) + Vector3.forward;
				}

				currentTargetDistance -= arcDistance;
			}
		}
	}

	/// <summary>
	/// Switches state and runs the entry work for the new state, ignoring a request for the current
	/// state. currentState is set only at the end, so each case can still read the state being
	/// left.
	/// </summary>
	private void setState(State newState)
	{
		if(newState == currentState) return;

		switch(newState)
		{
			// The game is now playing.
			case State.Playing:
				// Shows the sprites that fit the current goal type. For a new game, Reset then
				// lays out a fresh goal.
				SetActiveEnabled();

				// Resuming from Pause keeps score, goal and timers; any other previous state
				// starts a new game.
				if(currentState == State.Pause)
				{
					// Unpause Game.
					if(heroController)
					{
						heroController.Unpause();
					}

					// Objects hidden at pause come back. Their coroutines kept running but did not
					// advance their clocks while paused.
					if(bonusGoalObject != null) bonusGoalObject.SetActive(true);
					foreach(Transform circle in radiatingCircles)
					{
						circle.gameObject.SetActive(true);
					}

					// Unpause Background Music.
					SoundAgent.UnpauseSounds();
					SoundAgent.PlayBackgroundMusic(false);
				}
				else
				{
					Reset();
					if(heroController)
					{
						heroController.enabled = true;
					}
				}
				break;

			// Hit pause.
			case State.Pause:
				// Hides every goal sprite; on resume SetActiveEnabled decides which ones come
				// back.
				SetAllEnabled(false);

				// Pause Box.
				if(heroController)
				{
					heroController.Pause();
				}

				// The bonus goal and radiating circles are deactivated, not destroyed, and the
				// current totals are handed to ScoreAgent.UpdateScore.
				if(bonusGoalObject != null) bonusGoalObject.SetActive(false);
				foreach(Transform circle in radiatingCircles)
				{
					circle.gameObject.SetActive(false);
				}

				// Update Score.
				ScoreAgent.UpdateScore(score, goalsScore, goalPostsScore, bonusGoalsScore);

				// Misses.
				if(miss1Sprite) miss1Sprite.enabled = false;
				// The strike sprites are hidden during pause; SetActiveEnabled rebuilds them from
				// currentStrikes on resume.
				if(miss2Sprite) miss2Sprite.enabled = false;
				if(miss3Sprite) miss3Sprite.enabled = false;

				// Pause Background Music.
				SoundAgent.PauseSounds();
				SoundAgent.PauseBackgroundMusic();
				break;

			// The game is over.
			case State.PostGame:
			{
				// Ends the game: explosion seeds are destroyed, the bonus goal and its pending
				// schedule are stopped, and the hero is disabled. When wrongRadialPrefab is set,
				// the final wrong-hit circle from DoWrongHit later pushes the game-over screen.
				SetAllEnabled(false);

				for(int i = 0; i < multiTargetExplosionSeedSprites.Count; i++)
				{
					if(multiTargetExplosionSeedSprites[i] != null)
					{
						// Each seed sprite is a child of the object that was instantiated, so the
						// parent is destroyed to remove the whole object.
						Destroy(multiTargetExplosionSeedSprites[i].transform.parent.gameObject);
					}
				}
				multiTargetExplosionSeedSprites.Clear();

				StopBonusGoal();
				// WaitAndCreateBonusGoal was started by name, and a coroutine started by name can
				// only be stopped by name.
				StopCoroutine("WaitAndCreateBonusGoal");

				if(heroController)
				{
					heroController.enabled = false;
				}

				SoundAgent.PauseBackgroundMusic();
				SoundAgent.PlayClip(SoundAgent.SoundEffects.GameOver);
				HintAgent.DestroyAllHints();
				break;
			}

			// The game is over.
			case State.Invalid:
			{
				// The same teardown as PostGame without the game-over sound, used when the
				// component is disabled.
				SetAllEnabled(false);

				for(int i = 0; i < multiTargetExplosionSeedSprites.Count; i++)
				{
					if(multiTargetExplosionSeedSprites[i] != null)
					{
						Destroy(multiTargetExplosionSeedSprites[i].transform.parent.gameObject);
					}
				}
				multiTargetExplosionSeedSprites.Clear();

				StopBonusGoal();
				StopCoroutine("WaitAndCreateBonusGoal");

				if(heroController)
				{
					heroController.enabled = false;
				}

				SoundAgent.PauseBackgroundMusic();
				HintAgent.DestroyAllHints();
				break;
			}
		}

		currentState = newState;
	}

	/// <summary>
	/// Starts a new game. It randomises the colour pack, stops this component's coroutines,
	/// destroys leftover circles, clears score, strikes and labels, and restores base speed and
	/// multi-target limits. It ends with setNextGoal to lay out the first goal.
	/// </summary>
	private void Reset()
	{
		ColorAgent.RandomizeColorPack();

		if(scoreController) scoreController.displayString = string.Empty;
		else if(scoreLabel) scoreLabel.text = string.Empty;

		if(strikesController) strikesController.displayString = string.Empty;
		else if(strikesLabel) strikesLabel.text = string.Empty;

		if(deltaScoreLabel)
		{
			deltaScoreLabel.text = string.Empty;
			deltaScoreLabel.color = ColorAgent.GetCurrentColorPack().posBackgroundColor;
		}

		// Coroutines stop first, so no running RadiateCircle is left holding a circle destroyed
		// below. This also cancels any pending bonus goal and grow-in.
		StopAllCoroutines();
		for(int i = 0; i < radiatingCircles.Count; i++)
		{
			Destroy(radiatingCircles[i].gameObject);
		}
		radiatingCircles.Clear();

		currentStrikes = string.Empty;
		score = 0;
		goalsScore = 0;
		goalPostsScore = 0;
		bonusGoalsScore = 0;
		currentComboMultiplier = 1.0f;

		speed = baseSpeed;
		isCounterClockwise = false;
		// Every game starts with this combo window and this multi-target cap.
		multiDuration = 0.9f;
		currentMaxMultiTarget = 3;
		if(heroController)
		{
			heroController.enabled = true;
			heroController.setSpeed(speed);
		}

		if(goalSprite) goalSprite.enabled = true;
		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			goalPostLeftSprites[i].enabled = true;
			goalPostRightSprites[i].enabled = true;
		}

		// Pause stuff.
		if(pauseSprite) pauseSprite.enabled = true;

		// Misses.
		if(miss1Sprite) miss1Sprite.enabled = false;
		if(miss2Sprite) miss2Sprite.enabled = false;
		if(miss3Sprite) miss3Sprite.enabled = false;

		// An Invalid goal and action tell MechanicScheduleAgent, through setNextGoal, that nothing
		// has been played yet.
		currentGoal = GoalType.Invalid;
		lastHit = HitType.Invalid;
		lastAction = ActionType.Invalid;
		MechanicScheduleAgent.ResetGoalWeights();
		SoundAgent.PlayBackgroundMusic(true);
		SoundAgent.PlayClip(SoundAgent.SoundEffects.GameStart);
		// Old multi-target objects are destroyed before setNextGoal may create new ones.
		ClearMultiTargets();
		setNextGoal();
	}

	/// <summary>
	/// Shows or hides every goal-related sprite at once, whatever the goal type. The null checks
	/// cover sprites that are destroyed or not yet registered.
	/// </summary>
	private void SetAllEnabled(bool newEnabled)
	{
		if(goalSprite) goalSprite.enabled = newEnabled;
		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			if(goalPostLeftSprites[i] != null) goalPostLeftSprites[i].enabled = newEnabled;
			if(goalPostRightSprites[i] != null) goalPostRightSprites[i].enabled = newEnabled;
		}

		if(railRenderer != null) railRenderer.enabled = newEnabled;
		for(int i = 0; i < numRailPosts; i++)
		{
			if(railPostSprites[i] != null) railPostSprites[i].enabled = newEnabled;
		}

		foreach(KeyValuePair<int, UISprite> kvp in multiTargetGoalSprites)
		{
			if(kvp.Value != null) kvp.Value.enabled = newEnabled;
		}

		foreach(KeyValuePair<int, UISprite> kvp in multiTargetGoalPostSprites)
		{
			if(kvp.Value != null) kvp.Value.enabled = newEnabled;
		}

		for(int i = 0; i < multiTargetExplosionSeedSprites.Count; i++)
		{
			if(multiTargetExplosionSeedSprites[i] != null) multiTargetExplosionSeedSprites[i].enabled = newEnabled;
		}

		if(pauseSprite) pauseSprite.enabled = newEnabled;
	}

	/// <summary>
	/// Shows only the sprites the current goal type uses and is called on every switch to Playing.
	/// A stationary goal shows its centre and inner posts, a moving goal all posts, a rail its line
	/// and post, and a multi-target only the targets not yet hit.
	/// </summary>
	private void SetActiveEnabled()
	{
		bool isActive = currentGoal == GoalType.Stationary || currentGoal == GoalType.Moving;
		if(goalSprite) goalSprite.enabled = isActive;
		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			// i < 1 selects the posts next to the centre; the outer ones appear only for a moving
			// goal.
			if(goalPostLeftSprites[i] != null) goalPostLeftSprites[i].enabled = ((i < 1 || currentGoal == GoalType.Moving) && isActive);
			if(goalPostRightSprites[i] != null) goalPostRightSprites[i].enabled = ((i < 1 || currentGoal == GoalType.Moving) && isActive);
		}

		if(railRenderer != null) railRenderer.enabled = currentGoal == GoalType.Rail;
		for(int i = 0; i < numRailPosts; i++)
		{
			if(railPostSprites[i] != null) railPostSprites[i].enabled = currentGoal == GoalType.Rail;
		}

		foreach(KeyValuePair<int, UISprite> kvp in multiTargetGoalSprites)
		{
			if(kvp.Value != null) kvp.Value.enabled = currentGoal == GoalType.MultiTarget && !activeMultiTargets[kvp.Key];
		}

		foreach(KeyValuePair<int, UISprite> kvp in multiTargetGoalPostSprites)
		{
			// A post is shown while its target centre, found through GetMainMultiTargetIndex, is
			// still unhit.
			if(kvp.Value != null) kvp.Value.enabled = currentGoal == GoalType.MultiTarget && !activeMultiTargets[GetMainMultiTargetIndex(kvp.Key)];
		}

		for(int i = 0; i < multiTargetExplosionSeedSprites.Count; i++)
		{
			multiTargetExplosionSeedSprites[i].enabled = currentGoal == GoalType.MultiTarget;
		}

		// The pause sprite shows only while there are no strikes, since incrementStrikes hides it
		// on the first.
		if(pauseSprite) pauseSprite.enabled = currentStrikes == string.Empty;

		// Strike sprites are rebuilt from the strike string, one sprite per X.
		switch(currentStrikes)
		{
			// No miss.
			case (""):
				if(miss1Sprite) miss1Sprite.enabled = false;
				if(miss2Sprite) miss2Sprite.enabled = false;
				if(miss3Sprite) miss3Sprite.enabled = false;
				break;

			// 1 miss.
			case ("X"):
				if(miss1Sprite) miss1Sprite.enabled = true;
				if(miss2Sprite) miss2Sprite.enabled = false;
				if(miss3Sprite) miss3Sprite.enabled = false;
				break;

			// 2 miss.
			case ("XX"):
				if(miss1Sprite) miss1Sprite.enabled = true;
				if(miss2Sprite) miss2Sprite.enabled = true;
				if(miss3Sprite) miss3Sprite.enabled = false;
				break;

			// 3 miss.
			case ("XXX"):
				if(miss1Sprite) miss1Sprite.enabled = true;
				if(miss2Sprite) miss2Sprite.enabled = true;
				if(miss3Sprite) miss3Sprite.enabled = true;
				break;
		}
	}

	// This will get the index of the main index (largest goalPost) for a given multi target post index.
	private int GetMainMultiTargetIndex(int index)
	{
		// Tries the cell itself, then the cell before, then the cell after as a target centre. A
		// centre returns itself, a post after its centre finds it one step back, and a post before
		// its centre finds it one step forward. If none of the three is a centre, index + 1 is
		// returned anyway, so callers pass only cells of the current layout.
		int mainIndex = index;
		if(!activeMultiTargets.ContainsKey(mainIndex))
		{
			mainIndex = (index + (numCells - 1)) % numCells;
		}
		if(!activeMultiTargets.ContainsKey(mainIndex))
		{
			mainIndex = (index + 1) % numCells;
		}
		return mainIndex;
	}

	/// <summary>
	/// Adds one X to the strike string and shows the matching strike sprite. The third strike
	/// records the game with ScoreAgent.AddScore and moves to PostGame, so code that checks for the
	/// end of the game must run after this call.
	/// </summary>
	private void incrementStrikes()
	{
		// Do Vibrate.
		if(DeviceAgent.ShouldVibrate())
		{
			Handheld.Vibrate();
		}

		// Pause stuff.
		if(pauseSprite) pauseSprite.enabled = false;

		// Strikes are kept as a string of X characters, so the switch below matches the text of
		// one, two or three strikes.
		currentStrikes += "X";
		switch(currentStrikes)
		{
			case "X":
				if(miss1Sprite) miss1Sprite.enabled = true;
				break;
			case "XX":
				if(miss2Sprite) miss2Sprite.enabled = true;
				break;
			case "XXX":
				if(miss3Sprite) miss3Sprite.enabled = true;
				
				// Add score to total.
				ScoreAgent.AddScore(score, goalsScore, goalPostsScore, bonusGoalsScore);

				setState(State.PostGame);
				break;
		}
	}

	// Input //
	private void ActionButtonDown(int fingerIndex, Vector2 fingerPos)
	{
		// Pause button is currently being ignored.
		if(fingerPos.y / Screen.height > 0.875f) return;

		// Touches above 87.5% of screen height have already returned, so they never score or
		// strike. In Playing, holding a finger sets isEvaluatingHits, and on a rail each hero move
		// then runs evaluateHit again until release.
		switch(currentState)
		{
			case State.Playing:
			{
				isEvaluatingHits = true;
				evaluateHit();
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Releasing ends hit evaluation. If a rail was being ground, the release finishes it: speed
	/// rises by 0.2 after a goal-post hit or by 0.3 otherwise, the rail hint may complete, a bonus
	/// goal may be scheduled, the hero gains a segment and the next goal is set.
	/// </summary>
	private void ActionButtonUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isEvaluatingHits = false;
		
		if(currentGoal == GoalType.Rail && currentState == State.Playing && isGrinding)
		{
			// This will slightly reward once the rail has ended and compensate for grinding on the rail.
			if(lastHit == HitType.GoalPost)
			{
				updateSpeed(speed + deltaSpeed * goalPostSpeedDelta);
			}
			else
			{
				updateSpeed(speed + deltaSpeed * goalSpeedDelta);
			}
			
			// More than minNumHitsOnRail rail cells must have been hit in this rail.
			if(numHitsOnRail > minNumHitsOnRail)
			{
				HintAgent.CompleteHint(HintAgent.HintType.RailHint);
			}

			if(!hasBonusGoal && MechanicScheduleAgent.ShouldCreateBonusGoal())
			{
				StartCoroutine("WaitAndCreateBonusGoal");
			}

			if(heroController) heroController.IncrementNumSegments();
			setNextGoal();
		}
	}

	/// <summary>
	/// Judges one press against the hero's cell. The order of checks decides the outcome: the bonus
	/// goal first, then any cell isInRange gives for the current goal, then the rail buffer cells,
	/// which are ignored, and otherwise a wrong hit. Stationary, moving and completed multi-target
	/// goals then call setNextGoal, while a rail waits for release or a miss.
	/// </summary>
	private void evaluateHit()
	{
		oldScore = score;
		// -1 is used when no hero is registered. It matches neither the -2 of an absent bonus goal
		// nor any board cell.
		int currentIndex = -1;

		if(heroController)
		{
			currentIndex = heroController.getCurrentIndex();
		}

		// Bonus goal.
		if(currentIndex == bonusGoalIndex)
		{
			// Score.
			score += (ulong)Mathf.RoundToInt(scoreBonusGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));

			// Dub Crouch.
			if(bonusGoalRadialPrefab)
			{
				DoBonusHit(BoardAgent.GetPositionAt(currentIndex) + Vector3.forward);
			}

			// Update status.
			lastHit = HitType.Bonus;
			// A bonus hit reports to the scheduler right away, while goal hits are reported later
			// when setNextGoal runs.
			lastAction = ActionType.BonusGoalHit;
			MechanicScheduleAgent.UpdateGoalWeights(lastAction, currentGoal);

			bonusGoalsScore++;
			// A bonus adds 0.5 to the multiplier. From 1.0 it becomes 1.5, so the next goal at
			// base speed earns 150 * 1.5 = 225.
			currentComboMultiplier += bonusGoalComboMultiplier;
			if(currentComboMultiplier > maxComboMultiplier)
			{
				currentComboMultiplier = maxComboMultiplier;
			}
			SoundAgent.PlayClip(SoundAgent.SoundEffects.BonusGoalHit);
			StopBonusGoal();

			// Needed for grind.
			int nextIndex = isTargetCounterClockwise ? (currentIndex + 1) % numCells : (currentIndex + (numCells - 1)) % numCells;
			if(currentGoal == GoalType.Rail && isInRange(nextIndex))
			{
				isGrinding = true;
			}
			if(!isGrinding && !isInRange(nextIndex))
			{
				isEvaluatingHits = false;
			}
			// Restarting the combo window makes a goal hit within multiDuration after the bonus a
			// combo.
			multiBeginTime = Time.time;

            if(heroController) heroController.IncrementNumSegments();

			// Hints
			HintAgent.UpdateHint(HintAgent.HintType.BonusHit1, true);
			HintAgent.UpdateHint(HintAgent.HintType.BonusHit2, true);

			GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.luckyLucky);
		}
		// Goals in Range.
		else if(isInRange(currentIndex))
		{
			// Rail.
			if(currentGoal == GoalType.Rail)
			{
				// Rail Post.
				if(isRailPost(currentIndex))
                {
                    // Reaching the rail post after pressing the rail's entry end is a combo worth
                    // double goal points. Without that entry press it scores as a plain goal.
                    if (hitFirstRailPost)
                    {
                        // Score.
                        score += (ulong)Mathf.RoundToInt(scoreGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1) * 2);

                        // Blank Hit.
                        if (blankRadialPrefab && Time.time - lastHitTime < lastHitDuration)
						{
							// Within lastHitDuration of the previous hit, a background-coloured
							// blank circle is emitted next to the coloured one.
							StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							if(comboRadialPrefab)
							{
								StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							}
						}
						else if(comboRadialPrefab)
						{
							StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
						}
						lastHit = HitType.Combo;
						SoundAgent.PlayClip(SoundAgent.SoundEffects.ComboHit);
					}
					else
					{
						// Score.
						if(score == 0)
						{
							// The first scoring press of a game earns a flat amount instead of the
							// formula, since score is still zero.
							score += scoreFirstGoal;
						}
						else
						{
							score += (ulong)Mathf.RoundToInt(scoreGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
						}

						// Blank Hit.
						if((lastHit == HitType.Combo || lastHit == HitType.Goal)
							&& blankRadialPrefab && Time.time - lastHitTime < lastHitDuration)
						{
							StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							if(goalRadialPrefab)
							{
								StartCoroutine(RadiateCircle(goalRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							}
						}
						else if(goalRadialPrefab)
						{
							StartCoroutine(RadiateCircle(goalRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
						}
						lastHit = HitType.Goal;
						SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalHit);
					}

					// Update
					goalsScore++;
					// Each rail-post hit adds goalComboMultiplier, 0.25, to the multiplier.
					currentComboMultiplier += goalComboMultiplier;
					if(currentComboMultiplier > maxComboMultiplier)
					{
						currentComboMultiplier = maxComboMultiplier;
					}
				}
				// Rail Hit.
				else
				{
					// Score.
					if(score == 0)
					{
						// A rail cell other than the post counts as a goal-post hit for points,
						// counters, circles and multiplier.
						score += scoreFirstGoalPost;
					}
					else
					{
						score += (ulong)Mathf.RoundToInt(scoreGoalPost * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
					}

					// Blank Hit.
					if(lastHit == HitType.GoalPost && blankRadialPrefab 
						&& Time.time - lastHitTime < lastHitDuration)
					{
						StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
						if(goalPostRadialPrefab)
						{
							StartCoroutine(RadiateCircle(goalPostRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward, blankDelay));
						}
					}
					else if(goalPostRadialPrefab)
					{
						StartCoroutine(RadiateCircle(goalPostRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
					}
					lastHit = HitType.GoalPost;
					SoundAgent.PlayClip(SoundAgent.SoundEffects.RailHit);

					// Update
					goalPostsScore++;
					currentComboMultiplier += goalPostComboMultiplier;
					if(currentComboMultiplier > maxComboMultiplier)
					{
						currentComboMultiplier = maxComboMultiplier;
					}

					// Only while not yet grinding can a rail cell set hitFirstRailPost, and only
					// when it is the rail's entry end. That is currentGoalIndex when
					// counterclockwise and currentGoalIndex + railLength + 1 when clockwise, the
					// end opposite the one isRailPost checks.
					if(!isGrinding)
					{
						if(isCounterClockwise)
						{
							if(currentIndex == currentGoalIndex)
							{
								hitFirstRailPost = true;
							}
						}
						else
						{
							if(currentIndex == (currentGoalIndex + railLength + 1) % numCells)
							{
								hitFirstRailPost = true;
							}
						}
					}
				}

				// Every rail cell sets grinding and the hit time and adds to numHitsOnRail. The
				// goal is replaced only on release or on a miss.
				lastAction = ActionType.RailHit;
				isGrinding = true;
				lastHitTime = Time.time;
				numHitsOnRail++;
			}
			// Stationary and Moving Parts.
			else if(currentGoal == GoalType.Stationary || currentGoal == GoalType.Moving)
			{
				// Goal.
				if(currentIndex == currentGoalIndex)
				{
					// Combo.
					if(score > 0 && Time.time - multiBeginTime < multiDuration)
					{
						// Score.
						score += (ulong)Mathf.RoundToInt(scoreGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1) * 2);

						// Radiate.
						if(goal)
						{
							// When a goal or combo hit came within lastHitDuration, a blank circle
							// is added. The coloured circle is drawn at the goal object's
							// position, which for a moving goal is its current cell.
							if((lastHit == HitType.Combo || lastHit == HitType.Goal) 
								&& blankRadialPrefab && Time.time - lastHitTime < lastHitDuration)
							{
								StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
								if(comboRadialPrefab)
								{
									StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, goal.transform.position));
								}
							}
							else if(comboRadialPrefab)
							{
								StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, goal.transform.position));
							}
							lastHit = HitType.Combo;
						}
                        SoundAgent.PlayClip(SoundAgent.SoundEffects.ComboHit);

                        // Hints.
                        HintAgent.UpdateHint(HintAgent.HintType.Combo1, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo2, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo3, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo4, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo5, true);
					}
					else
					{
						// Score.
						if(score == 0)
						{
							score += scoreFirstGoal;
						}
						else
						{
							score += (ulong)Mathf.RoundToInt(scoreGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
						}

						// Radiate.
						if(goal)
						{
							if((lastHit == HitType.Combo || lastHit == HitType.Goal) 
								&& blankRadialPrefab && Time.time - lastHitTime < lastHitDuration)
							{
								StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
								if(goalRadialPrefab)
								{
									StartCoroutine(RadiateCircle(goalRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, goal.transform.position));
								}
							}
							else if(goalRadialPrefab)
							{
								StartCoroutine(RadiateCircle(goalRadialPrefab, ColorAgent.GetCurrentColorPack().goalColor, goal.transform.position));
							}
							lastHit = HitType.Goal;
						}
                        SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalHit);
					}

					// A centre hit adds 0.25 to the multiplier and deltaSpeed * goalSpeedDelta,
					// 0.3, to speed.
					goalsScore++;
					currentComboMultiplier += goalComboMultiplier;
					if(currentComboMultiplier > maxComboMultiplier)
					{
						currentComboMultiplier = maxComboMultiplier;
					}

					// Update speed.
					updateSpeed(speed + deltaSpeed * goalSpeedDelta);

					// Achievements.
					GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.bullseyeMaster);
				}
				// Goal Post Hit //
				else
				{
					// Combo.
					if(score > 0 && Time.time - multiBeginTime < multiDuration)
					{
						// Score.
						score += (ulong)Mathf.RoundToInt(scoreGoalPost * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1) * 2);

						// Radiate.
						if(lastHit == HitType.GoalPost && blankRadialPrefab 
							&& Time.time - lastHitTime < lastHitDuration)
						{
							// Goal posts can also combo, at double goal-post points. After a
							// repeat goal-post hit, the coloured circle starts blankDelay after
							// the blank one.
							StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							if(comboRadialPrefab)
							{
								StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward, blankDelay));
							}
						}
						else if(comboRadialPrefab)
						{
							StartCoroutine(RadiateCircle(comboRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
						}
                        SoundAgent.PlayClip(SoundAgent.SoundEffects.ComboHit);

                        // Hints.
                        HintAgent.UpdateHint(HintAgent.HintType.Combo1, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo2, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo3, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo4, true);
						HintAgent.UpdateHint(HintAgent.HintType.Combo5, true);
					}
					else
					{
						// Score.
						if(score == 0)
						{
							score += scoreFirstGoalPost;
						}
						else
						{
							score += (ulong)Mathf.RoundToInt(scoreGoalPost * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
						}

						// Radiate.
						if(lastHit == HitType.GoalPost && blankRadialPrefab 
							&& Time.time - lastHitTime < lastHitDuration)
						{
							StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
							if(goalPostRadialPrefab)
							{
								StartCoroutine(RadiateCircle(goalPostRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward, blankDelay));
							}
						}
						else if(goalPostRadialPrefab)
						{
							StartCoroutine(RadiateCircle(goalPostRadialPrefab, ColorAgent.GetCurrentColorPack().goalPostColor, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward));
						}
						lastHit = HitType.GoalPost;
                        SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalPostHit);
                    }

					// A goal-post hit changes the multiplier by goalPostComboMultiplier and adds
					// deltaSpeed * goalPostSpeedDelta, 0.2, to speed.
					goalPostsScore++;
					currentComboMultiplier += goalPostComboMultiplier;
					if(currentComboMultiplier > maxComboMultiplier)
					{
						currentComboMultiplier = maxComboMultiplier;
					}

					// Update speed.
					updateSpeed(speed + deltaSpeed * goalPostSpeedDelta);

					// Achievements.
					GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.soClose);
				}

				// lastAction is set here, and setNextGoal just below reports it to
				// MechanicScheduleAgent with the goal type being left.
				switch(currentGoal)
				{
					case GoalType.Stationary:
						lastAction = ActionType.StationaryGoalHit;
						break;
					case GoalType.Moving:
						lastAction = ActionType.MovingGoalHit;
						break;
				}
				
				// Stationary and moving goals are replaced after every scoring press.
				setNextGoal();

				// Do Hero Hit.
				if(heroController) heroController.IncrementNumSegments();

				// Update hit time.
				lastHitTime = Time.time;
			}
			// MultiTarget
			else if(currentGoal == GoalType.MultiTarget)
			{
				// Index of main index (post with least bullseye).
				int mainIndex = GetMainMultiTargetIndex(currentIndex);
				// A press on a post is credited to the target centre next to it; isGoalPost
				// records that the centre itself was not pressed.
				bool isGoalPost = mainIndex != currentIndex;

				int numActive = 0;
				int indexBefore = (mainIndex + (numCells - 1)) % numCells;
				int indexAfter = (mainIndex + 1) % numCells;
				bool activeMulti = activeMultiTargets[mainIndex];
				// The target is marked as hit before counting, so numActive includes it: the
				// second distinct target hit gives numActive 2.
				activeMultiTargets[mainIndex] = true;
				bool isAllTargetComplete = true;
				foreach(KeyValuePair<int, bool> kvp in activeMultiTargets)
				{
					if(kvp.Value) numActive++;
					else isAllTargetComplete = false;
				}

				// Grow seed for the center index.
				if(!activeMulti)
				{
					// A target scores only on its first hit; pressing an already hit target or one
					// of its posts only plays a sound.
					if(isGoalPost)
					{
						// The seed grows at the pressed post in the post colour. It grows larger
						// the more targets are already hit.
						if(multiTargetGoalPostObjects.ContainsKey(currentIndex) && goalRadialPrefab)
						{
							// Grow seed.
							GameObject go = Instantiate(goalRadialPrefab, BoardAgent.GetPositionAt(currentIndex) + Vector3.forward, rotation) as GameObject;
							go.name = "ExplosionSeed";
							UISprite sprite = go.GetComponentInChildren<UISprite>();
							if(sprite)
							{
								sprite.color = ColorAgent.GetCurrentColorPack().goalPostColor;
								multiTargetExplosionSeedSprites.Add(sprite);

								// Start updating stuff.
								StartCoroutine("DoShake", sprite.transform.parent.gameObject);
								StartCoroutine(DoPartialGrow(sprite, numActive));
								multiTargetExplosionSeeds.Add(currentIndex, ColorAgent.GetCurrentColorPack().goalPostColor);
							}
						}

						// Score.
						multiTargetScoreSum += (ulong)Mathf.RoundToInt(scoreGoalPost * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
						// Points go into multiTargetScoreSum at the multiplier and speed of this
						// moment, and they reach score only on completion.
						goalPostsScore++;

						// Achievements.
						GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.soClose);

						// Goal post isn't goal.
						isMultiTargetAllGoalHits = false;
					}
					else
					{
						// Grow seed.
						if(goalRadialPrefab)
						{
							GameObject go = Instantiate(goalRadialPrefab, BoardAgent.GetPositionAt(mainIndex) + Vector3.forward, rotation) as GameObject;
							go.name = "ExplosionSeed";
							UISprite sprite = go.GetComponentInChildren<UISprite>();
							if(sprite)
							{
								sprite.color = ColorAgent.GetCurrentColorPack().goalColor;
								multiTargetExplosionSeedSprites.Add(sprite);

								// Start updating stuff.
								StartCoroutine("DoShake", sprite.transform.parent.gameObject);
								StartCoroutine(DoPartialGrow(sprite, numActive));
								multiTargetExplosionSeeds.Add(mainIndex, ColorAgent.GetCurrentColorPack().goalColor);
							}
						}

						// Score.
						multiTargetScoreSum += (ulong)Mathf.RoundToInt(scoreGoal * currentComboMultiplier * ((speed - baseSpeed) / (maxSpeed - baseSpeed) * (scoreSpeedRange - 1) + 1));
						goalsScore++;

						// Achievements.
						GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.bullseyeMaster);
					}

					// Deactivate targets.
					multiTargetGoalSprites[mainIndex].enabled = false;
					// Once a target is hit, its centre and both posts are hidden, whichever of the
					// three was pressed.
					multiTargetGoalPostSprites[indexBefore].enabled = false;
					multiTargetGoalPostSprites[indexAfter].enabled = false;
				}

				// Increase occurencse to hit all targets.
				if(isAllTargetComplete)
				{
					// Completion raises the multiplier by 0.5 when every press hit a centre, and
					// by 0.25 otherwise.
					if(isMultiTargetAllGoalHits)
					{
						currentComboMultiplier += bonusGoalComboMultiplier;
					}
					else
					{
						currentComboMultiplier += goalComboMultiplier;
					}
					if(currentComboMultiplier > maxComboMultiplier)
					{
						currentComboMultiplier = maxComboMultiplier;
					}

					// Update speed.
					updateSpeed(speed + deltaSpeed * goalSpeedDelta);
					
					// Reward for getting the multi target.
					if(isMultiTargetAllGoalHits)
					{
						// An all-centre completion multiplies the sum by the number of targets.
						// Three centre hits of 150 each, at multiplier 1 and base speed, give 450
						// * 3 = 1350.
						multiTargetScoreSum *= (ulong)currentNumMultiTarget;
					}
					SoundAgent.PlayClip(SoundAgent.SoundEffects.BonusGoalHit);
					
					// Add the multitarget score sum.
					score += multiTargetScoreSum;

					// Start sequence that radiates from the explosion seed.
					if(goalRadialPrefab)
					{
						// Each seed is replayed as a radiating circle in its own colour, and then
						// all seeds are destroyed.
						foreach(KeyValuePair<int, Color> kvp in multiTargetExplosionSeeds)
						{
							StartCoroutine(RadiateCircle(goalRadialPrefab, kvp.Value, BoardAgent.GetPositionAt(kvp.Key) + Vector3.forward));
						}
					}

					// Destroy all explosions seeds.
					for(int i = 0; i < multiTargetExplosionSeedSprites.Count; i++)
					{
						Destroy(multiTargetExplosionSeedSprites[i].transform.parent.gameObject);
					}
					multiTargetExplosionSeedSprites.Clear();

					// Do Hit.
					lastAction = ActionType.MultiTargetHit;
					// Completing a multi-target that has the current maximum count allows one more
					// target next time, up to baseMaxMultiTarget.
					if(currentNumMultiTarget == currentMaxMultiTarget)
					{
						currentMaxMultiTarget++;
						if(currentMaxMultiTarget > baseMaxMultiTarget)
						{
							currentMaxMultiTarget = baseMaxMultiTarget;
						}
					}
					setNextGoal();

					// Do Hero Hit.
                    if (heroController) heroController.IncrementNumSegments();

					// Increment counter for most recent action.
					lastHitTime = Time.time;

					// Hint.
					HintAgent.CompleteHint(HintAgent.HintType.MultiHint);
				}
				else
				{
					if(isGoalPost)
					{
						SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalPostHit);
					}
					else
					{
						SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalHit);
					}
				}
			}
		}
		// Ignore button presses for buffer locations.
		else if(!isRailPostBuffer(currentIndex))
		{
			// Ignore button presses for quick speed.
			if(lastAction != ActionType.Miss || Time.time - lastHitTime >= radiateDuration)
			{
				// Wrong Hit.
				incrementStrikes();

				// Dub Crouch.
				if(wrongRadialPrefab)
				{
					// Presses within radiateDuration, 0.75 s, after a miss are ignored, so rapid
					// taps on empty cells cost one strike. DoWrongHit runs after incrementStrikes,
					// so it sees PostGame on the third strike and adds the circle that pushes the
					// game-over screen.
					DoWrongHit(BoardAgent.GetPositionAt(currentIndex) + Vector3.forward);
				}

				// After the sound, a miss keeps only a quarter of the speed gained over base. For
				// example, 35.875 drops to (35.875 - 11.75) * 0.25 + 11.75 = 17.78.
				SoundAgent.PlayClip(SoundAgent.SoundEffects.MissHit);

				// Update Speed.
				updateSpeed((speed - baseSpeed) * 0.25f + baseSpeed);
				isEvaluatingHits = false;
				lastAction = ActionType.Miss;
				// The combo multiplier is left unchanged; only speed, hero segments and the strike
				// count fall.
				MechanicScheduleAgent.UpdateGoalWeights(lastAction, currentGoal);

				// Do Hero Miss.
				if(currentState != State.PostGame)
				{
					// After a miss that ends the game the hero is left alone. Otherwise it loses a
					// segment, and a miss while grinding abandons the rail for a new goal.
					if(heroController) heroController.LowerNumSegments();
					if(isGrinding)
					{
						setNextGoal();
					}
				}
				isGrinding = false;
				lastHitTime = Time.time;

				// Hints
				HintAgent.UpdateHint(HintAgent.HintType.Miss1, true);
				HintAgent.UpdateHint(HintAgent.HintType.Miss2, true);
				HintAgent.UpdateHint(HintAgent.HintType.Miss3, true);
				HintAgent.ClearHint();
			}
		}

		// Text Updates.
		if(scoreController) scoreController.displayString = score == 0 ? string.Empty : score.ToString("n0");
		else if(scoreLabel) scoreLabel.text = score == 0 ? string.Empty : score.ToString("n0");

		// As with the score above, which shows grouped thousands and stays blank at zero, a
		// registered FontController takes precedence over the plain label.
		if(strikesController) strikesController.displayString = currentStrikes;
		else if(strikesLabel) strikesLabel.text = currentStrikes;

		ulong deltaScore = 0;
		if(deltaScoreLabel)
		{
			if(deltaScore == 0)
			{
				deltaScoreLabel.text = string.Empty;
			}
			else
			{
				deltaScoreLabel.text = deltaScore.ToString();
			}
		}

		// Create bonus goal if possible.
		if(!hasBonusGoal && MechanicScheduleAgent.ShouldCreateBonusGoal())
		{
			// Any press, scored or not, may schedule a bonus goal when none is pending. It is
			// started by name so that StopCoroutine can cancel it.
			StartCoroutine("WaitAndCreateBonusGoal");
		}
	}

	/// <summary>
	/// Stores the new speed, capped at maxSpeed with no lower bound, and passes it to the hero.
	/// heroController must be registered before any call.
	/// </summary>
	public void updateSpeed(float newSpeed)
	{
		speed = newSpeed;
		if(speed > maxSpeed) speed = maxSpeed;
		heroController.setSpeed(speed);
	}

	/// <summary>
	/// Registration hooks let scene objects attach the hero and HUD pieces; each one is ignored
	/// while no instance exists.
	/// </summary>
	public static void RegisterHeroController(HeroController newHeroController)
	{
		if(instance) instance.heroController = newHeroController;
	}

	/// <summary>
	/// Forwarded to internalHeroControllerMoved, which judges a held press again on every hero step
	/// while a rail is the goal.
	/// </summary>
	public static void HeroControllerMoved()
	{
		if(instance)
		{
			instance.internalHeroControllerMoved();
		}
	}

	public static void RegisterLabel(UILabel newScoreLabel)
	{
		if(instance) instance.scoreLabel = newScoreLabel;
	}

	public static void RegisterFontControllers(FontController newScoreController)
	{
		if(instance)
		{
			instance.scoreController = newScoreController;
		}
	}

	public static void RegisterPauseSprite(UISprite newPauseSprite)
	{
		if(instance) instance.pauseSprite = newPauseSprite;
	}

	public static void RegisterMissSprites(UISprite newMiss1Sprite, UISprite newMiss2Sprite, UISprite newMiss3Sprite)
	{
		if(instance)
		{
			instance.miss1Sprite = newMiss1Sprite;
			instance.miss2Sprite = newMiss2Sprite;
			instance.miss3Sprite = newMiss3Sprite;
		}
	}

	public static void UnregisterScoreLabel()
	{
		if(instance) instance.scoreLabel = null;
	}

	public static void UnregisterFontControllers()
	{
		if(instance)
		{
			instance.scoreController = null;
		}
	}

	public static void UnregisterPauseSprite()
	{
		if(instance) instance.pauseSprite = null;
	}

	public static void UnregisterMissSprites()
	{
		if(instance)
		{
			instance.miss1Sprite = null;
			instance.miss2Sprite = null;
			instance.miss3Sprite = null;
		}
	}

	/// <summary>
	/// Only a rail is judged again on movement, and only while playing with the finger still down.
	/// A held press therefore scores each rail cell the hero passes.
	/// </summary>
	private void internalHeroControllerMoved()
	{
		if(currentGoal == GoalType.Rail && currentState == State.Playing && isEvaluatingHits)
		{
			evaluateHit();
		}
	}

	/// <summary>
	/// Tells whether a cell lies in the scoring window of the current goal. A stationary goal
	/// covers its centre and one cell each side, and a moving goal its centre and numHalfGoalPosts
	/// each side. A rail covers currentGoalIndex to currentGoalIndex + railLength + numRailPosts,
	/// and a multi-target each centre with its two neighbours.
	/// </summary>
	private bool isInRange(int index)
	{
		switch(currentGoal)
		{
			case GoalType.Rail:
			{
				// Adjust Rail positions for the post trail after you hit the last rail post.
				int boardBeginPosition = (currentGoalIndex + (numCells - (numRailPosts - 1))) % numCells;
				int boardEndPosition = (currentGoalIndex + railLength + numRailPosts) % numCells;
				// When the window crosses the seam, begin exceeds end and the test splits in two.
				// A stationary goal at cell 0 of 32 gives begin 31 and end 1, matching 31 or 0..1.
				if(boardBeginPosition < boardEndPosition)
				{
					return (index >= boardBeginPosition && index <= boardEndPosition);
				}
				return (index >= boardBeginPosition && index <= numCells) || (index >= 0 && index <= boardEndPosition);
			}
			case GoalType.Stationary:
			case GoalType.Moving:
			{
				int cellsEachSide = currentGoal == GoalType.Moving ? numHalfGoalPosts : 1;
				int boardBeginPosition = (currentGoalIndex + (numCells - cellsEachSide)) % numCells;
				int boardEndPosition = (currentGoalIndex + cellsEachSide) % numCells;

				if(boardBeginPosition < boardEndPosition)
				{
					return (index >= boardBeginPosition && index <= boardEndPosition);
				}
				return (index >= boardBeginPosition && index <= numCells) || (index >= 0 && index <= boardEndPosition);
			}
			case GoalType.MultiTarget:
			{
				bool toReturn = false;
				// Every target is checked, so a cell next to any centre counts.
				foreach(int pos in multiPositions)
				{
					int boardBeginPosition = (pos + (numCells - 1)) % numCells;
					int boardEndPosition = (pos + 1) % numCells;
					if(index == pos || index == boardBeginPosition || index == boardEndPosition)
					{
						toReturn = true;
					}
				}
				return toReturn;
			}
		}
		// An Invalid goal has no range, so every press then falls through to the buffer and miss
		// checks.
		return false;
	}

	/// <summary>
	/// Finds the rail post cell. With one post it is currentGoalIndex + railLength + 1 when
	/// counterclockwise and currentGoalIndex when clockwise, where GrowInTarget leaves the post
	/// sprite.
	/// </summary>
	private bool isRailPost(int index)
	{
		for(int i = 0; i < numRailPosts; i++)
		{
			if(isCounterClockwise)
			{
				if(index == (currentGoalIndex + railLength + (i + 1)) % numCells)
				{
					return true;
				}
			}
			else
			{
				if(index == (currentGoalIndex + (numCells - i)) % numCells)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the cell just outside each end of a rail, currentGoalIndex - 1 and currentGoalIndex +
	/// railLength + 2, where presses neither score nor strike.
	/// </summary>
	private bool isRailPostBuffer(int index)
	{
		if(currentGoal != GoalType.Rail) return false;

		if(index == (currentGoalIndex + (numCells - numRailPosts)) % numCells)
		{
			return true;
		}
		if(index == (currentGoalIndex + railLength + (numRailPosts + 1)) % numCells)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Empties all multi-target state and destroys the target and post objects. The sprite maps are
	/// only cleared, since their sprites sit under those objects.
	/// </summary>
	private void ClearMultiTargets()
	{
		multiPositions.Clear();
		activeMultiTargets.Clear();

		multiTargetGoalSprites.Clear();
		multiTargetGoalPostSprites.Clear();

		multiTargetExplosionSeeds.Clear();

		foreach(KeyValuePair<int, GameObject> kvp in multiTargetGoalObjects)
		{
			Destroy(kvp.Value);
		}
		multiTargetGoalObjects.Clear();

		foreach(KeyValuePair<int, GameObject> kvp in multiTargetGoalPostObjects)
		{
			Destroy(kvp.Value);
		}
		multiTargetGoalPostObjects.Clear();
	}

	/// <summary>
	/// Picks and lays out the next goal. It resets the per-goal press flags, may flip the direction
	/// and chooses a centre within a quarter ring of the hero. It then reports the last action to
	/// MechanicScheduleAgent, asks it for the next goal type, shows and places that type's objects,
	/// and restarts GrowInTarget.
	/// </summary>
	private void setNextGoal()
	{
		isEvaluatingHits = false;
		isGrinding = false;
		hitFirstRailPost = false;
		// GrowInTarget is started by name at the end of this method, so a grow-in still running
		// for the old goal is stopped here first.
		StopCoroutine("GrowInTarget");
		multiBeginTime = Time.time;

		// Randomize rotations.
		if(Random.value < 0.5f)
		{
			// Each new goal flips the direction with even odds.
			isCounterClockwise = !isCounterClockwise;
		}

		// Find next goal location.
		int currentIndex = 0;
		if(heroController)
		{
			currentIndex = heroController.getCurrentIndex();
		}
		// The window reaches a quarter of the ring on each side of the hero. With 32 cells and the
		// hero at cell 2, begin is 26 and end is 10.
		int beginPosition = (currentIndex + (numCells - Mathf.RoundToInt(numCells * 0.25f))) % numCells;
		int endPosition = (currentIndex + Mathf.RoundToInt(numCells * 0.25f)) % numCells;
		
		// Random.Range needs its arguments ordered low to high. When the window crosses the seam,
		// its end is moved one ring on, and the pick is wrapped back onto the ring.
		if(endPosition < beginPosition)
		{
			endPosition += numCells;
		}

		// The integer Random.Range excludes its upper end. With begin 26 and end 42 the pick is
		// 26..41, which wraps to 26..31 or 0..9; an unwrapped window such as 8..24 gives 8..23.
		currentGoalIndex = Random.Range(beginPosition, endPosition) % numCells;

		// Update Positional Stuff.
		if(goal != null)
		{
			goal.transform.position = BoardAgent.GetPositionAt(currentGoalIndex) + Vector3.forward;
		}
		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			goalPostLeftObjects[i].transform.position = BoardAgent.GetPositionAt((currentGoalIndex + (numCells - (i + 1))) % numCells) + Vector3.forward;
			goalPostRightObjects[i].transform.position = BoardAgent.GetPositionAt((currentGoalIndex + (i + 1)) % numCells) + Vector3.forward;
		}

		// Get type of goal.
		MechanicScheduleAgent.UpdateGoalWeights(lastAction, currentGoal);
		// The weights have just been updated with the goal type being left; here currentGoal is
		// replaced.
		currentGoal = MechanicScheduleAgent.GetNextGoalType();
		if(hackyMode) currentGoal = GoalType.Rail;

		switch(currentGoal)
		{
			case GoalType.Stationary:
			{
				// Hints.
				HintAgent.UpdateHint(HintAgent.HintType.CircleStop101, true);
				HintAgent.UpdateHint(HintAgent.HintType.GoalTarget, true);

				// A stationary goal shows only the inner post pair at full alpha, and the outer
				// posts are hidden.
				goalPostLeftSprites[0].alpha = 1;
				goalPostLeftSprites[0].enabled = true;
				goalPostRightSprites[0].alpha = 1;
				goalPostRightSprites[0].enabled = true;

				if(goalSprite)
				{
					goalSprite.alpha = 1;
					goalSprite.enabled = true;
				}
				for(int i = 1; i < numHalfGoalPosts; i++)
				{
					goalPostLeftSprites[i].enabled = false;
					goalPostRightSprites[i].enabled = false;
				}

				// Turn of the rail.
				if(railRenderer) railRenderer.enabled = false;
				for(int i = 0; i < numRailPosts; i++)
				{
					railPostSprites[i].enabled = false;
				}
				break;
			}
			case GoalType.Moving:
			{
				// The target runs opposite to the current direction flag, at a random speed 1 to 6
				// below the hero's.
				isTargetCounterClockwise = !isCounterClockwise;
				currentTargetSpeed = speed - 1f - targetSpeedDelta * Random.value;
				if(toTargetSpeed < 1f)
				{
					toTargetSpeed = 1f;
				}
				currentTargetDistance = 0f;

				// Target Stuff.
				if(goalSprite) goalSprite.enabled = true;

				// Post alphas rise from 0.4 to 1 toward the side the target heads for. With two
				// posts per side, counterclockwise gives the left posts 0.7 and 0.4, the right
				// posts 0.7 and 1.0, and the centre 0.7.
				if(isTargetCounterClockwise)
				{
					for(int i = 0; i < numHalfGoalPosts; i++)
					{
						goalPostLeftSprites[i].alpha = (maxTargetAlpha - minTargetAlpha) * (numHalfGoalPosts - i - 1) / numHalfGoalPosts + minTargetAlpha;
						goalPostLeftSprites[i].enabled = true;
						goalPostRightSprites[i].alpha = (maxTargetAlpha - minTargetAlpha) * (i + 1) / numHalfGoalPosts + minTargetAlpha;
						goalPostRightSprites[i].enabled = true;
					}
				}
				else
				{
					for(int i = 0; i < numHalfGoalPosts; i++)
					{
						goalPostLeftSprites[i].alpha = (maxTargetAlpha - minTargetAlpha) * (i + 1) / numHalfGoalPosts + minTargetAlpha;
						goalPostLeftSprites[i].enabled = true;
						goalPostRightSprites[i].alpha = (maxTargetAlpha - minTargetAlpha) * (numHalfGoalPosts - i - 1) / numHalfGoalPosts + minTargetAlpha;
						goalPostRightSprites[i].enabled = true;
					}
				}
				
				if(goalSprite) goalSprite.alpha = (maxTargetAlpha - minTargetAlpha) * 0.5f + minTargetAlpha;
				for(int i = 1; i < numHalfGoalPosts; i++)
				{
					goalPostLeftSprites[i].enabled = true;
					goalPostRightSprites[i].enabled = true;
				}

				// Turn of the rail.
				if(railRenderer) railRenderer.enabled = false;
				for(int i = 0; i < numRailPosts; i++)
				{
					railPostSprites[i].enabled = false;
				}
				break;
			}
			case GoalType.Rail:
			{
				// Hints.
				HintAgent.UpdateHint(HintAgent.HintType.RailHint, false);

				// Turn off target goals.
				if(goalSprite) goalSprite.enabled = false;
				for(int i = 0; i < numHalfGoalPosts; i++)
				{
					goalPostLeftSprites[i].enabled = false;
					goalPostRightSprites[i].enabled = false;
				}

				numHitsOnRail = 0;

				// Randomize rail.
				railLength = Random.Range(6, 13);
					
				// Prevent rail from starting positions.
				if(heroController)
				{
					// railLength, drawn above from 6 to 12, shifts the rail along the direction
					// flag when the hero lies outside it. The rail is then shifted the other way
					// when the hero lies inside it after that step.
					if(!isInRange(heroController.getCurrentIndex()))
					{
						if(isCounterClockwise)
						{
							currentGoalIndex = (currentGoalIndex + railLength) % numCells;
						}
						else
						{
							currentGoalIndex = (currentGoalIndex + (numCells - railLength)) % numCells;
						}
					}
					if(isInRange(heroController.getCurrentIndex()))
					{
						if(isCounterClockwise)
						{
							currentGoalIndex = (currentGoalIndex + (numCells - railLength)) % numCells;
						}
						else
						{
							currentGoalIndex = (currentGoalIndex + railLength) % numCells;
						}
					}
				}

				if(isCounterClockwise)
				{
					for(int i = 0; i < numRailPosts; i++)
					{
						// Counterclockwise puts the post at the far end, currentGoalIndex +
						// railLength + 1, and clockwise at currentGoalIndex. Both draw the line
						// from railBeginIndex to railEndIndex and differ in material and in the
						// end GrowInTarget starts from.
						railPostObjects[i].transform.position = BoardAgent.GetPositionAt((currentGoalIndex + railLength + 1 + i) % numCells) + Vector3.forward;
					}
					
					if(railRenderer)
					{
						if(railRendererMaterialLeft)
						{
							railRenderer.material = railRendererMaterialLeft;
						}

						railBeginIndex = currentGoalIndex;
						railEndIndex = (currentGoalIndex + railLength + 1) % numCells;
						railPositions = BoardAgent.GetPositionsBetween(railBeginIndex, railEndIndex, railRendererDensity, true);
					}
				}
				else
				{
					for(int i = 0; i < numRailPosts; i++)
					{
						railPostObjects[i].transform.position = BoardAgent.GetPositionAt(currentGoalIndex) + Vector3.forward;
					}

					if(railRenderer)
					{
						if(railRendererMaterialRight)
						{
							railRenderer.material = railRendererMaterialRight;
						}

						railBeginIndex = currentGoalIndex;
						railEndIndex = (currentGoalIndex + railLength + 1) % numCells;
						railPositions = BoardAgent.GetPositionsBetween(railBeginIndex, railEndIndex, railRendererDensity, true);
					}
				}
				
				// Update Rail Object.
				for(int i = 0; i < numRailPosts; i++)
				{
					railPostSprites[i].enabled = true;
				}

				if(railRenderer)
				{
					railRenderer.enabled = true;
				}
				break;
			}
			case GoalType.MultiTarget:
			{
				// Hints.
				HintAgent.UpdateHint(HintAgent.HintType.MultiHint, false);

				// Turn off target goals.
				if(goalSprite) goalSprite.enabled = false;
				for(int i = 0; i < numHalfGoalPosts; i++)
				{
					goalPostLeftSprites[i].enabled = false;
					goalPostRightSprites[i].enabled = false;
				}

				// Turn off the rail.
				if(railRenderer) railRenderer.enabled = false;
				for(int i = 0; i < numRailPosts; i++)
				{
					railPostSprites[i].enabled = false;
				}

				// Create multi targets.
				ClearMultiTargets();
				// The count is drawn from 2 to currentMaxMultiTarget and spread evenly. Four
				// targets on 32 cells sit 8 apart starting at currentGoalIndex, while odd counts
				// start a quarter of the way round the ring.
				currentNumMultiTarget = Random.Range(minMultiTarget, (currentMaxMultiTarget + 1));
				int spacing = numCells / currentNumMultiTarget;
				for(int i = 0; i < currentNumMultiTarget; i++)
				{
					int pos;
					if((currentNumMultiTarget % 2) == 0)
					{
						pos = (currentGoalIndex + (i * spacing)) % numCells;
					}
					else
					{
						pos = (Mathf.RoundToInt(numCells * 0.25f) + (i * spacing)) % numCells;
					}
					multiPositions.Add(pos);
					// Dictionary.Add throws on a repeated key, so centres and their posts rely on
					// the spacing to keep every cell distinct.
					activeMultiTargets.Add(pos, false);
				}

				// Create sprites (each goalPrefab is 3 wide).
				for(int i = 0; i < currentNumMultiTarget; i++)
				{
					if(goalPrefab)
					{
						// Target.
						GameObject go = Instantiate(goalPrefab, BoardAgent.GetPositionAt(multiPositions[i]) + Vector3.forward, rotation) as GameObject;
						go.name = "MultiTarget";
						multiTargetGoalObjects.Add(multiPositions[i], go);
						UISprite sprite = go.GetComponentInChildren<UISprite>();
						if(sprite)
						{
							multiTargetGoalSprites.Add(multiPositions[i], sprite);
						}
					}

					if(goalPostPrefab)
					{
						// Target.
						int goalPostIndex = (multiPositions[i] + (numCells - 1)) % numCells;
						GameObject go = Instantiate(goalPostPrefab, BoardAgent.GetPositionAt(goalPostIndex) + Vector3.forward, rotation) as GameObject;
						go.name = "MultiTargetPost";
						multiTargetGoalPostObjects.Add(goalPostIndex, go);
						UISprite sprite = go.GetComponentInChildren<UISprite>();
						if(sprite)
						{
							multiTargetGoalPostSprites.Add(goalPostIndex, sprite);
						}

						// Target.
						goalPostIndex = (multiPositions[i] + 1) % numCells;
						go = Instantiate(goalPostPrefab, BoardAgent.GetPositionAt(goalPostIndex) + Vector3.forward, rotation) as GameObject;
						go.name = "MultiTargetPost";
						multiTargetGoalPostObjects.Add(goalPostIndex, go);
						sprite = go.GetComponentInChildren<UISprite>();
						if(sprite)
						{
							multiTargetGoalPostSprites.Add(goalPostIndex, sprite);
						}
					}
				}

				// Multi Stuffs.
				isMultiTargetAllGoalHits = true;
				// Each multi-target starts out assuming every press will hit a centre, with an
				// empty score sum.
				multiTargetScoreSum = 0;
				break;
			}
		}

		StartCoroutine("GrowInTarget");
		HintAgent.ClearHint();
	}

	/// <summary>
	/// Emits numWrongHits circles 0.125 s apart in alternating negative and positive background
	/// colours. When the state is already PostGame, two more are added; the last, at index 5 and
	/// 0.625 s, is marked final so that its end pushes the game-over screen.
	/// </summary>
	private void DoWrongHit(Vector3 startPosition)
	{
		bool isFinalHit = currentState == State.PostGame;
		int maxWrongHits = isFinalHit ? (numWrongHits + 2) : numWrongHits;
		// Wrong Hit Circles.
		for(int i = 0; i < maxWrongHits; i++)
		{
			if(i % 2 == 0)
			{
				StartCoroutine(RadiateCircle(wrongRadialPrefab, ColorAgent.GetCurrentColorPack().negBackgroundColor, startPosition, i * wrongHitInterval));
			}
			else if(isFinalHit && i == maxWrongHits - 1)
			{
				StartCoroutine(RadiateCircle(wrongRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, startPosition, i * wrongHitInterval, true));
			}
			else
			{
				StartCoroutine(RadiateCircle(wrongRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, startPosition, i * wrongHitInterval));
			}
		}
	}

	/// <summary>
	/// Emits numBonusHits bonus circles 0.15 s apart, and each circle after the first is paired
	/// with a blank circle.
	/// </summary>
	private void DoBonusHit(Vector3 startPosition)
	{
		float bonusInterval = 0.15f;
		// Bonus Hit Circles.
		for(int i = 0; i < numBonusHits; i++)
		{
			if(i > 0 && blankRadialPrefab)
			{
				StartCoroutine(RadiateCircle(blankRadialPrefab, ColorAgent.GetCurrentColorPack().posBackgroundColor, startPosition, i * bonusInterval));
			}
			StartCoroutine(RadiateCircle(bonusGoalRadialPrefab, ColorAgent.GetCurrentColorPack().bonusGoalColor, startPosition, i * bonusInterval));
		}
	}

	/// <summary>
	/// After an optional delay, grows a circle from zero to 55 units over radiateDuration, easing
	/// by lerp to the power 1.25 and fading to the background colour over the last eighth. Paused
	/// time does not count, and circles made during pause start hidden until setState reactivates
	/// them. A final circle does not fade and pushes the game-over screen when it is done.
	/// </summary>
	private IEnumerator RadiateCircle(GameObject prefab, Color newColor, Vector3 startPosition, float delay = 0f, bool isFinal = false)
	{
		if(prefab == null) yield break;
		
		Vector3 fromScale = new Vector3(0f, 0f, 1f);
		Vector3 toScale = new Vector3(55f, 55f, 1f);

		GameObject radiationObject = Instantiate(prefab, startPosition + Vector3.forward, rotation) as GameObject;
		UISprite radiationSprite = radiationObject.GetComponentInChildren<UISprite>();
		radiationSprite.transform.localScale = fromScale;
		radiationSprite.color = newColor;
		// Older circles move one unit along Vector3.forward, so depth order among live circles
		// follows creation order.
		foreach(Transform radiatingCircle in radiatingCircles)
		{
			radiatingCircle.position += Vector3.forward;
		}
		radiatingCircles.Add(radiationObject.transform);

		if(currentState == State.Pause)
		{
			radiationObject.SetActive(false);
		}

		// Delay.
		yield return new WaitForSeconds(delay);
		
		float currentTime = 0f;
		float fadeOutPoint = 0.875f;
		
		do
		{
			if(currentState != State.Pause)
			{
				currentTime += Time.deltaTime;
			}
			float lerp = currentTime / radiateDuration;
			radiationSprite.transform.localScale = Vector3.Lerp(fromScale, toScale, Mathf.Pow(lerp, 1.25f));
			// From lerp 0.875 to 1 the colour blends into the background; at lerp 0.9375 it is
			// halfway.
			if(!isFinal && lerp >= fadeOutPoint)
			{
				radiationSprite.color = Color.Lerp(newColor, ColorAgent.GetCurrentColorPack().posBackgroundColor, (lerp - fadeOutPoint) / (1 - fadeOutPoint));
			}
			
			yield return null;
		}
		while(currentTime < radiateDuration);

		// Wait a little bit.
		yield return new WaitForSeconds(0.125f);

		// The short hold before this runs on real time, not the pause-aware clock.
		if(isFinal)
		{
			ScreenAgent.PushScreen(ScreenAgent.ScreenType.GameOver);
		}

		// Delete.
		radiatingCircles.Remove(radiationObject.transform);
		Destroy(radiationObject);
	}

	/// <summary>
	/// Grows the new goal in over growInTargetDuration of unpaused time. Sprites scale from zero to
	/// scale, and colours blend from background to goal or post colour while each sprite keeps its
	/// own alpha. For a rail it also walks the post along the rail at hero speed, adding line
	/// vertices per cell, and afterwards it snaps everything to the final state.
	/// </summary>
	private IEnumerator GrowInTarget()
	{
		Vector3 fromScale = new Vector3(0f, 0f, 1f);
		Vector3 toScale = new Vector3(scale, scale, 1f);

		// Initialize.
		if(goalSprite != null)
		{
			goalSprite.transform.localScale = fromScale;
		}

		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			goalPostLeftSprites[i].transform.localScale = fromScale;
			goalPostRightSprites[i].transform.localScale = fromScale;
		}

		float currentTime = 0f;
		int currentRailPostIndex = railBeginIndex;
		int numVertices = 1;

		// Special rail stuff.
		float railPostTargetDistance = 0f;
		if(currentGoal == GoalType.Rail)
		{
			railRenderer.SetVertexCount(numVertices);
			railRenderer.SetPosition(numVertices - 1, railPositions[numVertices - 1] + Vector3.forward * 1.1f);
			for(int i = 0; i < numRailPosts; i++)
			{
				railPostSprites[i].transform.position = BoardAgent.GetPositionAt(currentRailPostIndex) + Vector3.forward;
			}
			// Counterclockwise rails grow from railBeginIndex toward railEndIndex; clockwise rails
			// grow from railEndIndex back toward railBeginIndex.
			if(!isCounterClockwise)
			{
				currentRailPostIndex = railEndIndex;
			}
		}

		// Grow In.
		Vector3 currentScale;
		Color currentColor;
		do
		{
			if(currentState != State.Pause)
			{
				currentTime += Time.deltaTime;
			}
			float lerp = currentTime / growInTargetDuration;

			// Target Sprite.
			currentScale = Vector3.Lerp(fromScale, toScale, Mathf.Clamp01(lerp * growInGoalPostModifier));
			currentColor = Color.Lerp(ColorAgent.GetCurrentColorPack().posBackgroundColor, ColorAgent.GetCurrentColorPack().goalColor, lerp);
			if(goalSprite != null)
			{
				goalSprite.transform.localScale = currentScale;
				// Only RGB is animated; each sprite keeps its own alpha, such as the moving goal's
				// grading.
				currentColor.a = goalSprite.color.a;
				goalSprite.color = currentColor;
			}

			// Multi Sprite.
			if(currentGoal == GoalType.MultiTarget)
			{
				foreach(KeyValuePair<int, UISprite> pair in multiTargetGoalSprites)
				{
					pair.Value.transform.localScale = currentScale;
					currentColor.a = pair.Value.color.a;
					pair.Value.color = currentColor;
				}
			}

			// Check rail.
			if(currentGoal == GoalType.Rail)
			{
				// Move rail posts to increase the speed.
				if(isCounterClockwise ? currentRailPostIndex != railEndIndex : currentRailPostIndex != railBeginIndex)
				{
					// The same angular stepping as the moving target in Update, at the hero's
					// speed, so the rail unrolls as fast as the hero moves.
					railPostTargetDistance += speed * Time.deltaTime / radius;
					while(railPostTargetDistance >= arcDistance)
					{
						// Increment Goal Position
						currentRailPostIndex = isCounterClockwise ? (currentRailPostIndex + 1) % numCells : (currentRailPostIndex + (numCells - 1)) % numCells;
						
						Vector3 newPosition = BoardAgent.GetPositionAt(currentRailPostIndex);
						for(int i = 0; i < numRailPosts; i++)
						{
							railPostSprites[i].transform.position = newPosition + Vector3.forward;
						}

						railPostTargetDistance -= arcDistance;
					
						// Update LineRenderer.
						numVertices += railRendererDensity;
						railRenderer.SetVertexCount(numVertices);
						for(int i = 0; i < numVertices; i++)
						{
							if(isCounterClockwise)
							{
								railRenderer.SetPosition(i, railPositions[i] + Vector3.forward * 1.1f);
							}
							else
							{
								// Clockwise fills the line from the last railPositions entry
								// backwards, so the drawn part grows back from the railEndIndex
								// end.
								railRenderer.SetPosition(numVertices - 1 - i, railPositions[railPositions.Count - 1 - i] + Vector3.forward * 1.1f);
							}
						}
					}
				}

				// Rail Post Sprite.
				for(int i = 0; i < numRailPosts; i++)
				{
					currentColor.a = railPostSprites[i].color.a;
					railPostSprites[i].color = currentColor;
				}
			}

			// Goal Post Sprite.
			currentScale = Vector3.Lerp(fromScale, toScale, lerp);
			currentColor = Color.Lerp(ColorAgent.GetCurrentColorPack().posBackgroundColor, ColorAgent.GetCurrentColorPack().goalPostColor, lerp);
			for(int i = 0; i < numHalfGoalPosts; i++)
			{
				goalPostLeftSprites[i].transform.localScale = currentScale;
				currentColor.a = goalPostLeftSprites[i].color.a;
				goalPostLeftSprites[i].color = currentColor;

				goalPostRightSprites[i].transform.localScale = currentScale;
				currentColor.a = goalPostRightSprites[i].color.a;
				goalPostRightSprites[i].color = currentColor;
			}

			// Rail Renderer.
			if(railRenderer)
			{
				currentColor.a = railRenderer.material.color.a;
				railRenderer.material.color = currentColor;
			}

			// Multi Sprite.
			if(currentGoal == GoalType.MultiTarget)
			{
				foreach(KeyValuePair<int, UISprite> pair in multiTargetGoalPostSprites)
				{
					pair.Value.transform.localScale = currentScale;
					currentColor.a = pair.Value.color.a;
					pair.Value.color = currentColor;
				}
			}

			yield return null;
		}
		while(currentTime < growInTargetDuration);

		// Reset All Other Stuff.
		currentColor = ColorAgent.GetCurrentColorPack().goalColor;
		if(goalSprite != null)
		{
			goalSprite.transform.localScale = toScale;
			currentColor.a = goalSprite.color.a;
			goalSprite.color = currentColor;
		}

		// The rail post ends at railEndIndex when counterclockwise and at railBeginIndex when
		// clockwise, the cells isRailPost checks.
		for(int i = 0; i < numRailPosts; i++)
		{
			if(isCounterClockwise)
			{
				railPostSprites[i].transform.position = BoardAgent.GetPositionAt(railEndIndex) + Vector3.forward;
			}
			else
			{
				railPostSprites[i].transform.position = BoardAgent.GetPositionAt(railBeginIndex) + Vector3.forward;
			}
			
			railPostSprites[i].transform.localScale = toScale;
			currentColor.a = railPostSprites[i].color.a;
			railPostSprites[i].color = currentColor;
		}

		if(currentGoal == GoalType.Rail)
		{
			int numPositions = railPositions.Count;
			railRenderer.SetVertexCount(numPositions);
			for(int i = 0; i < numPositions; i++)
			{
				if(isCounterClockwise)
				{
					railRenderer.SetPosition(i, railPositions[i] + Vector3.forward * 1.1f);
				}
				else
				{
					railRenderer.SetPosition(numPositions - 1 - i, railPositions[railPositions.Count - 1 - i] + Vector3.forward * 1.1f);
				}
			}
		}

		if(currentGoal == GoalType.MultiTarget)
		{
			foreach(KeyValuePair<int, UISprite> pair in multiTargetGoalSprites)
			{
				pair.Value.transform.localScale = currentScale;
				currentColor.a = pair.Value.color.a;
				pair.Value.color = currentColor;
			}
		}

		currentColor = ColorAgent.GetCurrentColorPack().goalPostColor;
		for(int i = 0; i < numHalfGoalPosts; i++)
		{
			goalPostLeftSprites[i].transform.localScale = toScale;
			currentColor.a = goalPostLeftSprites[i].color.a;
			goalPostLeftSprites[i].color = currentColor;

			goalPostRightSprites[i].transform.localScale = toScale;
			currentColor.a = goalPostRightSprites[i].color.a;
			goalPostRightSprites[i].color = currentColor;
		}

		if(railRenderer)
		{
			currentColor.a = railRenderer.material.color.a;
			railRenderer.material.color = currentColor;
		}

		if(currentGoal == GoalType.MultiTarget)
		{
			foreach(KeyValuePair<int, UISprite> pair in multiTargetGoalPostSprites)
			{
				pair.Value.transform.localScale = currentScale;
				currentColor.a = pair.Value.color.a;
				pair.Value.color = currentColor;
			}
		}
	}

	/// <summary>
	/// Jitters an object within 0.125 units of its starting position every frame until it is
	/// destroyed or inactive. Unity's overloaded null check ends the loop after Destroy.
	/// </summary>
	private IEnumerator DoShake(GameObject go)
	{
		Vector3 beginPosition = go.transform.position;
		while(go != null && go.activeInHierarchy)
		{
			Vector2 randomOffset = Random.insideUnitCircle * 0.125f;
			go.transform.position = beginPosition + new Vector3(randomOffset.x, randomOffset.y, 0f);

			yield return null;
		}
	}

	/// <summary>
	/// Grows an explosion seed from scale to scale + 2 * size over 0.25 s of Time.time, fading it
	/// to half alpha and brightening it by 1.25 on dark backgrounds, then holds the result for
	/// another 0.25 s. With size 2 the seed goes from 0.6 to 4.6.
	/// </summary>
	private IEnumerator DoPartialGrow(UISprite sprite, int size)
	{
		float beginTime = Time.time;

		float beginScale = scale;
		float endScale = beginScale + size * 2f;

		Color beginColor = sprite.color;
		Color endColor = beginColor;
		Color backgroundColor = ColorAgent.GetCurrentColorPack().posBackgroundColor;
		Vector3 colorVector = new Vector3(backgroundColor.r, backgroundColor.g, backgroundColor.b);
		// A background whose RGB vector is shorter than 0.5 counts as dark.
		if(colorVector.magnitude < 0.5f)
		{
			endColor *= 1.25f;
		}

		endColor.a = 0.5f;

		float duration = 0.25f;
		float currentTime;
		do
		{
			yield return new WaitForEndOfFrame();

			currentTime = Time.time - beginTime;
			float lerp = currentTime / duration;

			if(sprite != null)
			{
				sprite.color = Color.Lerp(beginColor, endColor, lerp);
				sprite.transform.localScale = Vector3.one * Mathf.Lerp(beginScale, endScale, lerp);
			}
		}
		while(currentTime < duration);

		if(sprite != null)
		{
			sprite.color = endColor;
			sprite.transform.localScale = Vector3.one * endScale;
		}

		beginTime = Time.time;

		do
		{
			yield return new WaitForEndOfFrame();
			
			currentTime = Time.time - beginTime;
			
			if(sprite != null)
			{
				sprite.color = endColor;
				sprite.transform.localScale = Vector3.one * endScale;
			}
		}
		while(currentTime < duration);
	}

	/// <summary>
	/// Clears any bonus goal and marks one as pending at once, then waits 2.5 to 7.5 s, or not at
	/// all in hackyMode. It then picks a cell outside the three around the goal centre and starts
	/// CreateBonusGoal there by name, so StopBonusGoal can cancel it.
	/// </summary>
	private IEnumerator WaitAndCreateBonusGoal()
	{
		StopBonusGoal();
		hasBonusGoal = true;

		if(hackyMode)
		{
			yield return new WaitForSeconds(0f);
		}
		else
		{
			yield return new WaitForSeconds(2.5f + Random.value * 5f);
		}

		// Drawing from numCells - 3 values and shifting those at or past currentGoalIndex - 1 by
		// three skips that block. With 32 cells and the goal at 10, picks 0..28 map to 0..8 and
		// 12..31.
		bonusGoalIndex = Random.Range(0, numCells - 3);

		if(bonusGoalIndex >= currentGoalIndex - 1)
		{
			bonusGoalIndex += 3;
		}

		StartCoroutine("CreateBonusGoal", BoardAgent.GetPositionAt(bonusGoalIndex) + Vector3.forward * 0.5f);
	}

	/// <summary>
	/// Cancels a growing or showing bonus goal, destroys its object and clears the pending flag and
	/// index. It does not stop a WaitAndCreateBonusGoal that is still waiting; setState stops that
	/// coroutine itself.
	/// </summary>
	private void StopBonusGoal()
	{
		StopCoroutine("CreateBonusGoal");
		if(bonusGoalObject != null)
		{
			Destroy(bonusGoalObject);
		}
		hasBonusGoal = false;
		bonusGoalIndex = -2;
	}

	/// <summary>
	/// Shows the bonus goal in three unpaused phases: it grows and colours in over
	/// bonusAppearDuration, holds for bonusDuration minus two appear times, then shrinks and fades
	/// out. After that it destroys the object and clears the bonus state.
	/// </summary>
	private IEnumerator CreateBonusGoal(Vector3 startPosition)
	{
		if(bonusGoalPrefab == null) yield break;
		
		float bonusScale = scale * 1.1f;
		Vector3 fromScale = new Vector3(0f, 0f, 1f);
		Vector3 toScale = new Vector3(bonusScale, bonusScale, 1f);

		Color fromColor = ColorAgent.GetCurrentColorPack().posBackgroundColor;
		Color toColor = ColorAgent.GetCurrentColorPack().bonusGoalColor;

		bonusGoalObject = Instantiate(bonusGoalPrefab, startPosition, rotation) as GameObject;
		UISprite bonusGoalSprite = bonusGoalObject.GetComponentInChildren<UISprite>();
		bonusGoalSprite.transform.localScale = fromScale;

		float currentTime = 0f;
		float lerp;

		do
		{
			if(currentState != State.Pause)
			{
				currentTime += Time.deltaTime;
			}
			lerp = currentTime / bonusAppearDuration;
			bonusGoalSprite.transform.localScale = Vector3.Lerp(fromScale, toScale, lerp);
			bonusGoalSprite.color = Color.Lerp(fromColor, toColor, lerp);
			
			yield return null;
		}
		while(currentTime < bonusAppearDuration);
		
		bonusGoalSprite.transform.localScale = toScale;
		bonusGoalSprite.color = toColor;

		// Stay On Screen for a bit.
		float remainTime = bonusDuration - bonusAppearDuration * 2f;
		currentTime = 0f;
		do
		{
			if(currentState != State.Pause)
			{
				currentTime += Time.deltaTime;
			}
			
			yield return null;
		}
		while(currentTime < remainTime);

		fromScale = toScale;
		toScale = new Vector3(0f, 0f, 0f);

		fromColor = toColor;
		toColor = ColorAgent.GetCurrentColorPack().posBackgroundColor;

		currentTime = 0f;
		do
		{
			if(currentState != State.Pause)
			{
				currentTime += Time.deltaTime;
			}
			
			lerp = currentTime / bonusAppearDuration;
			bonusGoalSprite.transform.localScale = Vector3.Lerp(fromScale, toScale, lerp);
			bonusGoalSprite.color = Color.Lerp(fromColor, toColor, lerp);
			
			yield return null;
		}
		while(currentTime < bonusAppearDuration);

		bonusGoalSprite.transform.localScale = toScale;
		bonusGoalSprite.color = toColor;

		// Delete.
		Destroy(bonusGoalObject);
		hasBonusGoal = false;
		bonusGoalIndex = -2;
	}
}
