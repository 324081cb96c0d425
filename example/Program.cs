// The game's start: registers the scenes and assets, loads "MainMenu" and reads commands from
// standard input until quit, the end of input, or Application.Quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main()
	{
		Scenes.Register();
		StandIn.LoadScene("MainMenu");
		string line;
		while (!StandIn.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			switch (words[0] + (words.Length > 1 ? "" : "?"))
			{
				case "frames": StandIn.Frames(int.Parse(words[1])); break;
				case "press": StandIn.Press(words[1]); break;
				case "release": StandIn.Release(words[1]); break;
				case "axis": StandIn.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
				case "click": Console.WriteLine(Click(words[1]) ? "clicked " + words[1] : "no active button " + words[1]); break;
				case "show?": Show(); break;
				case "quit?": return 0;
				default: Console.WriteLine("commands: frames N, press NAME, release NAME, axis NAME VALUE, click NAME, show, quit"); break;
			}
		}
		return 0;
	}

	/// <summary>Invokes the onClick of the active button on the object of that name.</summary>
	public static bool Click(string name)
	{
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			if (b.name == name && b.enabled) { b.onClick.Invoke(); return true; }
		return false;
	}

	/// <summary>The stand-in's screen: the level's name and every active text.</summary>
	public static void Show()
	{
		Console.WriteLine("[" + Application.loadedLevelName + "]");
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("  " + t.name + ": " + t.text);
	}
}
