/*
 * Rules screen with one back button: OnEnable subscribes and then enables it, OnDisable disables
 * and then unsubscribes it, and a press pops the screen with no sound. No Android key is hooked
 * here.
 */
using UnityEngine;

public class RulesScreen : BasicScreen 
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
