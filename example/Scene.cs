using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds in code what the game's scene holds in Unity: the main camera, the agents, the hero,
/// GameAgent with its prefabs, ScreenAgent with a prefab for each screen, and the hint prefab.
/// Each object is built inactive, given its inspector values, then activated, so every Awake
/// finds what it reads.
/// </summary>
public static class Scene
{
	// The scene's settings: goal weights in GameAgent.GoalType order (Stationary, Moving, Rail,
	// MultiTarget) and the bonus chance.
	public static readonly int[] GoalWeights = { 40, 20, 20, 20 };
	public const int NotBonusWeight = 90;
	public const int BonusWeight = 10;

	// Hint counters and texts for the hints the game raises; the others stay empty. A goal's
	// hints count from 2: ScreenAgent's first push of the game screen starts a run under the
	// title, and its first goal counts once.
	private static readonly (string hint, int counter, string text)[] Hints =
	{
		("RailHint", 2, "Hold your finger down along the rail"),
		("MultiHint", 2, "Stop on every target"),
		("CircleStop101", 3, "Stop the circle right on the goal"),
		("GoalTarget", 2, "Tap when the head reaches the goal"),
		("BonusHit1", 1, "Bonus! Catch them before they fade"),
		("BonusHit2", 2, "Another bonus!"),
		("Combo1", 1, "Combo: hit again quickly"),
		("Combo2", 2, "Combo x2"),
		("Combo3", 3, "Combo x3"),
		("Combo4", 4, "Combo x4"),
		("Combo5", 5, "Combo x5"),
		("Miss1", 1, "Missed: wait for the goal"),
		("Miss2", 2, "Two strikes"),
		("Miss3", 3, "Three strikes and the run is over"),
	};

	public static void Build(int[] goalWeights = null, int bonusWeight = BonusWeight)
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3(0, 0, -10);
		Camera mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographicSize = BoardAgent.radius * 2f;
		cameraObject.AddComponent<ScreenshotAgent>();

		Add<BoardAgent>();
		Add<ColorAgent>();
		Add<DeviceAgent>();
		Add<SoundAgent>(sound =>
		{
			for (int i = 0; i < sound.soundEffectClips.Length; ++i)
				sound.soundEffectClips[i] = new AudioClip(((SoundAgent.SoundEffects)i).ToString());
			sound.backgroundMusicClip = new AudioClip("BackgroundMusic");
		});
		Add<FontAgent>(fonts => SetFields<Font>(fonts, name => new Font(name)));
		Add<ScoreAgent>();
		Add<HintAgent>(hints =>
		{
			hints.resetOnStart = true;
			SetFields<string>(hints, name => string.Empty);
			foreach ((string hint, int counter, string text) in Hints)
			{
				typeof(HintAgent).GetField(hint + "MaxCounter").SetValue(hints, counter);
				typeof(HintAgent).GetField(hint + "TextString").SetValue(hints, text);
			}
			hints.hintPrefab = ScreenPrefab(typeof(HintScreen), 12);
			hints.hintPrefab.GetComponent<HintScreen>().fontController.isHint = true;
		});
		Add<MechanicScheduleAgent>(schedule =>
		{
			schedule.initialGoalWeights = (int[])(goalWeights ?? GoalWeights).Clone();
			schedule.initialNotBonusWeight = NotBonusWeight;
			schedule.initialBonusWeight = bonusWeight;
		});
		Add<AndroidButtonAgent>();
		Add<GameCenterAgent>(gameCenter =>
		{
			gameCenter.eventListener = Disabled<GameCenterEventListener>(gameCenter.gameObject);
			gameCenter.gcManager = Disabled<GCManager>(gameCenter.gameObject);
		});
		Add<GooglePlayGameServicesAgent>(gpgs =>
		{
			gpgs.eventListener = Disabled<GPGSEventListener>(gpgs.gameObject);
			gpgs.gpgsManager = Disabled<GPGSManager>(gpgs.gameObject);
		});
		Add<SocialAgent>();
		Add<FingerGestures>();

		Add<GameAgent>(game =>
		{
			game.goalPrefab = SpritePrefab("Goal");
			game.goalRadialPrefab = SpritePrefab("GoalRadial");
			game.goalPostPrefab = SpritePrefab("GoalPost");
			game.goalPostRadialPrefab = SpritePrefab("GoalPostRadial");
			game.wrongRadialPrefab = SpritePrefab("WrongRadial");
			game.comboRadialPrefab = SpritePrefab("ComboRadial");
			game.bonusGoalPrefab = SpritePrefab("BonusGoal");
			game.bonusGoalRadialPrefab = SpritePrefab("BonusGoalRadial");
			game.blankRadialPrefab = SpritePrefab("BlankRadial");
			game.railTrailPrefab = Engine.Prefab("RailTrail");
			game.railTrailPrefab.AddComponent<LineRenderer>();
			game.railRendererMaterialLeft = new Material("RailLeft");
			game.railRendererMaterialRight = new Material("RailRight");
		});

		// The hero registers itself with GameAgent in its Awake, so GameAgent comes first.
		Add<HeroController>(hero =>
		{
			hero.segmentPrefab = Engine.Prefab("Segment");
			hero.segmentPrefab.AddComponent<UISprite>();
		});

		Add<ScreenAgent>(screens =>
		{
			for (int i = 0; i < screens.ScreenPrefabs.Length; ++i)
				screens.ScreenPrefabs[i] = ScreenPrefab(typeof(GameScreen).Assembly.GetType((ScreenAgent.ScreenType)i + "Screen"), i);
		});
	}

	/// <summary>
	/// Puts a component on an object (a new one named after the type, unless given) the way a
	/// scene does: the object is inactive while its values are set, then Awake runs.
	/// </summary>
	public static T Add<T>(Action<T> setup = null, GameObject on = null) where T : Component
	{
		GameObject go = on ?? new GameObject(typeof(T).Name);
		go.SetActive(false);
		T agent = go.AddComponent<T>();
		if (setup != null)
			setup(agent);
		go.SetActive(true);
		return agent;
	}

	private static T Disabled<T>(GameObject go) where T : Behaviour
	{
		T component = go.AddComponent<T>();
		component.enabled = false;
		return component;
	}

	private static void SetFields<T>(object target, Func<string, T> value)
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.FieldType == typeof(T))
				field.SetValue(target, value(field.Name));
	}

	private static GameObject Child(string name, Transform parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}

	/// <summary>A root with a child that carries the sprite (the game destroys the sprite's parent).</summary>
	private static GameObject SpritePrefab(string name)
	{
		GameObject root = Engine.Prefab(name);
		Child("Sprite", root.transform).AddComponent<UISprite>();
		return root;
	}

	/// <summary>
	/// A root with UIRoot and the screen class, a "Camera" child, and under it one child for each
	/// public ButtonClickCallback, FontController, UILabel and UISprite field, named after the
	/// field and assigned to it. Buttons stand in a column on the left, texts on the right; each
	/// screen sits at its own x so that only its camera sees its buttons.
	/// </summary>
	private static GameObject ScreenPrefab(Type screenClass, int slot)
	{
		float width = Screen.width;
		float height = Screen.height;
		GameObject root = Engine.Prefab(screenClass.Name);
		root.transform.localPosition = new Vector3(1000f * (slot + 1), 0, 0);
		root.AddComponent<UIRoot>();
		Component screen = root.AddComponent(screenClass);
		GameObject cameraObject = Child("Camera", root.transform);
		cameraObject.transform.localPosition = new Vector3(0, 0, -10);
		Camera screenCamera = cameraObject.AddComponent<Camera>();
		screenCamera.orthographicSize = height * 0.5f;

		int buttonRow = 0;
		int textRow = 0;
		foreach (FieldInfo field in screenClass.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (type != typeof(ButtonClickCallback) && type != typeof(FontController) && type != typeof(UILabel) && type != typeof(UISprite))
				continue;
			GameObject part = Child(field.Name, cameraObject.transform);
			part.transform.localPosition = new Vector3(0, 0, 10);
			Component value;
			if (type == typeof(ButtonClickCallback))
			{
				// The game leaves the top eighth of the screen to the pause control.
				float y = screenClass == typeof(GameScreen) ? height * 0.4375f : height * (0.3f - 0.1f * buttonRow++);
				part.transform.localPosition = new Vector3(-width * 0.25f, y, 10);
				part.transform.localScale = new Vector3(width * 0.4f, height * 0.06f, 1);
				part.AddComponent<BoxCollider>();
				part.AddComponent<UISprite>();
				ButtonClickCallback button = part.AddComponent<ButtonClickCallback>();
				button.viewingCamera = screenCamera;
				value = button;
			}
			else if (type == typeof(FontController))
			{
				part.transform.localPosition = new Vector3(width * 0.25f, height * (0.3f - 0.1f * textRow++), 10);
				FontController text = part.AddComponent<FontController>();
				text.displayString = field.Name.Replace("Controller", string.Empty);
				text.colorNum = 5;
				value = text;
			}
			else
			{
				value = part.AddComponent(type);
			}
			field.SetValue(screen, value);
		}
		return root;
	}
}
