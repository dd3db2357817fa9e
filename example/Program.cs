// The start: builds the scene, then plays it from commands typed on standard input.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Start sets a 1280 by 720 screen, registers and loads the scene "game" and runs two frames. Main
/// then passes each line of standard input to Run until a quit command, end of input or
/// Host.QuitRequested.
/// </summary>
public static class Program
{
	const string Usage = "usage: tap X Y | drag X1 Y1 X2 Y2 [SECONDS] | key NAME | wait SECONDS | screen | quit";

	static void Main()
	{
		Start();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null && Run(line)) { }
	}

	public static void Start()
	{
		Host.SetScreen(1280, 720);
		GameScene.Register();
		Application.LoadLevel("game");
		Host.Frame();
		Host.Frame();
	}

	/// <summary>Plays one typed command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		try
		{
			if (a[0] == "quit") return false;
			else if (a[0] == "screen") Console.WriteLine(Host.Screen().TrimEnd());
			else if (a[0] == "wait" && a.Length == 2) Host.Wait(F(a[1]));
			else if (a[0] == "key" && a.Length == 2) { Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Host.Frame(); }
			else if (a[0] == "tap" && a.Length == 3) { Host.Press(new Vector2(F(a[1]), F(a[2]))); Host.Frame(); Host.Release(); Host.Frame(); }
			else if (a[0] == "drag" && (a.Length == 5 || a.Length == 6))
			{
				Vector2 from = new Vector2(F(a[1]), F(a[2])), to = new Vector2(F(a[3]), F(a[4]));
				// The frame count is the drag time divided by Host.FrameTime, rounded, with a
				// minimum of one. The pointer moves in equal steps and reaches the end point when
				// i equals frames; without SECONDS, the drag lasts 0.3 seconds.
				int frames = Math.Max(1, (int)Math.Round((a.Length == 6 ? F(a[5]) : 0.3f) / Host.FrameTime));
				Host.Press(from);
				Host.Frame();
				for (int i = 1; i <= frames; i++) { Host.Move(from + (to - from) * ((float)i / frames)); Host.Frame(); }
				Host.Release();
				Host.Frame();
			}
			else Console.WriteLine(Usage);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine(Usage);
		}
		return true;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
