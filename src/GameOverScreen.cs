/*
 * Shows the result of a finished round and the ways out of it. On enable it stops the game through
 * GameAgent, copies the totals from ScoreAgent's current score into the labels, wires five buttons
 * to their handlers, and prepares sharing by attaching the social callback and taking a
 * screenshot. OnDisable disables and unhooks the buttons. The handlers pop back, push the colour
 * or high-score screen, change to the title screen, or open the share dialog.
 */
using UnityEngine;

public class GameOverScreen : BasicScreen
{
	public FontController smallScoreController;
	public FontController bigScoreController;
	public FontController scoreDescriptionController;
	public FontController goalPostController;
	public FontController goalController;
	public FontController bonusController;
	public ButtonClickCallback newGameButtonClickCallback;
	public ButtonClickCallback shareButtonCallback;
	public ButtonClickCallback titleButtonCallback;
	public ButtonClickCallback themeButtonCallback;
	public ButtonClickCallback scoreButtonCallback;
	
	void OnEnable()
	{
		GameAgent.Disable();
		
		ScoreAgent.Score scoreStruct = ScoreAgent.GetCurrentScoreStruct();
		// "n0" adds group separators and no decimals, so the length counts the separators too:
		// with a comma separator, 1234567 gives "1,234,567" (9 characters, small label) while
		// 12345678 gives "12,345,678" (10 characters, big label).
		string scoreString = scoreStruct.totalScore.ToString("n0");
		int scoreCharacterCount = scoreString.Length;
		
		if(smallScoreController)
		{
			// Exactly one of the two score labels is enabled, yet both receive the string, so
			// whichever is shown is up to date.
			smallScoreController.enabled = scoreCharacterCount <= 9;
			smallScoreController.displayString = scoreString;
		}
		if(bigScoreController)
		{
			bigScoreController.enabled = scoreCharacterCount > 9; //we need two separate score controllers or markit up might crash on large scores
			bigScoreController.displayString = scoreString;
		}
		if(goalPostController)
			goalPostController.displayString = scoreStruct.numGoalPosts.ToString("n0");
		if(goalController)
			goalController.displayString = scoreStruct.numGoals.ToString("n0");
		if(bonusController)
			bonusController.displayString = scoreStruct.numBonusGoals.ToString("n0");
		if(scoreDescriptionController)
			scoreDescriptionController.displayString = ScoreAgent.GetIsNewHighScore() ? "high score:" : "final score:";
			
		if (newGameButtonClickCallback != null)
		{
			newGameButtonClickCallback.OnButtonPress += OnNewGameButtonPress;
			newGameButtonClickCallback.EnableButton();
		}
		if (shareButtonCallback != null)
		{
			shareButtonCallback.OnButtonPress += OnShareButtonPress;
			shareButtonCallback.EnableButton();
		}
		if (titleButtonCallback != null)
		{
			titleButtonCallback.OnButtonPress += OnTitleButtonPress;
			titleButtonCallback.EnableButton();
		}
		if (themeButtonCallback != null)
		{
			themeButtonCallback.OnButtonPress += OnThemeButtonPress;
			themeButtonCallback.EnableButton();
		}
		if (scoreButtonCallback != null)
		{
			scoreButtonCallback.OnButtonPress += OnScoreButtonPress;
			scoreButtonCallback.EnableButton();
		}
		
		SocialAgent.AttachCallBack(); //sharing requires special setup for win phones
		ScreenshotAgent.TakeScreenshot(); //sharing requires us to take a screen shot
	}
	
	void OnDisable()
	{
		if (newGameButtonClickCallback != null)
		{
			newGameButtonClickCallback.DisableButton();
			newGameButtonClickCallback.OnButtonPress -= OnNewGameButtonPress;
		}
		if (shareButtonCallback != null)
		{
			shareButtonCallback.DisableButton();
			shareButtonCallback.OnButtonPress -= OnShareButtonPress;
		}
		if (titleButtonCallback != null)
		{
			titleButtonCallback.DisableButton();
			titleButtonCallback.OnButtonPress -= OnTitleButtonPress;
		}
		if (themeButtonCallback != null)
		{
			themeButtonCallback.DisableButton();
			themeButtonCallback.OnButtonPress -= OnThemeButtonPress;
		}
		if (scoreButtonCallback != null)
		{
			scoreButtonCallback.DisableButton();
			scoreButtonCallback.OnButtonPress -= OnScoreButtonPress;
		}
	}

	/// <summary>
	/// Pops this screen, returning to the screen below it on the stack.
	/// </summary>
	void OnNewGameButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
	
	void OnThemeButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Colors);
	}
	
	/// <summary>
	/// Does nothing in the editor. On a device it activates the play services and records that a
	/// connection was made. It opens the share dialog with the formatted score only if the player
	/// is already signed in, so a press while signed out shows nothing. No select sound is played
	/// here, unlike the other handlers.
	/// </summary>
	void OnShareButtonPress()
	{
		if(!Application.isEditor)
		{
			GooglePlayGameServicesAgent.ActivateGPGS();
			
			GooglePlayGameServicesAgent.SetHasConnectedGPGS(true);
			if(PlayGameServices.isSignedIn())
			{
				PlayGameServices.showShareDialog(ScoreAgent.GetCurrentScoreStruct().totalScore.ToString("n0") + " - Try and stop me! #circlestop", "https://play.google.com/store/apps/details?id=com.velratia.circlestop");
			}
		}
	}
	
	/// <summary>
	/// Uses ChangeToScreen, where the other handlers in this class push or pop.
	/// </summary>
	void OnTitleButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.ChangeToScreen(ScreenAgent.ScreenType.Title);
	}
	
	void OnScoreButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.HighScores);
	}
}
