/*
 * Tints its object from the current color pack each time it is enabled, picking the pack entry by
 * colorNum and overriding alpha. It stores the result for getBaseColor.
 */
using UnityEngine;

public class SetColorOnEnable : MonoBehaviour
{
	public int colorNum;
	public float alpha = 1.0f;
	
	private Color baseColor;
	
	void OnEnable () 
	{
		Color color = Color.magenta;
		
		// Indices 0 to 5 select a pack color; any other value leaves the magenta fallback.
		switch(this.colorNum) {
		case 0:
			color = ColorAgent.GetCurrentColorPack().posBackgroundColor;
			break;
		case 1:
			color = ColorAgent.GetCurrentColorPack().negBackgroundColor;
			break;
		case 2:
			color = ColorAgent.GetCurrentColorPack().goalColor;
			break;
		case 3:
			color = ColorAgent.GetCurrentColorPack().goalPostColor;
			break;
		case 4:
			color = ColorAgent.GetCurrentColorPack().bonusGoalColor;
			break;
		case 5:
			color = ColorAgent.GetCurrentColorPack().textColor;
			break;
		default:
			break;
		}
		color.a = this.alpha;
		this.baseColor = color;
		
		UISprite uiSprite = this.GetComponent<UISprite>();
		UILabel uiLabel = this.GetComponent<UILabel>();
		// A UISprite wins over a UILabel, and the renderer's material is used only when neither is
		// present.
		if (uiSprite) {
			uiSprite.color = color;
		}else if (uiLabel) {
			uiLabel.color = color;
		}else {
			this.renderer.material.color = color;
		}
	}
	
	public Color getBaseColor() {
		return this.baseColor;
	}
}
