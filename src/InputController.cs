/*
 * Raises OnActionButton in each frame where the first touch has just begun; actionCode is not read
 * here.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
	public delegate void ActionButtonEventHandler();
	
	public event ActionButtonEventHandler OnActionButton;
	
	public KeyCode actionCode;
	
	private void Update()
	{
		// iPhone touch controls
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began && OnActionButton != null)
		{
			OnActionButton();
		}
	}
}
