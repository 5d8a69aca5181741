/*
 * Resizes this camera's target render texture to the screen size once on start.
 */
using UnityEngine;

public class SizeRenderTextureOnStart : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		camera.targetTexture.height = Screen.height;
		camera.targetTexture.width = Screen.width;
	}
}
