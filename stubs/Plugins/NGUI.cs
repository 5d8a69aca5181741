// Stand-in for the NGUI kit (not NGUI itself): the widgets the game sets. They hold their
// values and draw nothing.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public bool automatic;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}
