/*
 * Share screen whose only control is a back button: OnEnable subscribes and enables it, OnDisable
 * disables and unsubscribes it, and a press pops the screen without a sound or an Android key
 * hookup.
 */
using UnityEngine;

/*
 * Provides functionality for the Share Screen
 */
public class ShareScreen : BasicScreen 
{
	[SerializeField]
	public ButtonClickCallback backButtonCallback;
	
	#region MonoBehavior
	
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
	
	#endregion

	#region Callbacks
	
	void OnBackButtonPress()
	{
		ScreenAgent.PopScreen();
	}
	
	#endregion
}
