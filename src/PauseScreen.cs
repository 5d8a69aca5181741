/*
 * Pause overlay that shows the current score breakdown and routes five buttons plus the Android
 * back and menu keys. OnEnable reads a fresh score snapshot and fills the labels. It then
 * subscribes and enables each assigned button, and OnDisable removes every one of those
 * subscriptions, so the handlers are live only while the screen is active. Resume and restart both
 * pop this screen, and restart first calls GameAgent.Disable. Settings and high scores are pushed,
 * and menu changes to the title screen.
 */
using UnityEngine;

public class PauseScreen : BasicScreen 
{
	[SerializeField]
	public FontController smallScoreController;
	
	[SerializeField]
	public FontController bigScoreController;
	
	[SerializeField]
	public FontController scoreDescriptionController;
	
	[SerializeField]
	public FontController goalPostController;
	
	[SerializeField]
	public FontController goalController;
	
	[SerializeField]
	public FontController bonusController;

	[SerializeField]
	public ButtonClickCallback playButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback restartButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback settingsButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback menuButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback scoreButtonCallback;

	#region MonoBehavior

	void OnEnable()
	{
		// Read on every enable, so reopening the pause screen shows the score at that moment.
		ScoreAgent.Score score = ScoreAgent.GetCurrentScoreStruct();
		// The n0 format adds group separators and no decimals; with a comma separator 12345678
		// becomes 12,345,678, which is ten characters.
		string scoreString = score.totalScore.ToString("n0");
		int stringLength = scoreString.Length;
		if (smallScoreController) {
			// Exactly one of the two score controllers is enabled, split at nine characters:
			// 1,234,567 (nine) stays on the small one, and 12,345,678 (ten) moves to the big one.
			// Both always receive the same text.
			smallScoreController.enabled = (stringLength <= 9);
			smallScoreController.displayString = scoreString;
		}
		if (bigScoreController) {
			bigScoreController.enabled = (stringLength > 9);
			bigScoreController.displayString = scoreString;
		}
		if (goalPostController) {
			goalPostController.displayString = score.numGoalPosts.ToString("n0");
		}
		if (goalController) {
			goalController.displayString = score.numGoals.ToString("n0");
		}
		if (bonusController) {
			bonusController.displayString = score.numBonusGoals.ToString("n0");
		}
		if (scoreDescriptionController) {
			scoreDescriptionController.displayString = "current score:";
		}
		
		// Each += here must keep a matching -= in OnDisable, or a press would run its handler
		// once more per enable.
		if (playButtonCallback != null)
		{
			playButtonCallback.OnButtonPress += OnPlayButtonPress;
			playButtonCallback.EnableButton();
		}

		if (restartButtonCallback != null)
		{
			restartButtonCallback.OnButtonPress += OnRestartButtonPress;
			restartButtonCallback.EnableButton();
		}

		if (settingsButtonCallback != null)
		{
			settingsButtonCallback.OnButtonPress += OnSettingsButtonPress;
			settingsButtonCallback.EnableButton();
		}
		
		if (menuButtonCallback != null)
		{
			menuButtonCallback.OnButtonPress += OnMenuButtonPress;
			menuButtonCallback.EnableButton();
		}

		if (scoreButtonCallback != null)
		{
			scoreButtonCallback.OnButtonPress += OnScoreButtonPress;
			scoreButtonCallback.EnableButton();
		}
		
		// Both the Android back and menu keys act as resume, through the same handler as the play
		// button.
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnPlayButtonPress;

		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton += OnPlayButtonPress;
	}

	void OnDisable()
	{
		// Each button is disabled before its handler is removed, the reverse of the two steps in
		// OnEnable.
		if (playButtonCallback != null)
		{
			playButtonCallback.DisableButton();			
			playButtonCallback.OnButtonPress -= OnPlayButtonPress;
		}
		
		if (restartButtonCallback != null)
		{
			restartButtonCallback.DisableButton();			
			restartButtonCallback.OnButtonPress -= OnRestartButtonPress;
		}
		
		if (settingsButtonCallback != null)
		{   
			settingsButtonCallback.DisableButton();
			settingsButtonCallback.OnButtonPress -= OnSettingsButtonPress;
		}


		if (menuButtonCallback != null)
		{
			menuButtonCallback.DisableButton();
			menuButtonCallback.OnButtonPress -= OnMenuButtonPress;
		}

		if (scoreButtonCallback != null)
		{
			scoreButtonCallback.DisableButton();
			scoreButtonCallback.OnButtonPress -= OnScoreButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnPlayButtonPress;

		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton -= OnPlayButtonPress;
	}
	
	#endregion
	

	#region Callbacks

	/// <summary>
	/// Resume only pops this screen; it changes no game or score state itself.
	/// </summary>
	void OnPlayButtonPress()
	{
		ScreenAgent.PopScreen();
	}
	
	/// <summary>
	/// Restart calls GameAgent.Disable before popping; play and restart are the only presses here
	/// without the MenuSelect sound.
	/// </summary>
	void OnRestartButtonPress()
	{
		GameAgent.Disable();
		
		ScreenAgent.PopScreen();
	}
	
	void OnSettingsButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Settings);
	}
	
	/// <summary>
	/// Menu uses ChangeToScreen to the title rather than PushScreen, unlike settings and high
	/// scores.
	/// </summary>
	void OnMenuButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		
		ScreenAgent.ChangeToScreen(ScreenAgent.ScreenType.Title);
	}
	
	void OnScoreButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.HighScores);
	}
	#endregion
}
