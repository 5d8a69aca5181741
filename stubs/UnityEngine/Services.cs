// Stand-in for the Unity engine (not Unity itself): time, input, screen, platform, logging and
// PlayerPrefs, all set or fed by the host through Engine.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get { return Engine.delta; } }
		public static int frameCount { get { return Engine.frame; } }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static float dpi = 160f;
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always false in this stub; Unity gives true when running in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		public static void OpenURL(string url)
		{
			// Only logs here; Unity opens the address in the browser.
			Engine.Print("open URL: " + url);
		}

		public static void LoadLevel(int index)
		{
			// Only logs here; Unity loads that scene.
			Engine.Print("load level: " + index);
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Engine.Print("vibrate");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("Debug: " + message);
		}

		public static void LogError(object message)
		{
			Engine.Print("Error: " + message);
		}
	}

	/// <summary>
	/// Kept in the file that Engine.Reset names (one "key<TAB>value" a line), written on every
	/// change; in memory when no file is named.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private static string path;

		internal static void Open(string file)
		{
			path = file;
			values.Clear();
			if (file == null || !File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
					values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out string s) ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			// Writes the file on each change; Unity saves PlayerPrefs only on Save or on quit.
			Save();
		}

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		public static void Save()
		{
			if (path == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values)
				lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		Menu = 319,
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}
	}
}
