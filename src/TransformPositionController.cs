using UnityEngine;

/// <summary>
/// Used for setting the Collider Edge in Position of Gameboard.
/// </summary>
public class TransformPositionController : MonoBehaviour 
{
	///	<summary>
	///	Condition in Screen relative for which the GameObject should
	///	be positioned. The position is specified as
	///		(numerator / denominator) * heightOfScreen
	///	All related world coordinates are calculated from relative
	///	screen coordinates specified,
	///	</summary>
	/// <remarks>
	/// Screen Coordinates are very similar to World Coordinates but are measures
	/// in Pixels. (0, 0) starts at Bottom-Left. (Screen.width, Screen.height) is Top-Right.
	/// 
	/// World Coordinates depend on what the Main Camera's Rect is set to. The Default value
	/// is (0, 0) - (1, 1). The Rect components with Values ranging from [0, 1] reference
	/// screen width and height from [0, Screen.width] and [0, Screen.height] respectively.
	/// In World Coordinates, (0, 0) also starts at Bottom-Left. The range of world coordinates
	/// go with respect to Main Camera's view port. The Rect component values respectively
	/// correspond to World Coordinate (1, 1).
	/// </remarks>
	public float numerator;

	/// <inheritdoc cref="numerator"/>
	public float denominator;

	void Awake()
	{
		// With denominator 0 the position stays as set in the scene.
		if (this.denominator != 0) { //prevent division by zero
			// The fraction is measured from the top, with x always at screen centre. For example,
			// numerator 1 and denominator 4 on a 960-pixel-high screen give y = 960 × 0.75 = 720
			// px. Requires a camera tagged MainCamera.
			this.transform.position = 
				Camera.main.ScreenToWorldPoint(
					new Vector3(Screen.width * 0.5f,
					            Screen.height * (1.0f - this.numerator / this.denominator),
					            -10.0f
					));
		}
	}
}
