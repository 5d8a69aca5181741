/*
 * An about screen that listens to its back button only while the screen is enabled, and pops the
 * current screen from the screen stack when the button is pressed.
 */
using UnityEngine;

public class AboutScreen : BasicScreen 
{
	public ButtonClickCallback backButtonCallback;
	
	private void OnEnable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
	}
	
	private void OnDisable()
	{
		if (backButtonCallback != null)
		{
			// Unsubscribing here pairs with the subscription in OnEnable, so enabling the screen
			// again does not add a second handler.
			backButtonCallback.DisableButton();
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
	}
	
	private void OnBackButtonPress()
	{
		ScreenAgent.PopScreen();
	}
}
