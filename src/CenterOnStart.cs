using UnityEngine;

/// <summary>
/// If centeredObject is set, moves this object to local x = 0 and z = 0, at centeredObject's local
/// y.
/// </summary>
public class CenterOnStart : MonoBehaviour 
{
	public Transform centeredObject;
	
	// Use this for initialization
	void Start () 
	{
		if (centeredObject)
			transform.localPosition = new Vector3(0, centeredObject.localPosition.y, 0);
	}
}
