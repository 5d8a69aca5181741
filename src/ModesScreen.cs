using UnityEngine;

/// <summary>
/// Only a back button is wired here; the hardware back button is not hooked up on this screen.
/// </summary>
public class ModesScreen : BasicScreen
{
	public ButtonClickCallback backButtonCallback;
	
	void OnEnable()
	{
		ButtonClickCallback callback = backButtonCallback;
		if (callback != null)
		{
			callback.OnButtonPress += OnBackButtonPress;
			callback.EnableButton();
		}
	}
	
	void OnDisable()
	{
		ButtonClickCallback callback = backButtonCallback;
		if (callback != null)
		{
			callback.DisableButton();
			callback.OnButtonPress -= OnBackButtonPress;
		}
	}
	
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
}
