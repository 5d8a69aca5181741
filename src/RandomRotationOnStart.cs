using UnityEngine;

public class RandomRotationOnStart : MonoBehaviour 
{
	private bool isRotatingClockwise;
	private float speed = 5f;
	
	// Use this for initialization
	void Start () 
	{
		// Each instance starts at its own angle around z.
		transform.localRotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);
		isRotatingClockwise = Random.value < 0.5f;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
