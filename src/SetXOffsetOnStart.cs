/*
 * Sets local x to the object's own x scale times xOffsetPercent, keeping y and z. For example,
 * scale 40 with 0.5 gives x = 20.
 */
using UnityEngine;

public class SetXOffsetOnStart : MonoBehaviour 
{
	public float xOffsetPercent = 1f;

	// Use this for initialization
	void Start () 
	{
		transform.localPosition = new Vector3(transform.localScale.x * xOffsetPercent, transform.localPosition.y, transform.localPosition.z);
	}
}
