/*
 * Before this camera renders, renders the game and effect cameras if they are set. Then it copies
 * this camera's image through the given material into the final output.
 */
using UnityEngine;

public class OverlapController : MonoBehaviour 
{
	public Camera gameCamera;
	public Camera effectCamera;
	public Material material;
	
	private void OnPreRender()
	{
		if (gameCamera)
		{
			gameCamera.Render();
		}
		
		if (effectCamera)
		{
			effectCamera.Render();
		}
	}
	
	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}
}
