using UnityEngine;
/*
 * this will track swipe gestures on the attached object (and its colliders)
 * this works with generic FingerGestures.OnSwipe events and will trigger the appropriate OnButtonPress.
 */

public class ButtonSwipeCallback : MonoBehaviour 
{
	private bool isButtonEnabled = true;
	public Camera viewingCamera;
	
	public void DisableButton() { isButtonEnabled = false; }
	public void EnableButton() { isButtonEnabled = true; }
	public bool buttonEnabled { get { return isButtonEnabled; } }
	
	public event ButtonPress OnButtonPress;
	public delegate void ButtonPress();
	
	void Awake()
	{
		// The swipe handler is subscribed only if a camera is already assigned here, so a camera
		// set after Awake never gets swipes.
		if (viewingCamera)
			FingerGestures.OnSwipe += OnSwipeDown;
			
		// The component's Update-style callbacks are turned off; the static swipe event still
		// reaches OnSwipeDown while disabled.
		enabled = false;
	}
	
	void OnDestroy()
	{
		// Unsubscribing is required because FingerGestures.OnSwipe is static and would otherwise
		// keep calling into a destroyed object.
		FingerGestures.OnSwipe -= OnSwipeDown;
	}
	
    void OnSwipeDown(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
		if(!viewingCamera) { Debug.LogError("OnSwipeDown on button " + this + " but no viewingCamera is set, cannot do a raycast, button will never be pressed!"); return; }
		
		Collider thisButtonCollider = GetComponent<Collider>();
		RaycastHit hit;
		// Fires only when the button is enabled and the swipe starts on this object's collider and
		// points down.
		if(isButtonEnabled && thisButtonCollider != null && thisButtonCollider.Raycast(viewingCamera.ScreenPointToRay(startPos), out hit, Mathf.Infinity) 
					  && direction == FingerGestures.SwipeDirection.Down && OnButtonPress != null)
		{
			OnButtonPress();
		}
    }
}
