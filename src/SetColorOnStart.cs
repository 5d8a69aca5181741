/*
 * Once on start, colors this object's UISprite, or else its UILabel, or else its renderer's
 * material, with the current color pack entry chosen by colorNum. It keeps that color for
 * getBaseColor, which ButtonClickCallback uses to restore a button after its press flash.
 */
using UnityEngine;

public class SetColorOnStart : MonoBehaviour 
{
	public int colorNum;

	private Color baseColor;
	
	// Use this for initialization
	void Start () 
	{
		// Magenta is kept for any colorNum outside 0 to 5.
		Color targetColor = Color.magenta;
		
		switch (colorNum)
		{
			case 0:
				targetColor = ColorAgent.GetCurrentColorPack().posBackgroundColor;
				break;
				
			case 1:
				targetColor = ColorAgent.GetCurrentColorPack().negBackgroundColor;
				break;
			
			case 2:
				targetColor = ColorAgent.GetCurrentColorPack().goalColor;
				break;

			case 3:		
				targetColor = ColorAgent.GetCurrentColorPack().goalPostColor;
				break;
			
			case 4:		
				targetColor = ColorAgent.GetCurrentColorPack().bonusGoalColor;
				break;

			case 5:
				targetColor = ColorAgent.GetCurrentColorPack().textColor;
				break;
		}

		baseColor = targetColor;
		
		UISprite sprite = GetComponent<UISprite>();
		UILabel label = GetComponent<UILabel>();

		if (sprite)
		{
			sprite.color = targetColor;
		}
		else if (label)
		{
			label.color = targetColor;
		}
		else
		{
			renderer.material.color = targetColor;
		}
	}
	
	/// <summary>
	/// Before Start runs, this returns the default Color, which is all zeros.
	/// </summary>
	public Color getBaseColor()
	{
		return baseColor;
	}
}
