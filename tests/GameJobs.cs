using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job played from the start program (G1 to G18 in JOBS.md).</summary>
public class GameJobs : GameTest
{
	// The weights shift after each hit; these keep one goal type in play.
	public static readonly int[] StationaryOnly = { 10000, 0, 0, 0 };
	public static readonly int[] MovingOnly = { 0, 10000, 0, 0 };
	public static readonly int[] RailOnly = { 0, 0, 10000, 0 };
	public static readonly int[] MultiOnly = { 0, 0, 0, 10000 };

	[Fact]
	public void G01_LaunchShowsTitleOverGameAndItsButtonsAfterTheHide()
	{
		Launch();
		Assert.Equal(new[] { "TitleScreen" }, Screens);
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
		Assert.Equal(6, Segments);
		Assert.Equal(GameAgent.GoalType.Stationary, Goal);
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
		TapAt(GoalCell);
		Assert.Equal("87", hud.displayString);
		Assert.Equal(1, Count("sound: play GoalHit"));
		Assert.NotNull(Named("GoalRadial(Clone)"));
		Assert.Equal(12.05f, Speed, 3);
		for (int i = 0; i < 3; ++i)
		{
			Engine.Wait(1f);
			TapAt(GoalCell);
		}
		Assert.Equal(7, Segments);
		Assert.Equal(4ul, (ulong)Get(Game, "goalsScore"));

		Play(weights: MovingOnly);
		int goal = GoalCell;
		Engine.Wait(1f);
		Assert.NotEqual(goal, GoalCell);
		Assert.Equal(View.CellOf(Named("Goal").transform.position), GoalCell);
	}
}
