using UnityEngine;

/// <summary>
/// Scales the object to the screen size divided by the two denominators, treating a zero
/// denominator as 1.
/// </summary>
public class FillScreenOnStart : MonoBehaviour 
{
	public float verticalDenominator = 1f;
	public float horizontalDenominator = 1f;

	// Use this for initialization
	void Start () 
	{
		// Example: an 800x600 screen with horizontal 2 and vertical 3 gives a scale of (400, 200,
		// 1).
		transform.localScale = new Vector3(Screen.width / (horizontalDenominator == 0 ? 1 : horizontalDenominator), Screen.height / (verticalDenominator == 0 ? 1 : verticalDenominator), 1f);
	}
}
