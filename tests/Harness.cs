using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the example's scene through the stand-in engine: builds it, drives touches, keys and
/// time, and reads what the game shows or keeps.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected const float Stay = 0.1f;

	protected GameTest()
	{
		Engine.echo = false;
	}

	public virtual void Dispose()
	{
		Assert.Empty(Engine.exceptions);
	}

	protected static void Launch(int seed = 1, int[] weights = null, int bonusWeight = Scene.BonusWeight, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefs = null)
	{
		Engine.Reset(platform: platform, prefsFile: prefs, seed: seed);
		Scene.Build(weights, bonusWeight);
		Engine.Frame();
	}

	/// <summary>Launches and starts a run from the title's game button.</summary>
	protected static void Play(int seed = 1, int[] weights = null, int bonusWeight = Scene.BonusWeight, string prefs = null)
	{
		Launch(seed, weights, bonusWeight, prefs: prefs);
		Engine.Wait(Stay);
		Press("gameButtonCallback");
	}

	protected static T Find<T>() where T : Component
	{
		foreach (GameObject go in Engine.Objects)
		{
			T c = go.GetComponent<T>();
			if (c && go.activeInHierarchy)
				return c;
		}
		return null;
	}

	protected static GameObject Named(string name)
	{
		return Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>Taps the named button of the open screen, then lets its press land.</summary>
	protected static void Press(string button)
	{
		GameObject go = Named(button);
		Assert.True(go != null, button + " is not on screen");
		Vector3 p = go.GetComponent<ButtonClickCallback>().viewingCamera.WorldToScreenPoint(go.transform.position);
		Engine.Tap(p.x, p.y);
		Engine.Wait(Stay);
	}

	/// <summary>The screens that are open, top first.</summary>
	protected static List<string> Screens
	{
		get { return View.Describe().Where(l => l.StartsWith("screen ") && !l.EndsWith("(covered)")).Select(l => l.Substring(7)).ToList(); }
	}

	protected static string Top
	{
		get { return Screens.FirstOrDefault(); }
	}

	protected static List<string> Texts
	{
		get { return Engine.drawn.Select(d => d.text).ToList(); }
	}

	protected static object Get(object target, string field)
	{
		Type t = target.GetType();
		FieldInfo f = null;
		for (; f == null && t != null; t = t.BaseType)
			f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		return f.GetValue(target);
	}

	protected static GameAgent Game
	{
		get { return GameAgent.instance; }
	}

	protected static int Head
	{
		get { return Find<HeroController>().getCurrentIndex(); }
	}

	protected static int GoalCell
	{
		get { return (int)Get(Game, "currentGoalIndex"); }
	}

	protected static GameAgent.GoalType Goal
	{
		get { return (GameAgent.GoalType)Get(Game, "currentGoal"); }
	}

	protected static ulong Score
	{
		get { return (ulong)Get(Game, "score"); }
	}

	protected static float Speed
	{
		get { return (float)Get(Game, "speed"); }
	}

	protected static string Strikes
	{
		get { return (string)Get(Game, "currentStrikes"); }
	}

	protected static int Segments
	{
		get { return Find<HeroController>().transform.childCount; }
	}

	protected static void WaitFor(Func<bool> condition, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 60 && !condition(); ++i)
			Engine.Frame();
		Assert.True(condition(), "waited " + seconds + " s in vain");
	}

	/// <summary>Taps (a short touch in the lower board) when the hero's head is on the cell.</summary>
	protected static void TapAt(int cell)
	{
		WaitFor(() => Head == cell);
		Engine.Tap(240, 200);
	}

	/// <summary>A tap four or more cells away from a stationary or moving goal.</summary>
	protected static void Miss()
	{
		WaitFor(() => Math.Min((Head - GoalCell + 32) % 32, (GoalCell - Head + 32) % 32) >= 4);
		Engine.Tap(240, 200);
	}

	protected static string TempPrefs()
	{
		string file = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(file, string.Empty);
		return file;
	}

	protected static int Count(string line)
	{
		return Engine.log.Count(l => l == line);
	}
}
