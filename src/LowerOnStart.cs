/*
 * Moves the object down once by numerator / denominator local units, or not at all when the
 * denominator is zero.
 */
using UnityEngine;

public class LowerOnStart : MonoBehaviour 
{
	public float numerator = 0;
	public float denominator = 0;
	
	void Start () 
	{
		float offset = 0;
		
		if (denominator != 0)
			offset = numerator / denominator;

		transform.localPosition -= Vector3.up * offset;
	}
}
