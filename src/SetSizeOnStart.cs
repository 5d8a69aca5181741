/*
 * Scales the object to a square that is a fraction of the screen height. The default 5/48 on a
 * 960-pixel screen gives 100, and a zero denominator gives the full height.
 */
using UnityEngine;

public class SetSizeOnStart : MonoBehaviour 
{
	public int numerator = 5;	
	public int denominator = 48;
	
	// Use this for initialization
	void Start () 
	{
		float ratio = 1f;
		
		if (denominator != 0)
			ratio = numerator / ((float) denominator);
		
		float size = Screen.height * ratio;
		
		transform.localScale = new Vector3(size, size, 1);
	}
}
