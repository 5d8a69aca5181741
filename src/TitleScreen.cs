/*
 * Title screen: on enable it disables the game, then wires the game and menu buttons and the
 * Android menu key; on disable it unwires them.
 */
using UnityEngine;

public class TitleScreen : BasicScreen 
{
	[SerializeField]
	public ButtonClickCallback gameButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback menuButtonCallback;
	
	#region MonoBehavior
	
	void OnEnable()
	{
		GameAgent.Disable(); //ensure we are now on the menus
		
		if (gameButtonCallback != null)
		{
			gameButtonCallback.OnButtonPress += OnGameButtonPress;
			gameButtonCallback.EnableButton();
		}
		
		if (menuButtonCallback != null)
		{
			menuButtonCallback.OnButtonPress += OnMenuButtonPress;
			menuButtonCallback.EnableButton();
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton += OnMenuButtonPress;
	}
	
	void OnDisable()
	{
		if (gameButtonCallback != null)
		{
			gameButtonCallback.DisableButton();			
			gameButtonCallback.OnButtonPress -= OnGameButtonPress;
		}
		
		if (menuButtonCallback != null)
		{
			menuButtonCallback.DisableButton();			
			menuButtonCallback.OnButtonPress -= OnMenuButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton -= OnMenuButtonPress;
	}
	
	#endregion
	

	#region Callbacks
	
	/// <summary>
	/// Starting play just pops the title screen, with no sound.
	/// </summary>
	void OnGameButtonPress()
	{
		ScreenAgent.PopScreen();
	}
	
	/// <summary>
	/// The menu button and the Android menu key share this handler, which plays the select sound
	/// and pushes the menu screen.
	/// </summary>
	void OnMenuButtonPress()
	{		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		
		ScreenAgent.PushScreen(ScreenAgent.ScreenType.Menu);
	}
	#endregion
}
