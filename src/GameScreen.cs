/*
 * Hosts the running game. Awake hands its score label and sprites to GameAgent, and OnDestroy
 * unregisters them. OnEnable starts GameAgent and routes both the pause button and the Android
 * menu key to pausing.
 */
using UnityEngine;

public class GameScreen : BasicScreen
{
	public UILabel scoreLabel;
	public UILabel strikesLabel;
	public UISprite pauseSprite;
	public UISprite miss1Sprite;
	public UISprite miss2Sprite;
	public UISprite miss3Sprite;
	public FontController scoreController;
	public ButtonClickCallback pauseButtonCallback;
	
	void Awake()
	{
		if(scoreController != null)
			GameAgent.RegisterFontControllers(scoreController);
		if(pauseSprite != null)
			GameAgent.RegisterPauseSprite(pauseSprite);
		// The miss sprites are registered only as a set; if any of the three is unassigned, none
		// of them is registered.
		if(miss1Sprite != null && miss2Sprite != null && miss3Sprite != null)
			GameAgent.RegisterMissSprites(miss1Sprite, miss2Sprite, miss3Sprite);
	}
	
	void OnEnable()
	{
		GameAgent.Enable();
		
		if (pauseButtonCallback != null)
		{
			pauseButtonCallback.OnButtonPress += OnPauseButtonPress;
			pauseButtonCallback.EnableButton();
		}
			
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton += OnPauseButtonPress;
	}
	
	void OnDisable()
	{ 
		if (pauseButtonCallback != null)
		{
			pauseButtonCallback.DisableButton();
			pauseButtonCallback.OnButtonPress -= OnPauseButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnMenuButton -= OnPauseButtonPress;
	}
	
	void OnDestroy()
	{
		GameAgent.UnregisterFontControllers();
		GameAgent.UnregisterPauseSprite();
		GameAgent.UnregisterMissSprites();
	}

	void OnActionButtonPress()
	{
	}
	
	/// <summary>
	/// Acts only while GameAgent.IsPlaying() is true, so a press at any other time neither pauses
	/// nor pushes the pause screen.
	/// </summary>
	void OnPauseButtonPress()
	{
		if(GameAgent.IsPlaying())
		{
			GameAgent.Pause();
			ScreenAgent.PushScreen(ScreenAgent.ScreenType.Pause);
		}
	}
}
