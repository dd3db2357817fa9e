using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a fresh world through the start program and plays it with typed commands.</summary>
static class Play
{
	public static void Start(int seed = 1) { Host.Reset(seed); Program.Start(); }

	public static void Run(params string[] lines) { foreach (string line in lines) Program.Run(line); }

	/// <summary>Runs frames until the condition holds or the seconds run out; tells whether it held.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Host.FrameTime)
		{
			if (condition()) return true;
			Host.Frame();
		}
		return condition();
	}

	/// <summary>Plays on like Until, tapping Continue on the tutorial popups that hold the game.</summary>
	public static bool UntilDismissing(Func<bool> condition, float seconds)
	{
		return Until(() => { if (Time.timeScale == 0) Dismiss(); return condition(); }, seconds);
	}

	/// <summary>Taps Continue while a tutorial popup shows, since each popup shows only once a run.</summary>
	public static void Dismiss()
	{
		while (System.Text.RegularExpressions.Regex.IsMatch(Host.Screen(), "^Tutorial-[^/]*/ContinueButton SpriteRenderer @ 640,260", System.Text.RegularExpressions.RegexOptions.Multiline)) Run("tap 640 260");
	}

	public static string Screen { get { return Host.Screen(); } }
}
