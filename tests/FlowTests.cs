/*
 * Drives the game from the start screen to game over and checks the screen text at each step. The
 * screen is a text dump of object paths, labels, sounds and pixel positions, so taps use the
 * positions asserted here: 640,300 for the start label, 640,666 pause, 640,520 resume, 640,400
 * restart and 640,280 back to the menu. On the game-over menu, 640,150, 640,310 and 640,230 are
 * Continue, Unlock and Restore. Some tests set static game state such as health or cheat mode
 * directly, and several clear it first, since it carries over between tests that run one at a
 * time.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class FlowTests
{
	/// <summary>
	/// Plain substring test over the whole screen dump, so it also matches longer paths that
	/// contain the text.
	/// </summary>
	public static bool Shows(string text) { return Play.Screen.Contains(text); }

	/// <summary>What the clock shows, or -1 while it shows nothing.</summary>
	public static int Clock { get { int t; return int.TryParse(Regex.Match(Play.Screen, "Clock \"(\\d+)\"").Groups[1].Value, out t) ? t : -1; } }

	/// <summary>Starts a game that only the clock can end, plays to the last second and one second on.</summary>
	static void PlayToTheLimit(bool tapSign)
	{
		// With false, the caller has already started a game, as Continue does after a game over.
		if (tapSign) Play.Run("tap 640 300");
		// High health keeps damage from ending the game first, so only the clock can end it.
		HealthTracker.health = 99;
		// Waiting for 1 rather than 0 lets the next two checks bracket the end: no sign with one
		// second left, then the sign within 1.1 seconds of play.
		Assert.True(Play.UntilDismissing(() => Clock == 1, 45));
		Assert.False(Shows("TimeUpSign"));
		Assert.True(Play.Until(() => Shows("TimeUpSign"), 1.1f));
	}

	[Fact]
	public void TappingTheSignStartsTheGame()
	{
		Play.Start();
		Assert.Contains("StartMenu/Label \"TAP TO START\"", Play.Screen);
		// 640,300 is where the start label is drawn; a second of frames lets the game screen and
		// its music appear.
		Play.Run("tap 640 300", "wait 1");
		Assert.Contains("PauseUI/PauseButton SpriteRenderer @ 640,666", Play.Screen);
		Assert.Contains("Music-Game", Play.Screen);
	}

	[Fact]
	public void EscapeOnTheStartScreenQuits()
	{
		Play.Start();
		Play.Run("wait 1");
		// Checked before the key, so the quit is known to come from Escape and not from starting
		// up.
		Assert.False(Host.QuitRequested);
		Play.Run("key Escape");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PauseResumesRestartsAndQuits()
	{
		Play.Start();
		Play.Run("tap 640 300", "wait 1", "tap 640 666", "wait 1");
		Assert.Contains("PauseUI/ResumeButton SpriteRenderer @ 640,520", Play.Screen);
		// Pausing sets the time scale to zero, so a second of frames must leave the clock
		// unchanged.
		Assert.Equal(0, Time.timeScale);
		int paused = Clock;
		Play.Run("wait 1");
		Assert.Equal(paused, Clock);
		Play.Run("tap 640 520", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("PauseUI/PauseButton SpriteRenderer @ 640,666", Play.Screen);
		// In a running game Escape toggles pause instead of quitting, as the quit flag check after
		// the second press shows.
		Play.Run("key Escape", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Play.Run("key Escape", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Host.QuitRequested);

		// One second into the restarted game the clock reads 29 of 30.
		Play.Run("tap 640 666", "wait 1", "tap 640 400", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(29, Clock);
		// Returning to the start menu sets time running again and leaves no clock on screen.
		Play.Run("tap 640 666", "wait 1", "tap 640 280", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("StartMenu/Label \"TAP TO START\" @ 640,300", Play.Screen);
		Assert.Equal(-1, Clock);
	}

	[Fact]
	public void TheClockEndsEveryGameAtThirtySeconds()
	{
		Play.Start();
		PlayToTheLimit(true);
		// After a time-up, Unlock and Restore each play the accept sound, yet the unlimited
		// product stays unowned.
		Assert.True(Play.Until(() => Shows("Menu-Game-Over/RestoreButton SpriteRenderer @ 640,230"), 4));
		Assert.Contains("Menu-Game-Over/TimeText \"Time's up!\"", Play.Screen);
		Assert.Contains("Menu-Game-Over/UnlockButton SpriteRenderer @ 640,310", Play.Screen);
		Play.Run("tap 640 310");
		Assert.Contains("sound GUI-Accept", Play.Screen);
		Play.Run("wait 0.5", "tap 640 230");
		Assert.Contains("sound GUI-Accept", Play.Screen);
		Assert.False(StoreHandler.ItemOwned(StoreAssets.UNLIMITED_MODE_PRODUCT_ID));
		// Continue starts the next game directly, so the second run skips the start tap.
		Play.Run("tap 640 150", "wait 1");
		PlayToTheLimit(false);
	}

	[Fact]
	public void GameOverKeepsTheHighScoreAndContinueRestarts()
	{
		CheatMode.on = false;
		Play.Start();
		Play.Run("tap 640 300");
		HealthTracker.health = 99;  // only the clock ends these games, so the menu is set up once
		// A 0.6 second drag across the screen width follows the first hit, and the score check
		// below needs it to have scored.
		Assert.True(Play.UntilDismissing(() => HealthTracker.health < 99, 30));
		Play.Run("drag 40 300 1240 300 0.6");
		Assert.True(Play.UntilDismissing(() => Shows(GameOverMenu), 15));
		int score = ScoreTracker.Score;
		Assert.True(score > 0);
		// The first game's score becomes the stored high score, so the menu shows the
		// new-high-score badge and no separate high score text.
		Assert.Equal(score, PlayerPrefs.GetInt("highScore"));
		Assert.Contains("Menu-Game-Over/CurrentScoreText \"" + score + "\"", Play.Screen);
		Assert.Contains("Menu-Game-Over/NewHighScore SpriteRenderer", Play.Screen);
		Assert.DoesNotContain("Menu-Game-Over/HighScoreText", Play.Screen);

		Play.Run("tap 640 150", "wait 1");
		Assert.Equal(29, Clock);
		// The second game scores nothing, so it shows the kept high score and no badge.
		HealthTracker.health = 99;
		Assert.True(Play.UntilDismissing(() => Shows(GameOverMenu), 40));
		Assert.Contains("Menu-Game-Over/CurrentScoreText \"0\"", Play.Screen);
		Assert.Contains("Menu-Game-Over/HighScoreText \"" + score + "\"", Play.Screen);
		Assert.DoesNotContain("Menu-Game-Over/NewHighScore", Play.Screen);
	}

	/// <summary>
	/// Continue button marker; its presence is taken to mean the game-over menu is up.
	/// </summary>
	const string GameOverMenu = "Menu-Game-Over/ContinueButton SpriteRenderer @ 640,150";

	[Fact]
	public void GameOverMenuButtonsReachTheMenu()
	{
		CheatMode.on = false;
		Play.Start();
		Play.Run("tap 640 300");
		// Health of 1 lets damage end the game before the clock, hence no time-up sign.
		HealthTracker.health = 1;
		Assert.True(Play.UntilDismissing(() => Shows(GameOverMenu), 40));
		Assert.DoesNotContain("TimeUpSign", Play.Screen);
		// After a game lost to damage, Unlock and Restore give no accept sound, unlike after a
		// time-up; Continue still does.
		Play.Run("tap 640 310", "tap 640 230");
		Assert.DoesNotContain("sound GUI-Accept", Play.Screen);
		Play.Run("tap 640 150");
		Assert.Contains("sound GUI-Accept", Play.Screen);
		Play.Run("wait 1");
		Assert.Equal(29, Clock);
	}

	[Fact]
	public void FirstTutorialMessagePausesWithAPopup()
	{
		Play.Start();
		((IDictionary)typeof(TutorialPopup).GetField("popupTriggered", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Play.Run("tap 640 300");
		Assert.True(Play.Until(() => Shows("Tutorial-NPC-start/ContinueButton SpriteRenderer @ 640,260"), 8));
		Assert.Equal(0, Time.timeScale);
		// The popup holds the game at time scale zero, so the clock must not move while it shows.
		int clock = Clock;
		Play.Run("wait 1");
		Assert.Equal(clock, Clock);
		Play.Run("tap 640 260", "wait 2");
		Assert.DoesNotContain("Tutorial-NPC-start/", Play.Screen);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Clock < clock);

		// The restart does not bring the popup back because it is recorded as shown; six seconds
		// of play take the clock from 30 to below 25.
		Play.Run("tap 640 666", "wait 1", "tap 640 400", "wait 6");
		Assert.DoesNotContain("Tutorial-NPC-start/", Play.Screen);
		Assert.True(Clock < 25);
	}

	[Fact]
	public void DevelopmentBuildShowsItsLabelAndCheatsGiveNails()
	{
		CheatMode.on = false;
		Play.Start();
		Assert.Contains("BuildDisplay \"Build 42, development\"", Play.Screen);
		Assert.Contains("CheatMode/CheatText \"Cheats Off\"", Play.Screen);
		// 80,110 toggles cheat mode on the start screen.
		Play.Run("tap 80 110");
		Assert.Contains("CheatMode/CheatText \"Cheats On\"", Play.Screen);
		Play.Run("tap 640 300", "wait 1");
		// The flag is static and would outlive this test, so it is cleared once the game has
		// started; the ammo checks then show the 100 nails were granted at the start.
		CheatMode.on = false;
		Assert.Equal(100, AmmoTracker.AmmoCount);
		Assert.Contains("AmmoDisplay/AmmoText \"100\"", Play.Screen);
		Assert.DoesNotContain("CheatMode", Play.Screen);
	}
}
