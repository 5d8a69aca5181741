/*
 * Checks game components one at a time. Most tests build a small scene by hand with Scene.Add and
 * then drive it through Engine.Frame, Tap, Swipe, Press and Wait before reading transforms,
 * colours, logs or private fields. Bare gives most of them a main camera whose view spans exactly
 * the screen in world units, so expected positions and sizes can be worked out from pixel sizes.
 * Tests that need the whole program call Launch instead, and those that pass one TempPrefs file to
 * two launches check what a relaunch keeps. Many checks read Engine.log, which collects the lines
 * the stubs print.
 */
using System;
using System.Linq;
using U3DXT.Core;
using UnityEngine;
using Xunit;

/// <summary>One test for each component job and public call (C1 to C13 in JOBS.md).</summary>
public class ComponentJobs : GameTest
{
	/// <summary>An empty scene with a main camera that maps one world unit to one pixel.</summary>
	private static Camera Bare(int width = 480, int height = 800)
	{
		Engine.Reset(width, height);
		return Scene.Add<Camera>(cam =>
		{
			cam.gameObject.tag = "MainCamera";
			cam.transform.localPosition = new Vector3(0, 0, -10);
			// With half the pixel height as orthographic size, the default 480x800 view runs from
			// -400 to 400 up and, at that aspect, from -240 to 240 across.
			cam.orthographicSize = height / 2f;
		});
	}

	[Fact]
	public void C01_GameCenterAgentKeepsItsConnectionAndEnablesItsParts()
	{
		// Both launches get the same prefs file, so the second one reads back what the first
		// stored.
		string prefs = TempPrefs();
		Launch(prefs: prefs);
		GameCenterAgent.SetHasConnectedGameCenter(true);
		GameCenterAgent.GameCenterConnectCancelled();
		GameCenterAgent.SetHasAttemptedToConnect(true);
		Assert.True(GameCenterAgent.GetGameCenterConnectedCancelled());
		Assert.True(GameCenterAgent.GetHasAttemptedToConnect());
		// After a cancelled connection the manager part stays off, even though a connection was
		// recorded.
		Assert.False(GameCenterAgent.instance.gcManager.enabled);

		Launch(prefs: prefs);
		// On relaunch the stored connection turns both parts on, but the cancelled flag reads
		// false, so it is not carried over the way the connection is.
		Assert.True(GameCenterAgent.GetHasConnectedGameCenter());
		Assert.False(GameCenterAgent.GetGameCenterConnectedCancelled());
		Assert.True(GameCenterAgent.instance.eventListener.enabled && GameCenterAgent.instance.gcManager.enabled);
		GameCenterAgent.DeactivateGameCenter();
		// Deactivating turns off both parts together.
		Assert.False(GameCenterAgent.instance.eventListener.enabled || GameCenterAgent.instance.gcManager.enabled);
	}

	[Fact]
	public void C02_TheShareSheetCarriesTheScreenshotOnceCaptured()
	{
		// Only on the iPhone platform are the device check and the two social services expected to
		// be set up; the plain Launch at the end expects no Twitter service.
		Launch(platform: RuntimePlatform.IPhonePlayer);
		Assert.True(CoreXT.IsDevice);
		Assert.NotNull(Get(SocialAgent.instance, "_twitter"));
		Assert.NotNull(Get(SocialAgent.instance, "_facebook"));
		SocialAgent.AttachCallBack();
		ScreenshotAgent.TakeScreenshot();
		// The screenshot is not available in the frame it is requested, so this first sheet
		// carries just three items: the message, a hashtag and a link.
		SocialAgent.ShowActivitySheet();
		string[] items = Engine.log.Where(l => l.StartsWith("share")).ToArray();
		Assert.Equal(3, items.Length);
		Assert.Equal("share: Try and stop me!", items[0]);
		Assert.Matches(@"^share: #\w+$", items[1]);
		Assert.Matches(@"^share: https?://\S+$", items[2]);
		// A frame lets the capture finish, so the second sheet ends with a 480x800 image, the
		// screen size.
		Engine.Frame();
		Engine.log.Clear();
		SocialAgent.ShowActivitySheet();
		Assert.Equal("share: image 480x800", Engine.log.Last(l => l.StartsWith("share")));
		Assert.Contains("Share to share sheet completed: True", (string)Get(SocialAgent.instance, "_log"));

		Launch();
		Assert.Null(Get(SocialAgent.instance, "_twitter"));
	}

	[Fact]
	public void C03_FontsFollowTheScreenResolution()
	{
		// 260 and 326 dpi count as high resolution and 160 as low, while 0 is invalid and still
		// falls back to the low-resolution font.
		foreach ((float dpi, DeviceAgent.ResolutionType type, string font) in new[] { (260f, DeviceAgent.ResolutionType.HiRes, "HiResScoreFont"), (326f, DeviceAgent.ResolutionType.HiRes, "HiResScoreFont"), (160f, DeviceAgent.ResolutionType.LoRes, "ScoreFont"), (0f, DeviceAgent.ResolutionType.Invalid, "ScoreFont") })
		{
			// Each case resets with its own dpi before Scene.Build, so the resolution type is
			// worked out from that value.
			Engine.Reset(dpi: dpi);
			Scene.Build();
			Assert.Equal(type, DeviceAgent.GetResolutionType());
			GameObject under = new GameObject("Text");
			under.transform.parent = Camera.main.transform;
			FontController text = Scene.Add<FontController>(t => t.currentFontType = FontAgent.FontType.Score, under);
			// The font is checked only after a frame, by which time the controller has picked its
			// style.
			Engine.Frame();
			Assert.Equal(font, ((GUIStyle)Get(text, "textStyle")).font.name);
		}
	}

	[Fact]
	public void C04_LayoutComponentsPlaceAndSizeOnStart()
	{
		Camera main = Bare();
		SetSizeOnStart size = Scene.Add<SetSizeOnStart>();
		// The denominators divide the screen: 480/4 gives 120 across and 800/2 gives 400 up.
		FillScreenOnStart fill = Scene.Add<FillScreenOnStart>(f => { f.verticalDenominator = 2; f.horizontalDenominator = 4; });
		// One quarter of the 480-wide view, measured from its left edge at -240, gives -120.
		AlignVerticallyOnStart align = Scene.Add<AlignVerticallyOnStart>(a => { a.numerator = 1; a.denominator = 4; });
		LowerOnStart lower = Scene.Add<LowerOnStart>(l => { l.numerator = 3; l.denominator = 2; l.transform.localPosition = new Vector3(0, 5, 0); });
		SetHeightOnStart height = Scene.Add<SetHeightOnStart>(h => { h.numFromBottom = 2; h.transform.localScale = new Vector3(1, 10, 1); });
		SetXOffsetOnStart offset = Scene.Add<SetXOffsetOnStart>(o => { o.xOffsetPercent = 2; o.transform.localScale = new Vector3(3, 1, 1); o.transform.localPosition = new Vector3(0, 7, 1); });
		// The expected 3.5 is lower's final position, so this check relies on LowerOnStart having
		// moved that object before centring reads it.
		CenterOnStart center = Scene.Add<CenterOnStart>(c => c.centeredObject = lower.transform);
		SizePlaneOnStart plane = Scene.Add<SizePlaneOnStart>();
		Camera textureCamera = Scene.Add<Camera>(c => c.targetTexture = new RenderTexture(1, 1, 0));
		Scene.Add<SizeRenderTextureOnStart>(null, textureCamera.gameObject);
		RandomRotationOnStart rotation = Scene.Add<RandomRotationOnStart>();
		TransformPositionController edge = Scene.Add<TransformPositionController>(t => { t.numerator = 1; t.denominator = 4; });
		// Checked before any frame, so this placement is already done when the component is added,
		// unlike the others, which are checked after Engine.Frame runs their Start.
		Assert.Equal(new Vector3(0, 200, -20), edge.transform.position);
		Engine.Frame();
		Assert.Equal(new Vector3(800 * (5 / 48f), 800 * (5 / 48f), 1), size.transform.localScale);
		Assert.Equal(new Vector3(120, 400, 1), fill.transform.localScale);
		Assert.Equal(new Vector3(-120, 0, 0), align.transform.localPosition);
		Assert.Equal(new Vector3(0, 3.5f, 0), lower.transform.localPosition);
		Assert.Equal(new Vector3(0, 25, 0), height.transform.localPosition);
		Assert.Equal(new Vector3(6, 7, 1), offset.transform.localPosition);
		Assert.Equal(new Vector3(0, 3.5f, 0), center.transform.localPosition);
		// 480/10 and 800/10, a Unity plane mesh being ten units on a side, with y left at 1.
		Assert.Equal(new Vector3(48, 1, 80), plane.transform.localScale);
		// The render texture created at 1x1 is expected to be resized to the screen.
		Assert.Equal((480, 800), (textureCamera.targetTexture.width, textureCamera.targetTexture.height));
		// The angle is random, so the test only checks that the rotation is no longer the
		// identity.
		Assert.NotEqual(1f, rotation.transform.localRotation.w);
	}

	[Fact]
	public void C05_ColourComponentsTakeThePackAndAPressTintsAndRestores()
	{
		Camera main = Bare();
		Scene.Add<ColorAgent>();
		ColorAgent.ColorPack pack = ColorAgent.GetCurrentColorPack();
		UISprite sprite = Scene.Add<UISprite>();
		// The expected colours tie colour numbers to the pack: 2 to goalColor, 3 to goalPostColor
		// and 4 to bonusGoalColor.
		Scene.Add<SetColorOnStart>(s => s.colorNum = 2, sprite.gameObject);
		UILabel label = Scene.Add<UILabel>();
		Scene.Add<SetColorOnEnable>(s => { s.colorNum = 3; s.alpha = 0.5f; }, label.gameObject);
		Renderer plain = Scene.Add<Renderer>();
		Scene.Add<SetColorOnStart>(s => s.colorNum = 4, plain.gameObject);
		Color post = pack.goalPostColor;
		post.a = 0.5f;
		// Checked before any frame, so SetColorOnEnable applies its colour and alpha as soon as it
		// is added, unlike SetColorOnStart.
		Assert.Equal(post, label.color);

		Scene.Add<FingerGestures>();
		Renderer face = Scene.Add<Renderer>(r => r.transform.localScale = new Vector3(100, 100, 1));
		Scene.Add<SetColorOnStart>(s => s.colorNum = 0, face.gameObject);
		Scene.Add<BoxCollider>(null, face.gameObject);
		// The face is 100 units wide around the origin, so a tap at the screen centre, 240 by 400,
		// lands on its collider.
		ButtonClickCallback button = Scene.Add<ButtonClickCallback>(b => b.viewingCamera = main, face.gameObject);
		bool pressed = false;
		button.OnButtonPress += () => pressed = true;
		Engine.Frame();
		Assert.Equal(pack.goalColor, sprite.color);
		Assert.Equal(pack.bonusGoalColor, plain.material.color);
		Engine.Tap(240, 400);
		// While pressed, the face is tinted half grey and the press event has not fired yet.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), face.material.color);
		Assert.False(pressed);
		// After 0.15 s the colour is back to white and the event has fired, so the callback waits
		// out the tint before reporting.
		Engine.Wait(0.15f);
		Assert.Equal(Color.white, face.material.color);
		Assert.True(pressed);
		pressed = false;
		// Once disabled, the same tap and wait must not raise the event.
		button.DisableButton();
		Engine.Tap(240, 400);
		Engine.Wait(0.15f);
		Assert.False(pressed);
	}

	[Fact]
	public void C06_UIViewportFitsItsCameraBetweenTheMarkers()
	{
		// The 400x600 view spans -200 to 200 across and -300 to 300 up. The markers at x -100 and
		// 100 therefore give a viewport starting at 0.25 with width 0.5, and y -100 to 200 give a
		// bottom of 200/600, one third, and a height of 300/600, one half.
		Camera main = Bare(400, 600);
		Transform topLeft = new GameObject("TopLeft").transform;
		topLeft.position = new Vector3(-100, 200, 0);
		Transform bottomRight = new GameObject("BottomRight").transform;
		bottomRight.position = new Vector3(100, -100, 0);
		Camera view = Scene.Add<Camera>();
		Scene.Add<UIViewport>(v => { v.topLeft = topLeft; v.bottomRight = bottomRight; v.fullSize = 2; }, view.gameObject);
		Engine.Frame();
		Assert.Equal(0.25f, view.rect.x, 4);
		Assert.Equal(1 / 3f, view.rect.y, 4);
		Assert.Equal(0.5f, view.rect.width, 4);
		Assert.Equal(0.5f, view.rect.height, 4);
		Assert.Equal(1f, view.orthographicSize, 4);
	}

	[Fact]
	public void C07_OverlapControllerRendersBothCamerasFirstAndBlitsThroughItsMaterial()
	{
		Camera main = Bare();
		Camera game = Scene.Add<Camera>(c => c.enabled = false);
		Camera effect = Scene.Add<Camera>(c => c.enabled = false);
		Scene.Add<OverlapController>(o => { o.gameCamera = game; o.effectCamera = effect; o.material = new Material("Overlap"); }, main.gameObject);
		Engine.Frame();
		// Both disabled cameras are rendered before the main one, and the last log line records
		// the screen-sized blit through the controller's material.
		Assert.Equal(new[] { game, effect, main }, Engine.rendered);
		Assert.Equal("blit 480x800 through Overlap to the screen", Engine.log.Last());
	}

	[Fact]
	public void C08_ASwipeDownThatStartsOnTheButtonPressesIt()
	{
		Camera main = Bare();
		Scene.Add<FingerGestures>();
		GameObject go = new GameObject("Button");
		// At one unit a pixel, the button covers 190 to 290 across and 350 to 450 up the screen.
		go.transform.localScale = new Vector3(100, 100, 1);
		Scene.Add<BoxCollider>(null, go);
		ButtonSwipeCallback swipe = Scene.Add<ButtonSwipeCallback>(b => b.viewingCamera = main, go);
		int presses = 0;
		swipe.OnButtonPress += () => presses++;
		Engine.Frame();
		// Neither an upward swipe from the button nor a downward one that starts above it counts;
		// only a downward swipe that begins on the button presses it.
		Engine.Swipe(240, 400, 240, 600);
		Engine.Swipe(240, 700, 240, 500);
		Assert.Equal(0, presses);
		Engine.Swipe(240, 400, 240, 200);
		Assert.Equal(1, presses);
		swipe.DisableButton();
		Engine.Swipe(240, 400, 240, 200);
		Assert.Equal(1, presses);

		// This bare ButtonCallback only checks that the enable flag toggles.
		ButtonCallback plain = Scene.Add<ButtonCallback>();
		plain.DisableButton();
		Assert.False(plain.buttonEnabled);
		plain.EnableButton();
		Assert.True(plain.buttonEnabled);
	}

	[Fact]
	public void C09_TapSwipeTestShowsWhatHappenedForOneSecond()
	{
		Bare();
		Scene.Add<FingerGestures>();
		GameObject tap = new GameObject("Tap");
		GameObject swipe = new GameObject("Swipe");
		Scene.Add<TapSwipeTestController>(t => { t.tapObject = tap; t.swipeObject = swipe; });
		Engine.Frame();
		Assert.False(tap.activeSelf || swipe.activeSelf);
		Engine.Tap(100, 100);
		Assert.True(tap.activeSelf);
		Assert.False(swipe.activeSelf);
		// 1.05 s is just past the one second for which the tap marker stays shown.
		Engine.Wait(1.05f);
		Assert.False(tap.activeSelf);
		Engine.Swipe(100, 100, 400, 100);
		Assert.True(swipe.activeSelf);
	}

	[Fact]
	public void C10_InputControllerRaisesOnActionButtonWhenATouchBegins()
	{
		Bare();
		InputController input = Scene.Add<InputController>();
		int actions = 0;
		input.OnActionButton += () => actions++;
		// The finger stays down for two frames and is then released, yet only one action is
		// counted, so the event comes only from the frame in which the touch begins.
		Engine.Press(10, 10);
		Engine.Frame();
		Engine.Frame();
		Engine.Release();
		Engine.Frame();
		Assert.Equal(1, actions);
	}

	[Fact]
	public void C11_RailTrailDrawsFromCellZeroToCellEight()
	{
		Bare();
		Scene.Add<BoardAgent>();
		LineRenderer line = Scene.Add<LineRenderer>();
		Scene.Add<RailTrailController>(null, line.gameObject);
		Engine.Frame();
		// 41 points make 40 segments running from (5, 0, 2) to cell 8 of the board; the last point
		// is raised two units along z.
		Assert.Equal(41, line.positions.Length);
		Assert.Equal(new Vector3(5, 0, 2), line.positions[0]);
		Assert.Equal(BoardAgent.GetPositionAt(8) + Vector3.forward * 2f, line.positions[40]);
		Assert.Equal(0.575f, line.startWidth);
	}

	[Fact]
	public void C12_WebViewTestDrawsTheBackButtonOnEveryGuiPass()
	{
		Bare();
		Scene.Add<WebViewTest>();
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(new[] { "Back" }, Texts);
		Engine.Tap(60, 765);
		// Tapping the button leads to Application.LoadLevel(0), which the stub only logs.
		Assert.Contains("load level: 0", Engine.log);
	}

	[Fact]
	public void C13_DontDestroyOnLoadControllerMarksItsObject()
	{
		Bare();
		DontDestroyOnLoadController keep = Scene.Add<DontDestroyOnLoadController>();
		// Checked without a frame, so the object is marked as soon as the component is added.
		Assert.True(keep.gameObject.dontDestroyOnLoad);
	}
}
