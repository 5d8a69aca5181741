/*
 * Menu that links to the colour, mode, high-score and settings screens. OnEnable attaches a
 * handler to each assigned button and to the Android back key, then enables the button. OnDisable
 * disables and detaches the buttons in the same order. Each handler plays the select sound and
 * then pushes its screen, while back pops this menu off the stack.
 */
using UnityEngine;

public class MenuScreen : BasicScreen
{
	public ButtonClickCallback colorsButtonCallback;
	public ButtonClickCallback modesButtonCallback;
	public ButtonClickCallback highScoresButtonCallback;
	public ButtonClickCallback settingsButtonCallback;
	public ButtonClickCallback backButtonCallback;
	
	/// <summary>
	/// A null field just leaves that button unwired; pairing each += here with a -= in OnDisable
	/// keeps repeated enabling from attaching the same handler twice.
	/// </summary>
	void OnEnable()
	{
		if (colorsButtonCallback != null)
		{
			colorsButtonCallback.OnButtonPress += OnColorsButtonPress;
			colorsButtonCallback.EnableButton();
		}
		if (modesButtonCallback != null)
		{
			modesButtonCallback.OnButtonPress += OnModesButtonPress;
			modesButtonCallback.EnableButton();
		}
		if (highScoresButtonCallback != null)
		{
			highScoresButtonCallback.OnButtonPress += OnHighScoresButtonPress;
			highScoresButtonCallback.EnableButton();
		}
		if (settingsButtonCallback != null)
		{
			settingsButtonCallback.OnButtonPress += OnSettingsButtonPress;
			settingsButtonCallback.EnableButton();
		}
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
			
		// Both the on-screen back button and the hardware back key call OnBackButtonPress, so
		// either one pops the menu.
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnBackButtonPress;
	}
	
	void OnDisable()
	{
		if (colorsButtonCallback != null)
		{
			colorsButtonCallback.DisableButton();
			colorsButtonCallback.OnButtonPress -= OnColorsButtonPress;
		}
		if (modesButtonCallback != null)
		{
			modesButtonCallback.DisableButton();
			modesButtonCallback.OnButtonPress -= OnModesButtonPress;
		}
		if (highScoresButtonCallback != null)
		{
			highScoresButtonCallback.DisableButton();
			highScoresButtonCallback.OnButtonPress -= OnHighScoresButtonPress;
		}
		if (settingsButtonCallback != null)
		{
			settingsButtonCallback.DisableButton();
			settingsButtonCallback.OnButtonPress -= OnSettingsButtonPress;
		}
		if (backButtonCallback != null)
		{
			backButtonCallback.DisableButton();
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnBackButtonPress;
	}
	
	void OnPlayButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopToBottomScreen();
	}
	
	void OnRulesButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Rules);
	}
	
	/// <summary>
	/// Pushing keeps this menu on the stack, so the back handler of the pushed screen, which pops,
	/// returns here.
	/// </summary>
	void OnColorsButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Colors);
	}
	
	void OnModesButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Modes);
	}
	
	void OnHighScoresButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.HighScores);
	}
	
	void OnAboutButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.About);
	}
	
	void OnSettingsButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Settings);
	}
	
	/// <summary>
	/// Pops the menu itself, returning to the screen that pushed it.
	/// </summary>
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
}
