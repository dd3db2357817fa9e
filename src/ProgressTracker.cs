using UnityEngine;

/// <summary>
/// Progress kept between runs in PlayerPrefs.
/// </summary>
public static class ProgressTracker
{
	public static int highScore
	{
		get { return PlayerPrefs.GetInt("highScore"); }
		set { PlayerPrefs.SetInt("highScore", value); }
	}
}
