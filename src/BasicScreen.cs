/*
 * Base for UI screens. On Awake it caches the box colliders and sprites under a child named
 * "Camera" and hides that child. A coroutine shows the child again after a short delay and then
 * sets screenAdjusted. Outro turns colliders off first. After half the outro time it hides the
 * sprites and then either destroys the object or deactivates it. Enable turns colliders and
 * sprites back on, and the collider methods switch input alone. Enable, Outro and CanOutro depend
 * on Awake having found the "Camera" child.
 */
using UnityEngine;
using System.Collections;

public class BasicScreen : MonoBehaviour 
{
	private const float screenAdjustTime = 0.05f;
	private const float outroDuration = 0.05f;
	
	private GameObject childObject;
	
	private BoxCollider[] colliders;
	private UISprite[] sprites;
	
	public bool screenAdjusted;
	
	private void Awake()
	{		
		UIRoot uiRoot = GetComponent<UIRoot>();

		if (uiRoot == null)
		{
			Debug.LogError("No UIRoot on " + gameObject);
			// Returning here skips both the caching and the delayed reveal, so screenAdjusted and
			// CanOutro both stay false.
			return;
		}
		
		Transform child = transform.Find("Camera");
		
		if (child)
		{
			childObject = child.gameObject;
		}
		
		if (childObject)
		{
			colliders = childObject.GetComponentsInChildren<BoxCollider>();
			sprites = childObject.GetComponentsInChildren<UISprite>();
			
			childObject.SetActiveRecursively(false);
		}

		if (Screen.height > 640f)
			uiRoot.automatic = true;

		StartCoroutine("WaitForScreenAdjust");
	}

	public bool CanOutro()
	{
		// True only when Awake found the "Camera" child; Enable and DoOutro do nothing otherwise.
		return (colliders != null && sprites != null);
	}
	
	public void Outro(bool destroyOnFinish)
	{
		StartCoroutine("DoOutro", destroyOnFinish);
	}
	
	public void Enable()
	{
		if (!CanOutro())
			return;
		
		for (int i = 0; i < colliders.Length; ++i)
		{
			colliders[i].enabled = true;
		}
		
		for (int i = 0; i < sprites.Length; ++i)
		{
			sprites[i].enabled = true;
		}
	}
	
	public void DisableColliders()
	{
		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; ++i)
			{
				colliders[i].enabled = false;
			}
		}
	}
	
	public void EnableColliders()
	{
		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; ++i)
			{
				colliders[i].enabled = true;
			}
		}
	}
	
	private IEnumerator WaitForScreenAdjust()
	{
		// Screen code can poll screenAdjusted to know when the hidden child has been shown again.
		screenAdjusted = false;

		yield return new WaitForSeconds(screenAdjustTime);
		
		if (childObject)
		{
			childObject.SetActiveRecursively(true);
		}
		
		screenAdjusted = true;
	}

	private IEnumerator DoOutro(bool destroyOnFinish)
	{
		if (!CanOutro())
			yield break;
		
		// Colliders go off before the wait, so taps are no longer caught while the sprites are
		// still visible.
		for (int i = 0; i < colliders.Length; ++i)
		{
			colliders[i].enabled = false;
		}
		
		yield return new WaitForSeconds(outroDuration * 0.5f);
		
		for (int i = 0; i < sprites.Length; ++i)
		{
			sprites[i].enabled = false;
		}
		 
		if (destroyOnFinish)
		{
			Destroy(gameObject);
		}
		else
		{
			// When the screen is kept rather than destroyed, the child is hidden again, which
			// matches the state Awake leaves it in.
			if (childObject)
			{
				childObject.SetActiveRecursively(false);
			}
			
			gameObject.SetActive(false);
		}	
		
		yield return new WaitForSeconds(outroDuration * 0.5f);
	}
}
