using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Screen agent.
/// Singleton agent responsible for managing screens in the game.
/// </summary>
public class ScreenAgent : MonoBehaviour
{	
	//-----------------------------
	//Enumerations
	//-----------------------------
	
	/// <summary>
	/// Screen types used for switching between UIs
	/// </summary>
	public enum ScreenType
	{
		/// <summary>
		/// Values index ScreenPrefabs directly, so the enum order must match the prefab array. None
		/// stays last and has no prefab slot.
		/// </summary>
		Game = 0,
		Title,
		Pause,
		GameOver,
		Menu,
		Share,
		About,
		Settings,
		HighScores,
		Colors,
		Rules,
		Modes,
		None,
	};
	
	//-----------------------------
	//Inspector Variables
	//-----------------------------
	
	/// <summary>
	/// Prefabs that make up the UI.
	/// Needs an ordered entry for each aspect of the ScreenType enum, ignoring the last None value.
	/// </summary>
	public GameObject[] ScreenPrefabs = new GameObject[Enum.GetNames(typeof(ScreenType)).Length - 1];
	
	//-----------------------------
	//Member Variables
	//-----------------------------
	
	//Stack of screens
	private List<GameObject> screenStack;
	
	//Stack of screen types parallel to the top part of the screen stack
	private List<ScreenType> screenTypeStack;
	
	private static ScreenAgent m_Instance;

	
	//-----------------------------
	//Properties
	//-----------------------------
	
	public static ScreenAgent instance
	{
		get{ return m_Instance; }
	}
	
	
	//-----------------------------
	//Overrides
	//-----------------------------
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// A second ScreenAgent destroys itself, so only one screen stack exists.
		if (m_Instance != null)
		{
			Debug.LogError("Only one instance of ScreenAgent allowed. Destroying " + gameObject + " and leaving " + m_Instance.gameObject);
			Destroy(gameObject);
			return;
		}
		
		// This is set before the Game push below, because PushScreen goes through instance and
		// does nothing while it is null.
		m_Instance = this;
		screenStack = new List<GameObject>();
		// Index 0 of both lists is the top of the stack. Every operation changes the two lists
		// together, so they keep the same length.
		screenTypeStack = new List<ScreenType>();
		
		//Make sure our current scene exists
		PushScreen(ScreenType.Game);
	}
	
	
	//-----------------------------
	//Screen Stack Operations
	//-----------------------------

	
	/// <summary>
	/// Changes to screen.  This pops the entire current screen and replaces it with a new screen.
	/// </summary>
	/// <param name='newScreen'>
	/// The new screen.
	/// </param>
	public static void ChangeToScreen(ScreenType newScreen)
	{
		if (instance)
		{
			instance.InternalChangeToScreen(newScreen);
		}
	}
	
	
	/// <summary>
	/// <para>INTERNAL - Changes to a new screen.  This pops the entire current screen and replaces it with a new screen.</para>
	/// <para>InternalImplementation of ChangeToScreen</para>
	/// </summary>
	/// <param name='newScreen'>
	/// The new screen.
	/// </param>
	private void InternalChangeToScreen(ScreenType newScreen)
	{
		if (!AllowScreenChange(newScreen))
		{
			return;
		}
		
		//Change the active screen to the new screen
		screenTypeStack[0] = newScreen;
		
		// Awake always pushes Game, so there is a top screen to replace.
		GameObject oldScreen = screenStack[0];
		BasicScreen currentBasic = screenStack[0].GetComponent<BasicScreen>();
		// A screen that can outro is handed its old object. Any other screen is destroyed at once.
		if (currentBasic && currentBasic.CanOutro())
		{
			currentBasic.Outro(true);
		}
		else
		{
			Destroy(oldScreen);
		}
		
		// The prefab comes from the type already written to screenTypeStack[0], so that write must
		// come first.
		screenStack[0] = Instantiate(ScreenPrefabs[(int)screenTypeStack[0]]) as GameObject;
	}
	
	
	/// <summary>
	/// Pushs a new screen onto the current screen stack.
	/// </summary>
	/// <param name='newScreen'>
	/// The new screen.
	/// </param>
	public static void PushScreen(ScreenType newScreen)
	{
		if (instance)
		{
			instance.InternalPushScreen(newScreen);
		}
	}
	
	
	/// <summary>
	/// <para>Pushs a new screen onto the current screen stack.</para>
	/// <para>Internal Implementation of PushScreen</para>
	/// </summary>
	/// <param name='newScreen'>
	/// The new screen.
	/// </param>
	private void InternalPushScreen(ScreenType newScreen)
	{
		if (!AllowScreenChange(newScreen))
		{
			return;
		}
		
		if (screenStack.Count > 0)
		{
			// The type goes in first because the prefab below is chosen from screenTypeStack[0].
			screenTypeStack.Insert(0, newScreen);
			
			//Disable the current screen
			BasicScreen currentBasic = screenStack[0].GetComponent<BasicScreen>();
			if (currentBasic && currentBasic.CanOutro())
			{
				currentBasic.Outro(false);
			}
			else
			{
				// The covered screen is only deactivated, not destroyed, so PopScreen can bring it
				// back.
				screenStack[0].SetActiveRecursively(false);
			}
			
			//Add to the screen stack
			screenStack.Insert(0, Instantiate(ScreenPrefabs[(int)screenTypeStack[0]]) as GameObject);
		}
		else
		{
			// First push on an empty stack: nothing is covered, so both lists just gain their
			// first entry.
			screenTypeStack.Add(newScreen);
			screenStack.Add(Instantiate(ScreenPrefabs[(int)screenTypeStack[0]]) as GameObject);
		}
	}
	
	
	/// <summary>
	/// Pops the current screen off the stack.
	/// </summary>
	public static void PopScreen()
	{
		if (instance)
		{
			instance.InternalPopScreen();
		}
	}
	
	
	/// <summary>
	/// <para>Internal Implementation of PopScreen</para>
	/// <para>Pops the current screen off the stack.</para>
	/// </summary>
	private void InternalPopScreen()
	{
		if (screenStack.Count > 0)
		{
			screenTypeStack.RemoveAt(0);
			Destroy(screenStack[0]);
			screenStack.RemoveAt(0);
		}
		
		if (screenStack.Count > 0)
		{
			// The screen that becomes the top is reactivated, and its BasicScreen, if any, is told
			// to Enable.
			screenStack[0].SetActiveRecursively(true);
			
			BasicScreen currentBasic = screenStack[0].GetComponent<BasicScreen>();
			if (currentBasic)
			{
				currentBasic.Enable();
			}
		}
	}
	
	
	/// <summary>
	/// Pops the screens off until the bottom screen (title screen) is reached.
	/// </summary>
	public static void PopToBottomScreen()
	{
		if (instance)
		{
			instance.InternalPopToBottomScreen();
		}
	}
	
	
	/// <summary>
	/// <para>Internal Implementation of PopToBottomScreen</para>
	/// <para>Pops the screens off until the bottom screen (title screen) is reached.</para>
	/// </summary>
	private void InternalPopToBottomScreen()
	{
		// The loop stops at one entry, so the bottom screen is never popped.
		while (screenStack.Count > 1)
		{
			PopScreen();
		}
	}
	
	
	/// <summary>
	/// <para>Check to make sure there is a prefab for the screen and that we are not 
	/// attempting to push the same screen.</para>
	/// <para>Returns true if the screen change is allowed.</para>
	/// </summary>
	/// <returns>
	/// True if allow screen change.
	/// </returns>
	/// <param name='newScreen'>
	/// The new screen type.
	/// </param>
	private bool AllowScreenChange(ScreenType newScreen)
	{	
		// Pushing or changing to the type already on top is ignored, so the same screen is never
		// stacked twice in a row.
		if (screenTypeStack.Count > 0 && screenTypeStack[0] == newScreen)
		{
			//Trying to push or change to the same screen so return
			return false;
		}
		
		// A prefab slot left empty in the inspector rejects the change instead of instantiating
		// nothing.
		if (ScreenPrefabs[(int)newScreen] == null)
		{
			Debug.LogError("Missing UI Prefab for " + newScreen);
			return false;
		}
		
		return true;
	}
}
