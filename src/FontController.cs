using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a text string with the immediate-mode GUI at the screen point of this object. The camera
/// used comes from the field, from a ButtonClickCallback on the object, or from the nearest parent
/// with a camera. Start resolves the camera, turns '~' into line breaks, picks the font and fixes
/// the label rect. OnEnable picks the color from colorNum and hides previousLabel, so the GUI text
/// takes that label's place. Hints fade in when enabled and are hidden while paused or while global
/// hint display is off. FadeOut cancels a running fade-in and fades the text to clear.
/// </summary>
public class FontController : MonoBehaviour 
{
	public Camera viewingCamera;

	public UILabel previousLabel;
	
	public int colorNum;

	public string displayString = string.Empty;

	public bool isHint;

	private GUIStyle textStyle;
	private Rect textRect;

	private bool isFadingIn;

	public TextAnchor anchor = TextAnchor.MiddleCenter;

	public FontAgent.FontType currentFontType = FontAgent.FontType.Invalid;

	public bool hacky;
	
	/// <summary>
	/// textStyle is built in Awake because OnEnable, which runs before Start, already writes its
	/// color.
	/// </summary>
	private void Awake() 
	{
		textStyle = new GUIStyle();
	}
	
	// Use this for initialization
	void Start () 
	{
		if (viewingCamera == null)
		{
			ButtonClickCallback callback = GetComponent<ButtonClickCallback>();
			
			if (callback)
			{
				viewingCamera = callback.viewingCamera;
			}
		}

		if (viewingCamera == null)
		{
			for (Transform parent = transform.parent; parent != null && viewingCamera == null; parent = parent.parent)
			{
				viewingCamera = parent.camera;
			}
		}
		
		if (viewingCamera == null)
		{
			Debug.LogError("No viewing camera on " + gameObject.name);
			
			// Disabling the component stops OnGUI, so nothing is drawn without a camera.
			enabled = false;
			
			return;
		}
		
		// Example: "Tap~to start" becomes "Tap", a line break, then "to start". A string with no
		// '~' is left unchanged.
		string[] splitStrings = displayString.Split('~');
		
		if (splitStrings.Length > 1)
		{
			displayString = string.Empty;
			
			for (int i = 0; i < splitStrings.Length; ++i)
			{
				displayString += splitStrings[i];

				if (i < splitStrings.Length - 1)
					displayString += "\n";
			}
		}
		
		if (currentFontType != FontAgent.FontType.Invalid)
		{
			textStyle.font = FontAgent.GetFont(currentFontType);
		}
		
		textStyle.alignment = anchor;
		
		// The rect is computed only once, so later movement of the object or the camera does not
		// move the text.
		Vector3 displayPosition = viewingCamera.WorldToScreenPoint(transform.position);
		// Convert position from a lower left origin to an upper left origin.
		textRect = new Rect(displayPosition.x, Screen.height - displayPosition.y, 0, 0);

		if (hacky)
			Debug.Log(textRect);
	}
	
	void OnEnable ()
	{
		// Magenta stays for a colorNum outside -1 to 5, and for -1 when there is no previousLabel.
		Color targetColor = Color.magenta;
		
		switch (colorNum)
		{
			// -1 copies the color of the label this text replaces.
			case -1:
				if (previousLabel)
				{
					targetColor = previousLabel.color;
				}
				break;
				
			case 0:
				targetColor = ColorAgent.GetCurrentColorPack().posBackgroundColor;
				break;
			
			case 1:
				targetColor = ColorAgent.GetCurrentColorPack().negBackgroundColor;
				break;

			case 2:
				targetColor = ColorAgent.GetCurrentColorPack().goalColor;
				break;
			
			case 3:
				targetColor = ColorAgent.GetCurrentColorPack().goalPostColor;
				break;

			case 4:
				targetColor = ColorAgent.GetCurrentColorPack().bonusGoalColor;
				break;

			case 5:
				targetColor = ColorAgent.GetCurrentColorPack().textColor;
				break;
		}
		
		textStyle.normal.textColor = targetColor;

		if (previousLabel)
		{
			previousLabel.enabled = false;
		}

		if (isHint)
		{
			StartCoroutine("DoFadeIn");
		}
	}
	
	void OnGUI()
	{
		if (isHint)
		{
			// Only hints are hidden while paused or while hints are globally off; other text
			// always draws.
			if (GameAgent.isPaused() || !HintAgent.GetGlobalHintDisplay())
				return;
		}

		GUI.Label(textRect, displayString, textStyle);
	}

	public bool GetIsFadingIn()
	{
		return isFadingIn;
	}

	public void FadeOut(float duration)
	{
		// Stopping the fade-in first keeps it from writing its color over the fade-out.
		StopCoroutine("DoFadeIn");
		isFadingIn = false;

		// Unity cannot start a coroutine on an inactive object, so no fade-out runs in that case.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine("DoFadeOut", duration);
		}
	}

	private IEnumerator DoFadeIn()
	{
		isFadingIn = true;

		Color beginColor = Color.clear;
		Color endColor = textStyle.normal.textColor;
		
		float duration = 1f;
		float currentTime = 0f;

		do
		{
			// Time counts only while the game is unpaused, so pausing freezes the fade where it
			// is.
			if (!GameAgent.isPaused())
				currentTime += Time.deltaTime;

			// Example: after 0.25 s of unpaused time, the color is a quarter of the way from clear
			// to the target color.
			float lerp = currentTime / duration;
			
			textStyle.normal.textColor = Color.Lerp(beginColor, endColor, lerp);

			yield return null;
		}
		while (currentTime < duration);
		
		textStyle.normal.textColor = endColor;

		isFadingIn = false;
	}

	private IEnumerator DoFadeOut(float duration)
	{	
		Color beginColor = textStyle.normal.textColor;
		Color endColor = Color.clear;
		
		float currentTime = 0f;

		do
		{
			if (!GameAgent.isPaused())
				currentTime += Time.deltaTime;
			
			float lerp = currentTime / duration;
			
			textStyle.normal.textColor = Color.Lerp(beginColor, endColor, lerp);

			yield return null;
		}
		while (currentTime < duration);
		
		textStyle.normal.textColor = endColor;
	}
}
