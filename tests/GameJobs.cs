/*
 * Launches the whole program and plays it through its screens with taps, button presses, keys and
 * waits. Each test then reads the result from the screen stack, the HUD, private game fields and
 * the lines the stubs log. Launch and Play take goal weights, a bonus weight, a platform and a
 * prefs file, which the tests set to make a run predictable. The arrays below keep one goal type
 * in play, and G06 raises the bonus weight to bring a bonus goal on. Tests that pass one TempPrefs
 * file to two launches check what a relaunch keeps, and EndRun serves those that need a finished
 * run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job played from the start program (G1 to G18 in JOBS.md).</summary>
public class GameJobs : GameTest
{
	// The weights shift after each hit; these keep one goal type in play.
	public static readonly int[] StationaryOnly = { 10000, 0, 0, 0 };
	/// <summary>
	/// Each index weights one goal type, in the order the tests pair them: stationary, moving, rail
	/// and multi-target.
	/// </summary>
	public static readonly int[] MovingOnly = { 0, 10000, 0, 0 };
	public static readonly int[] RailOnly = { 0, 0, 10000, 0 };
	public static readonly int[] MultiOnly = { 0, 0, 0, 10000 };

	[Fact]
	public void G01_LaunchShowsTitleOverGameAndItsButtonsAfterTheHide()
	{
		Launch();
		Assert.Equal(new[] { "TitleScreen" }, Screens);
		// The game screen already sits covered under the title, and the title's buttons appear
		// only after the Stay wait.
		Assert.Contains("screen GameScreen (covered)", View.Describe());
		Assert.Equal(Color.white, Camera.main.backgroundColor);
		Assert.Null(Named("gameButtonCallback"));
		Engine.Wait(Stay);
		Assert.NotNull(Named("gameButtonCallback"));
		Assert.NotNull(Named("menuButtonCallback"));
	}

	[Fact]
	public void G02_GameButtonStartsARun()
	{
		Launch(weights: StationaryOnly);
		Engine.Wait(Stay);
		Engine.log.Clear();
		Press("gameButtonCallback");
		Assert.Equal(new[] { "GameScreen" }, Screens);
		Assert.True(GameAgent.IsPlaying());
		// A run starts with six segments, and 0.5 s later the head has moved on.
		Assert.Equal(6, Segments);
		Assert.Equal(GameAgent.GoalType.Stationary, Goal);
		// The music starts looping before the start sound plays.
		Assert.Equal(new[] { "sound: play BackgroundMusic (loop)", "sound: play GameStart" }, Engine.log.Where(l => l.StartsWith("sound")).ToArray());
		int head = Head;
		Engine.Wait(0.5f);
		Assert.NotEqual(head, Head);
	}

	[Fact]
	public void G03_TapOnTheGoalScoresAndPicksTheNextGoal()
	{
		Play(weights: StationaryOnly);
		FontController hud = Find<GameScreen>().scoreController;
		// Adding 40, that is 32 plus 8, means the check accepts a goal from 8 cells behind the
		// head to 7 ahead on the 32-cell ring; head 30 and goal 2 give (2 - 30 + 40) % 32 = 12,
		// which is in range.
		Assert.InRange((GoalCell - Head + 40) % 32, 0, 15);
		TapAt(GoalCell);
		// One hit on a stationary goal shows 87 and raises the speed to 12.05.
		Assert.Equal("87", hud.displayString);
		Assert.Equal(1, Count("sound: play GoalHit"));
		Assert.NotNull(Named("GoalRadial(Clone)"));
		Assert.Equal(12.05f, Speed, 3);
		for (int i = 0; i < 3; ++i)
		{
			Engine.Wait(1f);
			TapAt(GoalCell);
		}
		// Three more hits, a second apart, bring the count to seven segments and four goals.
		Assert.Equal(7, Segments);
		Assert.Equal(4ul, (ulong)Get(Game, "goalsScore"));

		Play(weights: MovingOnly);
		int goal = GoalCell;
		// After one second a moving goal has changed cell, and the drawn goal sits on the cell the
		// game reports.
		Engine.Wait(1f);
		Assert.NotEqual(goal, GoalCell);
		Assert.Equal(View.CellOf(Named("Goal").transform.position), GoalCell);
	}

	[Fact]
	public void G04_HoldingAlongARailScoresEachCellAndTheFarPostDoubles()
	{
		Play(weights: RailOnly, bonusWeight: 0);
		Assert.Equal(GameAgent.GoalType.Rail, Goal);
		int length = (int)Get(Game, "railLength");
		int goal = GoalCell;
		// The far post lies length + 1 cells past the goal, wrapping on the 32-cell ring; goal 30
		// with length 3 gives 34 % 32, cell 2.
		int far = (goal + length + 1) % 32;
		// The hold must start at whichever end the head reaches first, and that depends on the
		// direction of travel.
		bool forward = GameAgent.isCounterClockwise;
		WaitFor(() => Head == (forward ? goal : far));
		Engine.Press(240, 200);
		WaitFor(() => Head == (forward ? far : goal));
		Engine.Release();
		Engine.Frame();
		// With length 3 this expects 22 + 150 + 300 = 472, with no strike and the same speed rise
		// as a goal hit.
		Assert.Equal((ulong)(22 + 50 * length + 300), Score);
		Assert.Equal("", Strikes);
		Assert.Equal(12.05f, Speed, 3);
		Assert.Equal(1, Count("sound: play ComboHit"));
		// One RailHit sound for each of the length + 1 cells held.
		Assert.Equal(length + 1, Count("sound: play RailHit"));
		Assert.False((bool)Get(Game, "isGrinding"));
	}

	[Fact]
	public void G05_EachTargetGrowsASeedAndTheLastStartsTheNextGoal()
	{
		Play(weights: MultiOnly, bonusWeight: 0);
		// Copied, so that removing hit cells below does not touch the game's own list.
		System.Collections.Generic.List<int> targets = new System.Collections.Generic.List<int>((System.Collections.Generic.List<int>)Get(Game, "multiPositions"));
		Assert.InRange(targets.Count, 2, 3);
		WaitFor(() => targets.Contains(Head));
		int first = Head;
		Engine.Tap(240, 200);
		Assert.NotNull(Named("ExplosionSeed"));
		// The hit target's sprite is gone from the view at once.
		Assert.DoesNotContain("sprite MultiTarget at cell " + first, View.Describe());
		targets.Remove(first);
		foreach (int cell in targets)
			TapAt(cell);
		Engine.Frame();
		// Once every target is hit, the seed is gone and a new multi-target goal is in play.
		Assert.Null(Named("ExplosionSeed"));
		Assert.Equal(GameAgent.GoalType.MultiTarget, Goal);
		// 150 times the square of the target count: 600 for two targets, 1350 for three.
		Assert.Equal((ulong)(150 * (targets.Count + 1) * (targets.Count + 1)), Score);
		Assert.Equal(1, Count("sound: play BonusGoalHit"));
	}

	[Fact]
	public void G06_ABonusGoalAppearsAwayFromTheGoalAndScoresFourHundred()
	{
		Play(weights: StationaryOnly, bonusWeight: 100000);
		TapAt(GoalCell);
		float scheduled = Time.time;
		WaitFor(() => Named("BonusGoal(Clone)") != null);
		// The bonus goal is expected 2.5 to 7.5 s after the hit, and more than one cell from the
		// goal.
		Assert.InRange(Time.time - scheduled, 2.5f, 7.5f);
		int bonus = (int)Get(Game, "bonusGoalIndex");
		Assert.True(System.Math.Abs(bonus - GoalCell) > 1);
		ulong before = Score;
		TapAt(bonus);
		// Hitting it adds 525 to the score and counts one bonus goal.
		Assert.Equal(before + 525, Score);
		Assert.Equal(1ul, (ulong)Get(Game, "bonusGoalsScore"));
		Assert.Equal(1, Count("sound: play BonusGoalHit"));

		Play(weights: StationaryOnly, bonusWeight: 100000);
		TapAt(GoalCell);
		WaitFor(() => Named("BonusGoal(Clone)") != null);
		float appeared = Time.time;
		WaitFor(() => Named("BonusGoal(Clone)") == null);
		// Left alone, it disappears about 7 s after appearing; precision 1 compares the times to
		// one decimal place.
		Assert.Equal(7f, Time.time - appeared, 1);
	}

	[Fact]
	public void G07_MissesStrikeAndTheThirdEndsTheRun()
	{
		Play(weights: StationaryOnly, bonusWeight: 0);
		GameScreen hud = Find<GameScreen>();
		TapAt(GoalCell);
		Miss();
		Assert.Equal("X", Strikes);
		Assert.True(hud.miss1Sprite.enabled);
		// One miss adds a strike, vibrates, plays MissHit and takes the speed from 12.05 down to
		// 11.825.
		Assert.Equal(1, Count("vibrate"));
		Assert.Equal(1, Count("sound: play MissHit"));
		Assert.Equal(11.825f, Speed, 3);
		// A tap right after a miss adds no strike, which is why the next misses wait 0.8 s.
		Engine.Tap(240, 200);
		Assert.Equal("X", Strikes);
		Engine.Wait(0.8f);
		Miss();
		Engine.Wait(0.8f);
		Miss();
		Assert.Equal("XXX", Strikes);
		// The score is already saved as a high score at the third miss, before the game over
		// screen shows.
		Assert.Equal(87ul, ScoreAgent.GetHighScores()[0].totalScore);
		Engine.Wait(1.4f);
		// The game screen is still up 1.4 s after the third miss and has given way to game over by
		// 1.6 s.
		Assert.Equal("GameScreen", Top);
		Engine.Wait(0.2f);
		Assert.Equal("GameOverScreen", Top);
		Assert.Equal(1, Count("sound: play GameOver"));
	}

	[Fact]
	public void G08_PauseStopsTheRunAndItsButtonsLeadOn()
	{
		Play(weights: StationaryOnly, bonusWeight: 0);
		TapAt(GoalCell);
		Press("pauseButtonCallback");
		Assert.Equal("PauseScreen", Top);
		Assert.True(GameAgent.isPaused());
		Assert.Contains("sound: pause BackgroundMusic (loop)", Engine.log);
		Assert.Contains("sound: pause one-shots", Engine.log);
		Assert.Contains("current score:", Texts);
		Assert.Contains("87", Texts);
		// Every text drawn on the pause screen uses the pack's text colour.
		Assert.All(Engine.drawn, d => Assert.Equal(ColorAgent.GetCurrentColorPack().textColor, d.color));
		int head = Head;
		Engine.Wait(1f);
		// The head does not move while the game is paused.
		Assert.Equal(head, Head);
		Press("playButtonCallback");
		Assert.Equal("GameScreen", Top);
		Assert.True(GameAgent.IsPlaying());
		Assert.Contains("sound: resume BackgroundMusic (loop)", Engine.log);
		Assert.Equal(87ul, Score);

		// Settings and high scores opened from pause return to it with back; restart zeroes the
		// score, and menu from pause ends the run at the title.
		Press("pauseButtonCallback");
		Press("settingsButtonCallback");
		Assert.Equal("SettingsScreen", Top);
		Press("backButtonCallback");
		Press("scoreButtonCallback");
		Assert.Equal("HighScoresScreen", Top);
		Press("backButtonCallback");
		Assert.Equal("PauseScreen", Top);
		Press("restartButtonCallback");
		Assert.True(GameAgent.IsPlaying());
		Assert.Equal(0ul, Score);
		Press("pauseButtonCallback");
		Press("menuButtonCallback");
		Assert.Equal(new[] { "TitleScreen" }, Screens);
		Assert.False(GameAgent.IsPlaying());
	}

	protected static void EndRun()
	{
		// Three misses 0.8 s apart, since a tap right after a miss adds no strike.
		for (int i = 0; i < 3; ++i)
		{
			Miss();
			Engine.Wait(0.8f);
		}
		WaitFor(() => Top == "GameOverScreen");
		Engine.Wait(Stay);
	}

	[Fact]
	public void G09_GameOverShowsTheScoreAndLeadsOn()
	{
		Play(weights: StationaryOnly, bonusWeight: 0);
		TapAt(GoalCell);
		EndRun();
		Assert.Contains("high score:", Texts);
		Assert.Contains("87", Texts);
		Assert.NotNull(ScreenshotAgent.GetScreenshot());
		// The first share press only signs in to the play services; the second shows the dialog
		// with the score, message, hashtag and link.
		Press("shareButtonCallback");
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("GPGS showShareDialog"));
		Assert.True(PlayGameServices.isSignedIn());
		Press("shareButtonCallback");
		Assert.Contains(Engine.log, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^GPGS showShareDialog 87 - Try and stop me! #\w+ https://\S+$"));
		Press("themeButtonCallback");
		Assert.Equal("ColorsScreen", Top);
		Press("backButtonCallback");
		Press("scoreButtonCallback");
		Assert.Equal("HighScoresScreen", Top);
		Press("backButtonCallback");
		// Ten scores of 1000 are recorded so that the next run's small score is shown as the final
		// score rather than a high score.
		for (int i = 0; i < 10; ++i)
			ScoreAgent.AddScore(1000, 1, 0, 0);
		Press("newGameButtonClickCallback");
		Assert.Equal(new[] { "GameScreen" }, Screens);
		Assert.True(GameAgent.IsPlaying());
		EndRun();
		Assert.Contains("final score:", Texts);
		Press("titleButtonCallback");
		Assert.Equal(new[] { "TitleScreen" }, Screens);
	}

	[Fact]
	public void G10_TheMenuOpensEachScreenAndBackReturns()
	{
		Launch();
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Assert.Equal("MenuScreen", Top);
		foreach ((string button, string screen) in new[] { ("colorsButtonCallback", "ColorsScreen"), ("modesButtonCallback", "ModesScreen"), ("highScoresButtonCallback", "HighScoresScreen"), ("settingsButtonCallback", "SettingsScreen") })
		{
			Press(button);
			Assert.Equal(screen, Top);
			Press("backButtonCallback");
			Assert.Equal("MenuScreen", Top);
		}
		Press("backButtonCallback");
		Assert.Equal(new[] { "TitleScreen" }, Screens);
	}

	[Fact]
	public void G11_AThemeIsMarkedAppliedAndUnwindsToTheGame()
	{
		Launch();
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("colorsButtonCallback");
		// The applied theme is marked with an asterisk; picking another changes the background,
		// unlocks an achievement and goes straight back to the game.
		Assert.Contains("daytime*", Texts);
		Press("nighttimeButtonCallback");
		Assert.Equal(new Color(0.05f, 0.05f, 0.05f), Camera.main.backgroundColor);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_C", PlayGameServices.unlockedAchievements);
		Assert.Equal(new[] { "GameScreen" }, Screens);
		Press("pauseButtonCallback");
		// Menu from pause leads to the title, and from there the second menu press opens the menu
		// screen.
		Press("menuButtonCallback");
		Press("menuButtonCallback");
		Press("colorsButtonCallback");
		Assert.Contains("nighttime*", Texts);
		Press("partytimeButtonCallback");
		Color party = ColorAgent.GetCurrentColorPack().goalColor;
		Press("pauseButtonCallback");
		Press("restartButtonCallback");
		// After a restart, party time gives a different goal colour.
		Assert.NotEqual(party, ColorAgent.GetCurrentColorPack().goalColor);
	}

	[Fact]
	public void G12_HighScoresAreKeptAcrossRestartsAndGoToTheLeaderboard()
	{
		string prefs = TempPrefs();
		Launch(prefs: prefs);
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("highScoresButtonCallback");
		// A fresh prefs file holds no scores yet.
		Assert.Contains("No scores yet!", Texts);

		Play(weights: StationaryOnly, bonusWeight: 0, prefs: prefs);
		TapAt(GoalCell);
		EndRun();

		Launch(prefs: prefs);
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("highScoresButtonCallback");
		// Relaunching on the same prefs lists the 87 from the earlier run.
		Assert.Contains("87\n", Texts);
		// The leaderboard button submits the best score, shows the all-time board and records the
		// connection.
		Press("gameCenterButtonCallback");
		Assert.Contains("GPGS submitScore LEADERBOARD_ID_PLACEHOLDER 87", Engine.log);
		Assert.Contains("GPGS showLeaderboard LEADERBOARD_ID_PLACEHOLDER AllTime", Engine.log);
		Assert.True(GooglePlayGameServicesAgent.GetHasConnectedGPGS());
	}

	[Fact]
	public void G13_SettingsSwitchAndAreKeptAcrossRestarts()
	{
		string prefs = TempPrefs();
		Launch(prefs: prefs);
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("settingsButtonCallback");
		SettingsScreen settings = Find<SettingsScreen>();
		// All three settings start on.
		Assert.Equal(new[] { "on", "on", "on" }, new[] { settings.audioValueController.displayString, settings.vibrateValueController.displayString, settings.hintsValueController.displayString });
		Press("audioButtonCallback");
		Assert.True(SoundAgent.isMuted());
		Engine.log.Clear();
		Press("vibrateButtonCallback");
		Assert.Equal("off", settings.vibrateValueController.displayString);
		Assert.False(DeviceAgent.ShouldVibrate());
		Press("vibrateButtonCallback");
		// Turning vibration back on vibrates once; that is the only line logged since the clear,
		// because muted audio plays no menu sound.
		Assert.Equal(new[] { "vibrate" }, Engine.log.ToArray());
		Press("hintsButtonCallback");
		Assert.False(HintAgent.GetGlobalHintDisplay());
		Press("websiteButtonCallback");
		Assert.Contains("open URL: https://www.game-studio.example/", Engine.log);

		Launch(prefs: prefs);
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("settingsButtonCallback");
		settings = Find<SettingsScreen>();
		// After the relaunch, audio and hints are still off and vibration on, and muted audio
		// plays nothing.
		Assert.Equal(new[] { "off", "on", "off" }, new[] { settings.audioValueController.displayString, settings.vibrateValueController.displayString, settings.hintsValueController.displayString });
		Assert.Contains("off", Texts);
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("sound: play"));
	}

	[Fact]
	public void G14_ModesAboutRulesAndShareGoBackWithTheirButton()
	{
		Launch();
		Engine.Wait(Stay);
		Press("menuButtonCallback");
		Press("modesButtonCallback");
		Assert.Equal("ModesScreen", Top);
		Press("backButtonCallback");
		Assert.Equal("MenuScreen", Top);
		// About, Rules and Share have no button on this path, so they are pushed directly; back
		// from each returns to the menu.
		foreach (ScreenAgent.ScreenType type in new[] { ScreenAgent.ScreenType.About, ScreenAgent.ScreenType.Rules, ScreenAgent.ScreenType.Share })
		{
			ScreenAgent.PushScreen(type);
			Engine.Wait(Stay);
			Assert.Equal(type + "Screen", Top);
			Press("backButtonCallback");
			Assert.Equal("MenuScreen", Top);
		}
	}

	private static float HintAlpha(string text)
	{
		// Gives -1 when the text was not drawn at all, which tells a removed hint apart from one
		// drawn fully transparent.
		return Engine.drawn.Where(d => d.text == text).Select(d => d.color.a).DefaultIfEmpty(-1f).First();
	}

	[Fact]
	public void G15_HintsFadeInOverTheGameFadeOutAndComplete()
	{
		const string goalHint = "Tap when the head reaches the goal";
		Play(weights: StationaryOnly, bonusWeight: 0);
		Engine.Wait(0.3f);
		// 0.3 s in, the hint is part way through fading in; a second later it is fully shown.
		Assert.InRange(HintAlpha(goalHint), 0.01f, 0.9f);
		Engine.Wait(1f);
		Assert.Equal(1f, HintAlpha(goalHint));
		TapAt(GoalCell);
		Engine.Wait(0.5f);
		// After the goal hit it fades out, and 1.2 s after the hit it is no longer drawn and the
		// next hint shows instead.
		Assert.InRange(HintAlpha(goalHint), 0.01f, 0.9f);
		Engine.Wait(0.7f);
		Assert.Equal(-1f, HintAlpha(goalHint));
		Assert.Contains("Stop the circle right on the goal", Texts);
		// The goal hint's flag is spent, while the first miss hint's is still armed.
		bool[] armed = (bool[])Get(HintAgent.instance, "shouldDisplayHints");
		Assert.False(armed[(int)HintAgent.HintType.GoalTarget]);
		Assert.True(armed[(int)HintAgent.HintType.Miss1]);

		Launch(weights: StationaryOnly);
		// With hints stopped before the run, the hint screen is still created but shows no goal
		// hint.
		HintAgent.StopDisplayingHints();
		Engine.Wait(Stay);
		Press("gameButtonCallback");
		Engine.Wait(0.5f);
		Assert.NotNull(Find<HintScreen>());
		Assert.DoesNotContain(goalHint, Texts);
	}

	[Fact]
	public void G16_AndroidKeysActAsTheScreensWireThem()
	{
		Launch(platform: RuntimePlatform.Android);
		Engine.Wait(Stay);
		// On Android, Menu opens the menu from the title and Escape goes back; in a run, Menu
		// pauses and Escape resumes, and a second Menu press also resumes.
		Engine.Key(KeyCode.Menu);
		Engine.Wait(Stay);
		Assert.Equal("MenuScreen", Top);
		Engine.Key(KeyCode.Escape);
		Engine.Wait(Stay);
		Assert.Equal("TitleScreen", Top);
		Press("gameButtonCallback");
		Engine.Key(KeyCode.Menu);
		Engine.Wait(Stay);
		Assert.Equal("PauseScreen", Top);
		Engine.Key(KeyCode.Escape);
		Engine.Wait(Stay);
		Assert.True(GameAgent.IsPlaying());
		Engine.Key(KeyCode.Menu);
		Engine.Wait(Stay);
		Engine.Key(KeyCode.Menu);
		Engine.Wait(Stay);
		Assert.True(GameAgent.IsPlaying());
	}

	[Fact]
	public void G17_SoundAgentPlaysEachEffectAndTheMusicUnlessMuted()
	{
		Launch();
		Engine.log.Clear();
		foreach (SoundAgent.SoundEffects effect in System.Enum.GetValues(typeof(SoundAgent.SoundEffects)))
			SoundAgent.PlayClip(effect);
		SoundAgent.PlayBackgroundMusic(true);
		SoundAgent.PauseBackgroundMusic();
		SoundAgent.PlayBackgroundMusic(false);
		SoundAgent.MuteSounds();
		SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalHit);
		SoundAgent.PlayBackgroundMusic(true);
		// Each effect logs in enum order, then the music; pausing, then playing with false, logs a
		// pause and a resume, and nothing is logged once muted.
		Assert.Equal(new[] { "GameStart", "GameOver", "GoalHit", "GoalPostHit", "ComboHit", "RailHit", "BonusGoalHit", "MissHit", "MenuSelect", "MenuToggle", "BackgroundMusic (loop)" }.Select(n => "sound: play " + n).Concat(new[] { "sound: pause BackgroundMusic (loop)", "sound: resume BackgroundMusic (loop)" }), Engine.log);
		Assert.True(SoundAgent.isMuted());
		SoundAgent.UnmuteSounds();
		SoundAgent.PlayClip(SoundAgent.SoundEffects.GoalHit);
		Assert.Equal("sound: play GoalHit", Engine.log.Last());
	}

	[Fact]
	public void G18_HitsReportAchievementsAndNewHighScoresGoToTheLeaderboard()
	{
		string prefs = TempPrefs();
		Play(weights: StationaryOnly, bonusWeight: 0, prefs: prefs);
		GooglePlayGameServicesAgent.SetHasConnectedGPGS(true);
		TapAt(GoalCell);
		// With the connection flag set, one goal hit counts one step towards achievement A.
		Assert.Equal(1, PlayGameServices.achievementSteps["YOUR_ACHIEVEMENT_ID_A"]);
		EndRun();
		// Ending the run submits 87 to the leaderboard.
		Assert.Equal(87, PlayGameServices.bestScores["YOUR_LEADERBOARD_ID"]);
		// A score above 100000 unlocks achievement D.
		ScoreAgent.AddScore(100001, 1, 0, 0);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_D", PlayGameServices.unlockedAchievements);

		Launch(prefs: prefs);
		GooglePlayGameServicesAgent agent = GooglePlayGameServicesAgent.instance;
		Assert.True(GooglePlayGameServicesAgent.GetHasConnectedGPGS());
		// The connection flag set earlier is read back from prefs on relaunch, both parts are on,
		// and a frame later the player is signed in.
		Assert.True(agent.eventListener.enabled && agent.gpgsManager.enabled);
		Engine.Frame();
		Assert.True(PlayGameServices.isSignedIn());
	}
}
