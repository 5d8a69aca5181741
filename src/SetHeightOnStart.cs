/*
 * Places the object at local x = 0, z = 0 and y = (numFromBottom + 0.5) times its y scale. For
 * example, scale 10 with numFromBottom 2 gives y = 25.
 */
using UnityEngine;

public class SetHeightOnStart : MonoBehaviour 
{
	public float numFromBottom;
	
	// Use this for initialization
	void Start () 
	{
		transform.localPosition = new Vector3(0f, transform.localScale.y * numFromBottom + transform.localScale.y * 0.5f, 0f);
	}
}
