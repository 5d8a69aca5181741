/*
 * Lists the stored high scores and opens the online leaderboard. OnEnable wires the back and
 * leaderboard buttons and the Android back key, then builds the score text from ScoreAgent. The
 * leaderboard button starts a coroutine that submits the first stored score and shows the all-time
 * board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighScoresScreen : BasicScreen
{
	public ButtonClickCallback gameCenterButtonCallback;
	public ButtonClickCallback backButtonCallback;
	public UILabel highScoresLabel; //keep here incase we go back to it
	public FontController highScoresController;
	float beginTime;
	bool isWaitingToDisplayLeaderboard;
	float tapThreshold = 0.25f;
	
	void OnEnable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
		if (gameCenterButtonCallback != null)
		{
			gameCenterButtonCallback.OnButtonPress += OnGameCenterButtonPress;
			gameCenterButtonCallback.EnableButton();
		}
		
		List<ScoreAgent.Score> highScoreList = ScoreAgent.GetHighScores();
		
		int count = highScoreList.Count;
		string highScoreString = string.Empty;
		bool hasScores = false;
		
		// Zero totals are skipped. Example: totals 1500, 0 and 320 give "1,500\n320\n" with a
		// comma separator; if every total is zero, or the list is empty, the text becomes "No
		// scores yet!".
		for(int i=0; i<count; i++)
		{
			if(highScoreList[i].totalScore != 0)
			{
				highScoreString += highScoreList[i].totalScore.ToString("n0") + "\n";
				hasScores = true;
			}
		}
		
		if(!hasScores) highScoreString = "No scores yet!";
		
		// The FontController is preferred; the UILabel is written only when no controller is
		// assigned.
		if(highScoresController)
			highScoresController.displayString = highScoreString;
		else if(highScoresLabel)
			highScoresLabel.text = highScoreString;
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnBackButtonPress;
	}
	
	void OnDisable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.DisableButton();
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
		if (gameCenterButtonCallback != null)
		{
			gameCenterButtonCallback.DisableButton();
			gameCenterButtonCallback.OnButtonPress -= OnGameCenterButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnBackButtonPress;
	}
	
	IEnumerator WaitAndDisplayLeaderboard()
	{
		// The flag stops a second run from starting while one is still marked as running.
		if(isWaitingToDisplayLeaderboard) yield break;
		isWaitingToDisplayLeaderboard = true;
		
		GooglePlayGameServicesAgent.ActivateGPGS();
		
		GooglePlayGameServicesAgent.SetHasConnectedGPGS(true);
		
		List<ScoreAgent.Score> highScoreList = ScoreAgent.GetHighScores();
		
		if(highScoreList.Count > 0)
		{
			// The first entry of the list is the one submitted; its total is converted to a long
			// through its string form.
			long gcScore = long.Parse(highScoreList[0].totalScore.ToString());
			if(gcScore < long.MaxValue)
			{
				PlayGameServices.submitScore("LEADERBOARD_ID_PLACEHOLDER", gcScore);
			}
		}
		
		PlayGameServices.showLeaderboard("LEADERBOARD_ID_PLACEHOLDER", GPGLeaderboardTimeScope.AllTime);
		
		isWaitingToDisplayLeaderboard = false;
	}
	
	void OnGameCenterButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		// The coroutine is started by name, so renaming WaitAndDisplayLeaderboard requires
		// changing this string as well.
		StartCoroutine("WaitAndDisplayLeaderboard");
	}
	
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
}
