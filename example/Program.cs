using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene, runs frames of 1/60 s and feeds the
/// touches and keys typed on standard input, one command a line:
///   wait S | tap X Y | hold X Y | release | swipe X1 Y1 X2 Y2 | key back | key menu | show
/// Options: --prefs FILE, --platform Android|IPhonePlayer, --seed N.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "game.prefs";
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		int seed = Environment.TickCount;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--prefs":
					prefs = args[i + 1];
					break;
				case "--platform":
					platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
					break;
				case "--seed":
					seed = int.Parse(args[i + 1]);
					break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
			}
		}

		Engine.Reset(platform: platform, prefsFile: prefs, seed: seed);
		Scene.Build();
		Engine.Frame();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			if (!Run(words))
				Console.WriteLine("? commands: wait S, tap X Y, hold X Y, release, swipe X1 Y1 X2 Y2, key back, key menu, show");
		}
		return 0;
	}

	private static bool Run(string[] words)
	{
		float[] n = new float[words.Length - 1];
		for (int i = 1; i < words.Length; ++i)
			if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]) && words[0] != "key")
				return false;
		switch (words[0])
		{
			case "wait" when n.Length == 1:
				Engine.Wait(n[0]);
				return true;
			case "tap" when n.Length == 2:
				Engine.Tap(n[0], n[1]);
				return true;
			case "hold" when n.Length == 2:
				Engine.Press(n[0], n[1]);
				Engine.Frame();
				return true;
			case "release":
				Engine.Release();
				Engine.Frame();
				return true;
			case "swipe" when n.Length == 4:
				Engine.Swipe(n[0], n[1], n[2], n[3]);
				return true;
			case "key" when words.Length == 2 && (words[1] == "back" || words[1] == "menu"):
				Engine.Key(words[1] == "back" ? KeyCode.Escape : KeyCode.Menu);
				return true;
			case "show":
				foreach (string shown in View.Describe())
					Console.WriteLine(shown);
				return true;
		}
		return false;
	}
}
