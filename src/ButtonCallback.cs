/*
 * Holds a press event, a viewing camera and an enabled flag that starts true. Nothing in this
 * class raises the event or reads the camera.
 */
using UnityEngine;

public class ButtonCallback : MonoBehaviour {
    public delegate void ButtonPress();

    public event ButtonPress OnButtonPress;
	
	public bool buttonEnabled { get { return isButtonEnabled; } }
	
	private bool isButtonEnabled = true;

	public Camera viewingCamera;
	
	public void DisableButton()
	{
		isButtonEnabled = false;
	}
	
	public void EnableButton()
	{
		isButtonEnabled = true;
	}
}
