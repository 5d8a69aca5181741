/*
 * Screen whose only control is a back button, wired on enable and unwired on disable; pressing it
 * plays the select sound and pops the screen.
 */
using UnityEngine;

public class ModesScreen : BasicScreen
{
	public ButtonClickCallback backButtonCallback;
	
	void OnEnable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
	}
	
	void OnDisable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.DisableButton();
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
	}
	
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
}
