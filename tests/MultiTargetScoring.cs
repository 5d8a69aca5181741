using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A multi-target round: a bullseye adds the goal's 150 and a post the post's 50; a round of
/// bullseyes only is multiplied by the number of targets.
/// </summary>
public class MultiTargetScoring : GameTest
{
	private const int ThreeTargetSeed = 5;

	private static void HitEach(List<int> cells)
	{
		while (cells.Count > 0)
		{
			WaitFor(() => cells.Contains(Head));
			int cell = Head;
			Engine.Tap(240, 200);
			cells.Remove(cell);
		}
	}

	[Fact]
	public void ThreeBullseyesAddTheSumTimesThreeAndAPostAddsThePlainSum()
	{
		Play(ThreeTargetSeed, GameJobs.MultiOnly, bonusWeight: 0);
		Assert.Equal(3, (int)Get(Game, "currentNumMultiTarget"));
		HitEach(new List<int> { 8, 18, 28 });
		Assert.Equal(1350ul, Score);

		Play(ThreeTargetSeed, GameJobs.MultiOnly, bonusWeight: 0);
		HitEach(new List<int> { 9, 18, 28 });
		Assert.Equal(350ul, Score);
		Assert.Equal("", Strikes);
	}
}
