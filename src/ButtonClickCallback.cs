using UnityEngine;
using System.Collections;

/// <summary>
/// Turns taps into button presses. Awake subscribes OnPressDown to FingerGestures.OnTap when a
/// viewing camera is set. OnPressDown raycasts from that camera and starts DoButtonPress only when
/// this button's collider is the first hit. DoButtonPress flashes the renderer's color, waits
/// buttonPressTime or one frame, restores the color and then raises OnButtonPress. DepressButton
/// runs the same press from code without a tap. Awake disables the component, but the tap
/// subscription stays in place.
/// </summary>
public class ButtonClickCallback : MonoBehaviour 
{
	public delegate void ButtonPress();
	public event ButtonPress OnButtonPress;
	
	public bool buttonEnabled { get { return isButtonEnabled; } }
	
private float buttonPressTime = 0.1f;
private bool isButtonEnabled = true;

	public Camera viewingCamera;
	public Renderer buttonRenderer;

	public bool onlyWhilePlaying;
	
	private void Awake()
	{
		if (viewingCamera)
		{
			FingerGestures.OnTap += OnPressDown;
		}
		
		if (buttonRenderer == null)
		{
			buttonRenderer = GetComponentInChildren<Renderer>();
		}
		
		if (buttonRenderer == null)
		{
			// Without a renderer there is nothing to flash, so a press fires after one frame
			// instead of waiting.
			buttonPressTime = 0f;
		}
		
		enabled = false;
	}
	
	private void OnDestroy()
	{
		// OnTap is subscribed through the class name, so removing the handler here stops a
		// destroyed button from still being called.
		FingerGestures.OnTap -= OnPressDown;
	}
	
	private void OnPressDown(Vector2 position)
	{
		if (!viewingCamera)
		{
			Debug.LogError("OnPressDown on button " + this + " but no viewingCamera is set, cannot do a raycast, button will never be pressed!");
			return;
		}

		Collider thisCollider = GetComponent<Collider>();
		RaycastHit hit;
		
		// The ray must hit this collider first. Any collider in front blocks the press, and a
		// disabled button ignores it.
		if (isButtonEnabled && Physics.Raycast(viewingCamera.ScreenPointToRay(position), out hit, float.PositiveInfinity) && 
		    thisCollider && hit.collider == thisCollider)
		{
			// With onlyWhilePlaying set, a tap that hits the button outside play is dropped.
			if (onlyWhilePlaying)
			{
				if (GameAgent.IsPlaying())
				{
					StartCoroutine("DoButtonPress");
				}
			}
			else
			{
				StartCoroutine("DoButtonPress");
			}
		}
	}
	
	public void DisableButton()
	{
		isButtonEnabled = false;
	}
	
	public void EnableButton()
	{
		isButtonEnabled = true;
	}
	
	public void DepressButton()
	{
		// This sets the delay to zero for good, so later taps on this button also fire after one
		// frame.
		buttonPressTime = 0f;
		StartCoroutine("DoButtonPress");
	}
	
	private IEnumerator DoButtonPress()
	{
		Color c = Color.magenta;
		bool wasEnabled = true;
		
		if (buttonRenderer)
		{
			wasEnabled = buttonRenderer.enabled;
			
			bool hasSetColor = false;
			
			// The base color is taken from SetColorOnStart first, then SetColorOnEnable, then the
			// material itself. This is the color restored after the flash.
			SetColorOnStart start = buttonRenderer.gameObject.GetComponent<SetColorOnStart>();
			
			if (start)
			{
				c = start.getBaseColor();
				hasSetColor = true;
			}
			
			if (!hasSetColor)
			{
				SetColorOnEnable enable = buttonRenderer.gameObject.GetComponent<SetColorOnEnable>();

				if (enable)
				{
					c = enable.getBaseColor();
					hasSetColor = true;
				}
			}
			
			if (!hasSetColor)
			{
				c = buttonRenderer.material.color;
			}
			
			// Example: white (1,1,1) has magnitude about 1.73 and becomes (0.5,0.5,0.5). Black has
			// magnitude 0 and also becomes (0.5,0.5,0.5). Alpha is kept.
			Vector3 v = new Vector3(c.r, c.g, c.b);
			
			if (v.magnitude > 0.5f)
			{
				v -= Vector3.one * 0.5f;
			}
			else
			{
				v += Vector3.one * 0.5f;
			}
			
			buttonRenderer.material.color = new Color(v.x, v.y, v.z, c.a);
			
			// A hidden renderer is shown for the flash and hidden again after it.
			if (!wasEnabled)
				buttonRenderer.enabled = true;
		}
		
		if (buttonPressTime != 0)
		{
			yield return new WaitForSeconds(buttonPressTime);
		}
		else
		{
			yield return null;
		}
		
		if (buttonRenderer)
		{
			buttonRenderer.material.color = c;
			
			if (!wasEnabled)
				buttonRenderer.enabled = false;
		}
		
		// The event fires only after the flash wait, so listeners run buttonPressTime, or one
		// frame, after the tap.
		if (OnButtonPress != null)
			OnButtonPress();
	}
}
