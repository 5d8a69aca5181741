/*
 * Sets the object's horizontal position once, as a fraction of the screen width, and keeps its y
 * and z.
 */
using UnityEngine;

public class AlignVerticallyOnStart : MonoBehaviour 
{
	public float numerator = 1f;
	public float denominator = 1f;
	
	// Use this for initialization
	void Start () 
	{
		// Example: numerator 1 and denominator 4 on an 800-pixel-wide screen give x = 800 * (0.25
		// - 0.5) = -200. A zero denominator counts as 1.
		transform.localPosition = new Vector3(Screen.width * (numerator / (denominator == 0 ? 1 : denominator) - 0.5f), transform.localPosition.y, transform.localPosition.z);
	}
}
