using UnityEngine;

/// <summary>
/// Main menu; each button pushes a sub-screen on top, and back pops this menu.
/// </summary>
public class MenuScreen : BasicScreen
{
	public ButtonClickCallback colorsButtonCallback;
	public ButtonClickCallback modesButtonCallback;
	public ButtonClickCallback highScoresButtonCallback;
	public ButtonClickCallback settingsButtonCallback;
	public ButtonClickCallback backButtonCallback;
	
	void OnEnable()
	{
		ButtonClickCallback callback = colorsButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnColorsButtonPress;
			callback.EnableButton();
		}
		callback = modesButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnModesButtonPress;
			callback.EnableButton();
		}
		callback = highScoresButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnHighScoresButtonPress;
			callback.EnableButton();
		}
		callback = settingsButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnSettingsButtonPress;
			callback.EnableButton();
		}
		callback = backButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnBackButtonPress;
			callback.EnableButton();
		}
			
		// Hardware back uses the same handler as the on-screen back button and is released in
		// OnDisable.
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnBackButtonPress;
	}
	
	void OnDisable()
	{
		ButtonClickCallback callback = colorsButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnColorsButtonPress;
		}
		callback = modesButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnModesButtonPress;
		}
		callback = highScoresButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnHighScoresButtonPress;
		}
		callback = settingsButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnSettingsButtonPress;
		}
		callback = backButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnBackButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnBackButtonPress;
	}
	
	/// <summary>
	/// These handlers are never attached to a button in this class.
	/// </summary>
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
	
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
}
