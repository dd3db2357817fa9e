using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a fresh world through the start program and plays it with typed commands.</summary>
static class Play
{
	public static void Start() { Host.Reset(); Program.Start(); }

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

	/// <summary>Taps Continue while a tutorial popup shows, since each popup shows only once a run.</summary>
	public static void Dismiss()
	{
		while (Host.Screen().Contains("/ContinueButton SpriteRenderer @")) Run("tap 640 260");
	}

	public static string Screen { get { return Host.Screen(); } }
}
