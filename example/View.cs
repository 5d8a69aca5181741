/*
 * Builds the "show" report from six passes over Engine.Objects, one for each kind of entry:
 * screens, drawn texts, buttons, background, hero and board sprites. Each pass reads a fresh copy
 * of the object list, so the report reflects the scene after the last Frame and changes nothing in
 * it. Positions are rounded to whole pixels, and board positions are turned into ring cells.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the scene as a player sees it: open screens (top first), texts drawn in the last frame
/// and their colours, tappable buttons, the background colour and the sprites on the board.
/// </summary>
public static class View
{
	public static List<string> Describe()
	{
		List<string> lines = new List<string>();
		List<GameObject> all = new List<GameObject>(Engine.Objects);
		// Engine.Objects lists objects in creation order, so reversing it lists the most recently
		// built screen first.
		all.Reverse();
		foreach (GameObject go in all)
		{
			BasicScreen screen = go.GetComponent<BasicScreen>();
			// Only screen roots count, and hint overlays are left out. An inactive root is
			// reported as covered rather than skipped.
			if (screen && !(screen is HintScreen) && go.transform.parent == null)
				lines.Add("screen " + screen.GetType().Name + (go.activeSelf ? string.Empty : " (covered)"));
		}
		foreach (DrawnText text in Engine.drawn)
			lines.Add("text \"" + text.text.Replace("\n", "~") + "\" at " + Point(text.rect.x, Screen.height - text.rect.y) + " in " + text.color);
		foreach (GameObject go in Engine.Objects)
		{
			ButtonClickCallback button = go.GetComponent<ButtonClickCallback>();
			Collider box = go.GetComponent<Collider>();
			if (button && button.buttonEnabled && go.activeInHierarchy && box && box.enabled && button.viewingCamera)
			{
				// Each button is projected through its own screen camera, because each screen root
				// sits at its own x.
				Vector3 p = button.viewingCamera.WorldToScreenPoint(go.transform.position);
				lines.Add("button " + go.name + " at " + Point(p.x, p.y));
			}
		}
		Color bg = Camera.main.backgroundColor;
		lines.Add("background " + bg);
		foreach (GameObject go in Engine.Objects)
		{
			HeroController hero = go.GetComponent<HeroController>();
			if (hero && hero.enabled)
				lines.Add("hero head at cell " + hero.getCurrentIndex());
		}
		foreach (GameObject go in Engine.Objects)
		{
			UISprite sprite = go.GetComponent<UISprite>();
			Transform root = go.transform;
			while (root.parent != null)
				root = root.parent;
			if (!sprite || !sprite.enabled || !go.activeInHierarchy || sprite.alpha <= 0 || go.transform.lossyScale.x <= 0)
				continue;
			// Sprites under a screen or the hero are left out, and the rest are named after their
			// root with "(Clone)" removed.
			if (root.GetComponent<BasicScreen>() || root.GetComponent<HeroController>())
				continue;
			lines.Add("sprite " + root.name.Replace("(Clone)", string.Empty) + " at cell " + CellOf(go.transform.position));
		}
		return lines;
	}

	/// <summary>The ring cell (0 to 31) nearest a board position.</summary>
	public static int CellOf(Vector3 position)
	{
		float angle = Mathf.Atan2(position.y, position.x);
		// Negative angles, below the x axis, give negative cells, and adding numCells wraps them.
		// With 32 cells, (0, -1) gives an angle of -π/2, which becomes -8 and then 24.
		int cell = Mathf.RoundToInt(angle / (2 * Mathf.PI / BoardAgent.numCells));
		return (cell + BoardAgent.numCells) % BoardAgent.numCells;
	}

	private static string Point(float x, float y)
	{
		return "(" + Mathf.RoundToInt(x) + ", " + Mathf.RoundToInt(y) + ")";
	}
}
