using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Score agent.
/// Handles keeping track of scores and saving them to the hard drive.
/// </summary>
public class ScoreAgent : MonoBehaviour
{
	//-----------------------------
	//Constants
	//-----------------------------
	
	public const int numHighScores = 10;
	
	
	//-----------------------------
	//Inspector Settings
	//-----------------------------
	
	public bool deleteScores = false;
	
	
	//-----------------------------
	//Member Variables
	//-----------------------------
	
	private bool isNewHighScore = false;
	
	//Instantaneous score
	private ulong score = 0;
	private ulong numGoals = 0;
	private ulong numGoalPosts = 0;
	private ulong numBonusGoals = 0;
	
	
	//List of high scores
	private List<Score> highScores;
	
	//Current score struct
	private Score currentScore;
	
	/// <summary>
	/// Scores are stored under the keys HighScore0 to HighScore9, with slot 0 the best. Renaming
	/// this base leaves saved scores under keys that are never read.
	/// </summary>
	private string baseString = "HighScore";
	
	/// <summary>
	/// Set by the first ScoreAgent to wake. While it is null, the static methods do nothing and
	/// return defaults.
	/// </summary>
	private static ScoreAgent mInstance = null;
	
	
	//-----------------------------
	//Properties
	//-----------------------------
	
	public static ScoreAgent instance
	{
		get{ return mInstance; }
	}
	
	
	//-----------------------------
	//Overrides
	//-----------------------------
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// A second ScoreAgent destroys itself, so only one high-score list is read and written.
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of ScoreAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
			return;
		}
		
		mInstance = this;
		
		if (deleteScores)
		{
			// DeleteAll clears every PlayerPrefs key on the device, not only the high scores.
			PlayerPrefs.DeleteAll();
		}
		
		highScores = new List<Score>();
		//Load in each high score using PlayerPrefs
		string key;
		// Missing keys are filled with zero scores, so after Awake the list always holds exactly
		// numHighScores entries in saved order.
		for (int i = 0; i < numHighScores; ++i)
		{
			key = baseString + i;
			if (PlayerPrefs.HasKey(key))
			{
				highScores.Add(StringToScore(PlayerPrefs.GetString(key)));
			}
			else
			{
				highScores.Add(new Score(0, 0, 0, 0));
			}
		}
	
		//Init current and last scores
		currentScore = new Score(0, 0, 0, 0);
		isNewHighScore = false;
	}
	
	//Update high score entries in PlayerPrefs
	private void updateScores()
	{
		string key;
		for (int i = 0; i < highScores.Count; ++i)
		{
			key = baseString + i;
			PlayerPrefs.SetString(key, highScores[i].ToString());
		}
	}
	
	
	/// <summary>
	/// Updates the score variable with new Score data.  
	/// This will not add the score to the current list of high scores.
	/// </summary>
	/// <param name='newTotalScore'>
	/// New total score.
	/// </param>
	/// <param name='newNumGoals'>
	/// the number of goals
	/// </param>
	/// <param name='newNumGoalPosts'>
	/// the number of goal posts hit
	/// </param>
	/// <param name='newNumBonusGoals'>
	/// the number of bonus goals scored
	/// </param>
	public static void UpdateScore(ulong newTotalScore, ulong newNumGoals, ulong newNumGoalPosts, ulong newNumBonusGoals)
	{
		if (instance)
		{
			instance.internalUpdateScore(newTotalScore, newNumGoals, newNumGoalPosts, newNumBonusGoals);
		}
	}
	
	/// <summary>
	/// Internal implementation of UpdateScore
	/// </summary>
	/// <param name='newTotalScore'>
	/// New total score.
	/// </param>
	/// <param name='newNumGoals'>
	/// the number of goals
	/// </param>
	/// <param name='newNumGoalPosts'>
	/// the number of goal posts hit
	/// </param>
	/// <param name='newNumBonusGoals'>
	/// the number of bonus goals scored
	/// </param>
	private void internalUpdateScore(ulong newTotalScore, ulong newNumGoals, ulong newNumGoalPosts, ulong newNumBonusGoals)
	{
		currentScore = new Score(newTotalScore, newNumGoals, newNumGoalPosts, newNumBonusGoals);
	}
	
	
	/// <summary>
	/// Updates the score variables to the new scores and adds those scores to the high score list.
	/// </summary>
	/// <param name='newTotalScore'>
	/// New total score.
	/// </param>
	/// <param name='newNumGoals'>
	/// the number of goals
	/// </param>
	/// <param name='newNumGoalPosts'>
	/// the number of goal posts hit
	/// </param>
	/// <param name='newNumBonusGoals'>
	/// the number of bonus goals scored
	/// </param>
	public static void AddScore(ulong newTotalScore, ulong newNumGoals, ulong newNumGoalPosts, ulong newNumBonusGoals)
	{
		if (instance)
		{
			instance.internalAddScore(newTotalScore, newNumGoals, newNumGoalPosts, newNumBonusGoals);
		}
	}
	
	/// <summary>
	/// Internal implementation of AddScore
	/// </summary>
	/// <param name='newTotalScore'>
	/// New total score.
	/// </param>
	/// <param name='newNumGoals'>
	/// the number of goals
	/// </param>
	/// <param name='newNumGoalPosts'>
	/// the number of goal posts hit
	/// </param>
	/// <param name='newNumBonusGoals'>
	/// the number of bonus goals scored
	/// </param>
	private void internalAddScore(ulong newTotalScore, ulong newNumGoals, ulong newNumGoalPosts, ulong newNumBonusGoals)
	{
		UpdateScore(newTotalScore, newNumGoals, newNumGoalPosts, newNumBonusGoals);
		
		//Add current score to list of high scores and sort the list
		int index = highScores.Count;
		
		// When the list is full, the new score must at least tie the lowest of the ten, and a tie
		// counts as new. An empty slot holds 0, so while one remains any score qualifies, even 0.
		if (index == numHighScores)
		{
			isNewHighScore = currentScore.totalScore >= highScores[index - 1].totalScore;
		}
		else
		{
			isNewHighScore = true;
		}
	
		// Adding before removing gives eleven entries, and the descending sort puts the lowest at
		// index 10, which is then removed. Example: the lowest is 500 and the new score is 700, so
		// 700 is sorted in and 500 is dropped.
		highScores.Add(currentScore);
		highScores.Sort
		(
			delegate(Score score1, Score score2)
			{
				// Comparing score2 to score1 sorts in descending order. List.Sort is not stable,
				// so equal totals can change places.
				return score2.totalScore.CompareTo(score1.totalScore);
			}	
		);
	
		//Remove the lowest score if the number of high scores is too large
		if (index >= numHighScores)
		{
			highScores.RemoveAt(index);
		}
		
		// The table is saved before the leaderboard step, so the local scores are written whatever
		// happens there.
		updateScores();
		
		// Send it to the online leaderboard
		if ( isNewHighScore ) 
		{
			// The coroutine is started by name, so the method must keep the name
			// DoGameCenterUpdate. It runs at once up to its yield break, so the submission happens
			// inside this call.
			StartCoroutine( "DoGameCenterUpdate", long.Parse( currentScore.totalScore.ToString() ) );
		
			// unlock the achievement for passing the score threshold
			if (currentScore.totalScore > 100000)
			{
				// The threshold is only checked for scores that entered the table. It is strict,
				// so exactly 100000 does not unlock the achievement.
				GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.onlyJustBegun);
			}
		}
	}
	
	// Sends the score to the online leaderboard
	private IEnumerator DoGameCenterUpdate( long gcScore ) 
	{
		// Nothing is sent unless Google Play Game Services is connected, and the score is not kept
		// for a later attempt.
		if (GooglePlayGameServicesAgent.GetHasConnectedGPGS())
		{
			if( gcScore < long.MaxValue )
				PlayGameServices.submitScore( "YOUR_LEADERBOARD_ID", gcScore);
		}
	
		yield break;
	}
	
	/// <summary>
	/// Gets whether or not the current high score was a new high score.
	/// This requires that a new high score has been attempted to be added to the list of high 
	/// scores before using this method.
	/// </summary>
	/// <returns>
	/// The new high score.
	/// </returns>
	public static bool GetIsNewHighScore()
	{
		if (instance)
		{
			return instance.internalGetIsNewHighScore();
		}
		
		return false;
	}
	
	
	private bool internalGetIsNewHighScore()
	{
		// Holds the result of the last AddScore. UpdateScore leaves it unchanged.
		return isNewHighScore;
	}
	
	
	/// <summary>
	/// Gets the high scores.
	/// </summary>
	/// <returns>
	/// The high scores.
	/// </returns>
	public static List<Score> GetHighScores()
	{
		if (instance)
		{
			return instance.internalGetHighScores();
		}
		
		return new List<Score>();
	}
	
	
	/// <summary>
	/// <para>Gets the high scores.</para>
	/// <para>Internal Implementation of GetHighScores</para>
	/// </summary>
	/// <returns>
	/// The high scores.
	/// </returns>
	private List<Score> internalGetHighScores()
	{
		// Returns the live list, not a copy, so changes made by a caller alter the table that
		// updateScores writes.
		return highScores;
	}
	
	
	/// <summary>
	/// Gets the current score.
	/// The format returned is the total score.
	/// </summary>
	/// <returns>
	/// The current score.
	/// </returns>
	public static string GetCurrentScore()
	{
		if (instance)
		{
			return instance.internalGetCurrentScore();
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Internal implementation of GetCurrentScore()
	/// </summary>
	/// <returns>
	/// The current score.
	/// </returns>
	private string internalGetCurrentScore()
	{
		return currentScore.totalScore.ToString();
	}
	
	
	/// <summary>
	/// Gets the current score struct.
	/// </summary>
	/// <returns>
	/// The current score struct.
	/// </returns>
	public static Score GetCurrentScoreStruct()
	{
		if (instance)
		{
			return instance.internalGetCurrentScoreStruct();
		}
		
		return new Score(0, 0, 0, 0);
	}
	
	
	/// <summary>
	/// Internal implementation of GetCurrentScoreStruct.
	/// </summary>
	/// <returns>
	/// The current score struct.
	/// </returns>
	private Score internalGetCurrentScoreStruct()
	{
		return currentScore;
	}
	
	
	/// <summary>
	/// Converts a string to a score struct.
	/// </summary>
	/// <returns>
	/// The score struct read from the string.
	/// </returns>
	/// <param name='scoreString'>
	/// Score string.
	/// </param>
	private Score StringToScore(string scoreString)
	{
		// Expects the four comma-separated fields written by Score.ToString, in the same order. A
		// stored value in any other form fails here during Awake.
		string[] scoreValues = scoreString.Split(new char[]{','});
		return new Score(ulong.Parse(scoreValues[0]), ulong.Parse(scoreValues[1]), ulong.Parse(scoreValues[2]), ulong.Parse(scoreValues[3]));
	}
	
	
	//-----------------------------
	//Internal Classes
	//-----------------------------
	/// <summary>
	/// Score struct used for keeping track of high scores and the current score.
	/// </summary>
	public struct Score
	{
		/// <summary>
		/// : this() is needed so a struct constructor can assign auto-properties through their
		/// setters.
		/// </summary>
		public Score(ulong newTotalScore, ulong newNumGoals, ulong newNumGoalPosts, ulong newNumBonusGoals) : this()
		{
			totalScore = newTotalScore;
			numGoals = newNumGoals;
			numGoalPosts = newNumGoalPosts;
			numBonusGoals = newNumBonusGoals;
		}
		
		
		/// <summary>
		/// Gets the total score.
		/// </summary>
		/// <value>
		/// The total score.
		/// </value>
		public ulong totalScore{ get; private set; }
		
		
		
		/// <summary>
		/// Gets the number of goals scored.
		/// </summary>
		/// <value>
		/// The num goals.
		/// </value>
		public ulong numGoals{ get; private set; }
		
		
		/// <summary>
		/// Gets the number of goal posts hit.
		/// </summary>
		/// <value>
		/// The num goal posts.
		/// </value>
		public ulong numGoalPosts{ get; private set; }
		
		
		/// <summary>
		/// Gets the number of bonus goals scored.
		/// </summary>
		/// <value>
		/// The num bonus goals.
		/// </value>
		public ulong numBonusGoals{ get; private set; }
		
		
		/// <summary>
		/// Converts the Score struct to a string.
		/// </summary>
		/// <returns>
		/// The score converted to a string.
		/// </returns>
		public string ToString()
		{
			// Field order is total, goals, posts, bonus. For example, 1200 points, 3 goals, 1 post
			// and 0 bonus goals give "1200,3,1,0". StringToScore reads this order back.
			return totalScore + "," + numGoals + "," + numGoalPosts + "," + numBonusGoals;
		}
	}
}
