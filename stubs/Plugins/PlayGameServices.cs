// Stand-in for the Play Game Services plug-in (a sign-in and leaderboard service, not rebuilt):
// each call prints a line with its arguments; sign-in, achievement steps, unlocks and best
// scores are kept in memory.
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
	Today,
	Week,
	AllTime,
}

public static class PlayGameServices
{
	public static bool signedIn;
	public static readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	public static readonly HashSet<string> unlockedAchievements = new HashSet<string>();
	public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

	internal static void Clear()
	{
		signedIn = false;
		achievementSteps.Clear();
		unlockedAchievements.Clear();
		bestScores.Clear();
	}

	public static void enableDebugLog(bool shouldEnable)
	{
		Engine.Print("GPGS enableDebugLog " + shouldEnable);
	}

	public static void authenticate()
	{
		signedIn = true;
		Engine.Print("GPGS authenticate: local player signed in");
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		achievementSteps.TryGetValue(achievementId, out int steps);
		achievementSteps[achievementId] = steps + numSteps;
		Engine.Print("GPGS incrementAchievement " + achievementId + " " + numSteps);
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		unlockedAchievements.Add(achievementId);
		Engine.Print("GPGS unlockAchievement " + achievementId + " " + showsCompletionNotification);
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!bestScores.TryGetValue(leaderboardId, out long best) || score > best)
			bestScores[leaderboardId] = score;
		Engine.Print("GPGS submitScore " + leaderboardId + " " + score);
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		Engine.Print("GPGS showLeaderboard " + leaderboardId + " " + timeScope);
	}

	public static void showShareDialog(string prefillText, string urlToShare)
	{
		Engine.Print("GPGS showShareDialog " + prefillText + " " + urlToShare);
	}
}

/// <summary>The plug-in's event listener; the game only enables and disables it.</summary>
public class GPGSEventListener : MonoBehaviour
{
}
