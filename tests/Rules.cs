/*
 * Unit-style checks of the rules the game's agents keep: scoring and combo timing, the cells a
 * goal covers on the 32-cell ring, the ten-entry high-score table and its stored form, goal-weight
 * scheduling, the hint queue and its drawing, the screen stack, and colour packs. Most tests call
 * `Launch` for a fresh scene and then call static agent methods directly or reach private fields
 * through reflection, so the asserted values pin down behaviour a maintainer must keep when
 * changing those agents.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class Rules : GameTest
{
	private const int QuickComboSeed = 4;

	[Fact]
	public void ScoringFirstHitFlatThenBaseTimesComboTimesSpeedDoubledInsideTheComboWindow()
	{
		Play(QuickComboSeed, GameJobs.StationaryOnly, bonusWeight: 0);
		// Taps one cell past the goal, wrapping at 32, so the first hit lands on a post rather
		// than the goal and is expected to score 22.
		TapAt((GoalCell + 1) % 32);
		Assert.Equal(22ul, Score);
		Assert.Equal(11.95f, Speed, 3);
		// The one-second pause separates the first hit from the second; only the third tap is then
		// checked to fall within 0.9 s of the window start read after the second hit.
		Engine.Wait(1f);
		TapAt(GoalCell);
		Assert.Equal(22ul + 155, Score);
		float windowStart = (float)Get(Game, "multiBeginTime");
		TapAt(GoalCell);
		Assert.InRange(Time.time - windowStart, 0f, 0.9f);
		Assert.Equal(22ul + 155 + 406, Score);
		Assert.Equal(1.5f, (float)Get(Game, "currentComboMultiplier"));
	}

	[Fact]
	public void RangesTakeTheGoalAndItsPostsTheRailSpanAndWrapAtCellZero()
	{
		Launch();
		MethodInfo inRange = typeof(GameAgent).GetMethod("isInRange", BindingFlags.Instance | BindingFlags.NonPublic);
		MethodInfo buffer = typeof(GameAgent).GetMethod("isRailPostBuffer", BindingFlags.Instance | BindingFlags.NonPublic);
		// Writes the private goal fields directly so `isInRange` and `isRailPostBuffer` can be
		// probed for any goal without playing a round.
		void Goal(GameAgent.GoalType type, int cell, int railLength = 0)
		{
			typeof(GameAgent).GetField("currentGoal", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, type);
			typeof(GameAgent).GetField("currentGoalIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, cell);
			typeof(GameAgent).GetField("railLength", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, railLength);
		}
		int[] Cells(MethodInfo test)
		{
			// Asks the predicate about every cell 0 to 31 and keeps those it accepts, in ascending
			// order.
			return Enumerable.Range(0, 32).Where(i => (bool)test.Invoke(Game, new object[] { i })).ToArray();
		}
		Goal(GameAgent.GoalType.Stationary, 10);
		Assert.Equal(new[] { 9, 10, 11 }, Cells(inRange));
		Goal(GameAgent.GoalType.Stationary, 0);
		// A stationary goal at cell 0 covers its posts on both sides, so the range wraps to 31.
		Assert.Equal(new[] { 0, 1, 31 }, Cells(inRange));
		Goal(GameAgent.GoalType.Moving, 31);
		// A moving goal reaches two cells each side: from 31 that is 29, 30, 0 and 1.
		Assert.Equal(new[] { 0, 1, 29, 30, 31 }, Cells(inRange));
		Assert.Empty(Cells(buffer));
		Goal(GameAgent.GoalType.Rail, 28, 6);
		// A rail of length 6 starting at 28 spans 28 to 3 across the wrap; cells 27 and 4, just
		// outside that span, are the buffers.
		Assert.Equal(new[] { 0, 1, 2, 3, 28, 29, 30, 31 }, Cells(inRange));
		Assert.Equal(new[] { 4, 27 }, Cells(buffer));
	}

	[Fact]
	public void HighScoreTableKeepsTheTenBestInOrderAndReadsThemBackAfterARestart()
	{
		string prefs = TempPrefs();
		Launch(prefs: prefs);
		foreach (ulong s in new ulong[] { 500, 900, 100, 700, 300, 800, 200, 1000, 600, 400 })
			ScoreAgent.AddScore(s, 1, 2, 3);
		ulong[] Table() => ScoreAgent.GetHighScores().Select(s => s.totalScore).ToArray();
		Assert.Equal(new ulong[] { 1000, 900, 800, 700, 600, 500, 400, 300, 200, 100 }, Table());
		// Adding 100 when the table's lowest is 100 still counts as a new high score; 50, below
		// it, does not.
		ScoreAgent.AddScore(100, 0, 0, 0);
		Assert.True(ScoreAgent.GetIsNewHighScore());
		ScoreAgent.AddScore(50, 0, 0, 0);
		Assert.False(ScoreAgent.GetIsNewHighScore());
		ScoreAgent.AddScore(150, 4, 5, 6);
		Assert.True(ScoreAgent.GetIsNewHighScore());
		ulong[] expected = { 1000, 900, 800, 700, 600, 500, 400, 300, 200, 150 };
		Assert.Equal(expected, Table());
		// Each entry is stored as the total followed by its three counts, comma-joined, under keys
		// HighScore0 to HighScore9, best first.
		Assert.Equal("1000,1,2,3", PlayerPrefs.GetString("HighScore0"));
		Assert.Equal("150,4,5,6", PlayerPrefs.GetString("HighScore9"));

		// Relaunching on the same prefs file checks that the table is read back from storage
		// rather than kept in memory.
		Launch(prefs: prefs);
		Assert.Equal(expected, Table());
		Assert.Equal(6ul, ScoreAgent.GetHighScores()[9].numBonusGoals);
	}

	[Fact]
	public void ScheduleWeightsShiftWithEachActionNegativeOnesCountAsZeroAndBonusTakesItsShare()
	{
		Launch();
		MechanicScheduleAgent schedule = MechanicScheduleAgent.instance;
		// The clone matters because the reflected field is the live array, which later updates
		// would change under earlier results.
		int[] Weights() => (int[])((int[])Get(schedule, "currentGoalWeights")).Clone();
		schedule.initialGoalWeights = new[] { 10, 5, 0, 5 };
		MechanicScheduleAgent.ResetGoalWeights();
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.Miss, GameAgent.GoalType.Stationary);
		// From {10, 5, 0, 5}, a stationary miss leaves the first weight and raises each of the
		// other three by 5.
		Assert.Equal(new[] { 10, 10, 5, 10 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.StationaryGoalHit, GameAgent.GoalType.Stationary);
		Assert.Equal(new[] { 10, 17, 12, 17 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.MovingGoalHit, GameAgent.GoalType.Stationary);
		Assert.Equal(new[] { 10, 7, 2, 7 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.MovingGoalHit, GameAgent.GoalType.Moving);
		Assert.Equal(new[] { 10, 5, -8, -3 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.RailHit, GameAgent.GoalType.Rail);
		Assert.Equal(new[] { 10, -5, 0, -13 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.MultiTargetHit, GameAgent.GoalType.MultiTarget);
		Assert.Equal(new[] { 10, -15, -10, 5 }, Weights());
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.BonusGoalHit, GameAgent.GoalType.Stationary);
		Assert.Equal(new[] { 10, 0, 5, 20 }, Weights());
		Assert.Equal(0, (int)Get(schedule, "currentBonusWeight"));

		schedule.initialGoalWeights = new[] { 0, 0, 5, 0 };
		schedule.initialNotBonusWeight = 5;
		schedule.initialBonusWeight = 0;
		MechanicScheduleAgent.ResetGoalWeights();
		// With only the Rail weight above zero and no bonus weight, twenty draws must all give
		// Rail and never a bonus goal.
		for (int i = 0; i < 20; ++i)
		{
			Assert.Equal(GameAgent.GoalType.Rail, MechanicScheduleAgent.GetNextGoalType());
			Assert.False(MechanicScheduleAgent.ShouldCreateBonusGoal());
		}
		schedule.initialBonusWeight = 1;
		schedule.initialGoalWeights = new[] { 30, 0, 0, 30 };
		MechanicScheduleAgent.ResetGoalWeights();
		Assert.Contains(true, Enumerable.Range(0, 50).Select(i => MechanicScheduleAgent.ShouldCreateBonusGoal()));
		MechanicScheduleAgent.UpdateGoalWeights(GameAgent.ActionType.RailHit, GameAgent.GoalType.Stationary);
		Assert.Contains(GameAgent.GoalType.MultiTarget, Enumerable.Range(0, 20).Select(i => MechanicScheduleAgent.GetNextGoalType()));
	}

	[Fact]
	public void HintQueueCountsReplacesByRankAndStopsWhenEveryHintIsComplete()
	{
		Launch();
		HintAgent.ClearAllHints();
		// The live queue is kept, not a copy, so later asserts see what each `UpdateHint` call did
		// to it.
		List<HintAgent.HintType> queue = (List<HintAgent.HintType>)Get(HintAgent.instance, "hintQueue");
		// A single Miss2 call leaves the queue empty; only the second adds it, so hints are
		// counted before being queued.
		HintAgent.UpdateHint(HintAgent.HintType.Miss2, true);
		Assert.Empty(queue);
		HintAgent.UpdateHint(HintAgent.HintType.Miss2, true);
		HintAgent.UpdateHint(HintAgent.HintType.Combo1, true);
		HintAgent.UpdateHint(HintAgent.HintType.Miss3);
		HintAgent.UpdateHint(HintAgent.HintType.Miss3);
		HintAgent.UpdateHint(HintAgent.HintType.Miss3);
		Assert.Equal(new[] { HintAgent.HintType.Miss2, HintAgent.HintType.Miss3 }, queue);
		// Two Combo2 calls are expected to leave the queue unchanged behind Miss2 and Miss3.
		HintAgent.UpdateHint(HintAgent.HintType.Combo2);
		HintAgent.UpdateHint(HintAgent.HintType.Combo2);
		Assert.Equal(new[] { HintAgent.HintType.Miss2, HintAgent.HintType.Miss3 }, queue);
		Engine.Wait(0.6f);
		Assert.Contains("Two strikes", Texts);

		foreach (HintAgent.HintType type in System.Enum.GetValues(typeof(HintAgent.HintType)))
			if (type != HintAgent.HintType.None)
				HintAgent.CompleteHint(type);
		Assert.True(HintAgent.GetGlobalHintDisplay());
		// The condition clears the current hint on every check, draining the queue frame by frame
		// until the global display flag turns off.
		WaitFor(() =>
		{
			HintAgent.ClearHint();
			return !HintAgent.GetGlobalHintDisplay();
		});
		Assert.Empty(queue);
		Assert.Equal(0, PlayerPrefs.GetInt("GlobalHintDisplay"));
	}

	[Fact]
	public void HintsRaisedLessThanASecondApartAreDrawnOneAtATimeEachOnceInQueueOrder()
	{
		Launch();
		HintAgent.ClearAllHints();
		string[] hintTexts = { "Combo: hit again quickly", "Combo x2", "Missed: wait for the goal" };
		List<string> shown = new List<string>();
		void Run(float seconds)
		{
			// Steps one 60 Hz frame at a time, failing if two hint texts are drawn together and
			// recording a text only when it differs from the last recorded one.
			for (float t = 0; t < seconds; t += 1f / 60f)
			{
				Engine.Frame();
				List<string> drawn = Texts.Where(hintTexts.Contains).ToList();
				Assert.True(drawn.Count <= 1, string.Join(" + ", drawn));
				if (drawn.Count == 1 && (shown.Count == 0 || shown.Last() != drawn[0]))
					shown.Add(drawn[0]);
			}
		}
		HintAgent.UpdateHint(HintAgent.HintType.Combo1);
		Run(0.6f);
		HintAgent.UpdateHint(HintAgent.HintType.Combo2);
		// Raising Combo2 twice must still draw its text only once.
		HintAgent.UpdateHint(HintAgent.HintType.Combo2);
		Run(0.3f);
		HintAgent.UpdateHint(HintAgent.HintType.Miss1);
		Run(2f);
		HintAgent.ClearHint();
		Run(2f);
		HintAgent.ClearHint();
		Run(2f);
		Assert.Equal(hintTexts, shown);
	}

	[Fact]
	public void ScreenStackPushesPopsChangesAndUnwindsToTheBottom()
	{
		Launch();
		Engine.Wait(Stay);
		// Copies the stack, which lists the top screen first, so a snapshot is not altered by
		// later pushes and pops.
		List<ScreenAgent.ScreenType> Stack() => new List<ScreenAgent.ScreenType>((List<ScreenAgent.ScreenType>)Get(ScreenAgent.instance, "screenTypeStack"));
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Title);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Menu);
		Engine.Wait(Stay);
		Assert.Equal(new[] { ScreenAgent.ScreenType.Menu, ScreenAgent.ScreenType.Title, ScreenAgent.ScreenType.Game }, Stack());
		Assert.Equal(new[] { "MenuScreen" }, Screens);
		// Changing screen replaces the top entry, so Menu gives way to Settings and is not left
		// covered below.
		ScreenAgent.ChangeToScreen(ScreenAgent.ScreenType.Settings);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.About);
		Engine.Wait(Stay);
		Assert.Equal(new[] { ScreenAgent.ScreenType.About, ScreenAgent.ScreenType.Settings, ScreenAgent.ScreenType.Title, ScreenAgent.ScreenType.Game }, Stack());
		Assert.DoesNotContain("screen MenuScreen (covered)", View.Describe());
		ScreenAgent.PopScreen();
		Engine.Wait(Stay);
		Assert.Equal(new[] { "SettingsScreen" }, Screens);
		Assert.NotNull(Named("audioButtonCallback"));
		// Clearing the Modes prefab slot drives the push down its error path, which must log the
		// message rather than throw.
		ScreenAgent.instance.ScreenPrefabs[(int)ScreenAgent.ScreenType.Modes] = null;
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Modes);
		Assert.Contains("Error: Missing UI Prefab for Modes", Engine.log);
		// Unwinding leaves only the Game screen, after which the game reports it is playing.
		ScreenAgent.PopToBottomScreen();
		Engine.Wait(Stay);
		Assert.Equal(new[] { ScreenAgent.ScreenType.Game }, Stack());
		Assert.True(GameAgent.IsPlaying());
	}

	[Fact]
	public void ColourPacksApplyTheirBackgroundAndOnlyPartytimeRerolls()
	{
		Launch();
		Assert.Equal(new Color(0.2875f, 0.2875f, 0.2875f), ColorAgent.GetCurrentColorPack().textColor);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Spacetime);
		Assert.Equal(new Color(0.06f, 0.10f, 0.14f), Camera.main.backgroundColor);
		// Randomizing a pack other than Partytime must keep the current pack type, and an Invalid
		// pack request is ignored.
		ColorAgent.RandomizeColorPack();
		Assert.Equal(ColorAgent.ColorPackType.Spacetime, ColorAgent.GetCurrentColorPack().type);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Invalid);
		Assert.Equal(ColorAgent.ColorPackType.Spacetime, ColorAgent.GetCurrentColorPack().type);

		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Partytime);
		ColorAgent.ColorPack party = ColorAgent.GetCurrentColorPack();
		Assert.Equal(ColorAgent.ColorPackType.Partytime, party.type);
		// Choosing Partytime again keeps its goal colour; only `RandomizeColorPack` rerolls it,
		// and the camera background follows the pack's posBackgroundColor.
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Partytime);
		Assert.Equal(party.goalColor, ColorAgent.GetCurrentColorPack().goalColor);
		ColorAgent.RandomizeColorPack();
		Assert.NotEqual(party.goalColor, ColorAgent.GetCurrentColorPack().goalColor);
		Assert.Equal(ColorAgent.GetCurrentColorPack().posBackgroundColor, Camera.main.backgroundColor);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Ragtime);
		ColorAgent.RandomizeColorPack();
		// Ragtime's background stays fixed after a randomize call.
		Assert.Equal(new Color(0.99f, 0.99f, 0.92f), Camera.main.backgroundColor);
	}
}
