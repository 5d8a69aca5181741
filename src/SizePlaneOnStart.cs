using UnityEngine;

public class SizePlaneOnStart : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// The 0.1 suits Unity's 10-unit plane mesh. The plane then spans screen width by screen
		// height in x and z.
		transform.localScale = new Vector3(Screen.width * 0.1f, 1f, Screen.height * 0.1f);
	}
}
