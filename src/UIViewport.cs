/*
 * Runs after every frame's updates and fits this camera's viewport to the screen rectangle spanned
 * by two world-space markers as the source camera sees them. It then scales the orthographic size
 * by that rectangle's height fraction.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]

[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Automatically reposition the camera if both points were assigned
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right marker gives the rect's y and the
			// top-left marker its top.
			Rect r = new Rect(
			    topLeftPos.x / Screen.width,
			    bottomRightPos.y / Screen.height,
			    (bottomRightPos.x - topLeftPos.x) / Screen.width,
			    (topLeftPos.y - bottomRightPos.y) / Screen.height);
			// For example, fullSize 1 and a rect covering half the screen height gives
			// orthographic size 0.5.
			float os = this.fullSize * r.height;

			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != os) mCam.orthographicSize = os;
		}
	}
}
