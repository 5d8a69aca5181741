using UnityEngine;

public class AboutScreen : BasicScreen 
{
	public ButtonClickCallback backButtonCallback;
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps repeated showings from stacking
	/// handlers.
	/// </summary>
	private void OnEnable()
	{
		ButtonClickCallback clickCallback;

		clickCallback = backButtonCallback;

		if (clickCallback != null)
		{
			clickCallback.OnButtonPress += OnBackButtonPress;
			clickCallback.EnableButton();
		}
	}
	
	private void OnDisable()
	{
		ButtonClickCallback clickCallback;
		
		clickCallback = backButtonCallback;

		if (clickCallback != null)
		{
			clickCallback.DisableButton();
			clickCallback.OnButtonPress -= OnBackButtonPress;
		}
	}
	
	private void OnBackButtonPress()
	{
		// Back returns to the screen below on the stack.
		ScreenAgent.PopScreen();
	}
}
