/*
 * Drives whole games and single systems to check encounter timing, sawing and shooting, the saw
 * stall minigame, survivor pickups, the score multiplier, dismember choices, mirrored paths and
 * pickup limits. Things are located by matching the Play.Screen listing, whose lines give a path,
 * component details and a " @ x,y" pixel position. Spot turns the first match into the "X Y" text
 * that tap and drag commands take. Clock reads the player's TimeLimitter so timings are measured
 * on the game clock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// Calls Play.Start without a seed and leaves cheat mode as it is; the tap at 640,300 starts a
	/// round from the menu.
	/// </summary>
	static void StartGame() { Play.Start(); Play.Run("tap 640 300"); }

	/// <summary>Where the screen shows the first thing on that path, as "X Y" for a tap or drag.</summary>
	static string Spot(string path)
	{
		// [^@\n]* lets component names or quoted text sit between the path and the position, and
		// the optional minus sign accepts off-screen points. For example, "AttackDingus
		// SpriteRenderer @ 900,500" gives "900 500".
		Match m = Regex.Match(Play.Screen, Regex.Escape(path) + @"[^@\n]*@ (-?\d+),(-?\d+)");
		Assert.True(m.Success, path + " is not on screen");
		return m.Groups[1].Value + " " + m.Groups[2].Value;
	}

	/// <summary>
	/// Finds Player on every read, so the access throws if no object by that name exists.
	/// </summary>
	static float Clock { get { return GameObject.Find("Player").GetComponent<TimeLimitter>().currentTime; } }

	/// <summary>
	/// Treats positions within 0.01 units as equal, allowing for floating-point error.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }

	[Fact]
	public void EncountersBringTheirActorsOnTheirPathsSoonerAsTimeGoesOn()
	{
		StartGame();
		Dictionary<string, float> when = new Dictionary<string, float>();
		Dictionary<string, Vector3> where = new Dictionary<string, Vector3>();
		Assert.True(Play.UntilDismissing(() =>
		{
			foreach (string actor in new[] { "NPC", "Zombie", "Rats", "Tank" })
			{
				GameObject go = GameObject.Find(actor + "(Clone)");
				// Only the first sighting of each actor is kept, so later frames cannot overwrite
				// its start time or place.
				if (go != null && !when.ContainsKey(actor)) { when[actor] = Clock; where[actor] = go.transform.position; }
			}
			// Stops as soon as all four actors have appeared.
			return when.Count == 4;
		}, 25));
		// Each starts where its path starts, or where the mirrored path does (x flipped).
		Vector3 npc = where["NPC"], rats = where["Rats"];
		Assert.True(Near(new Vector3(Mathf.Abs(npc.x), npc.y, npc.z), new Vector3(7, 0, 12)));
		Assert.True(Near(where["Zombie"], new Vector3(0, 0, 22)));
		Assert.True(Near(new Vector3(Mathf.Abs(rats.x), rats.y, rats.z), new Vector3(2, 0, 22)));
		Assert.True(Near(where["Tank"], new Vector3(0, 0, 25)));
		// The first gap is the start interval; later gaps shrink toward the end interval.
		Assert.InRange(when["Zombie"] - when["NPC"], 5.95f, 6.05f);
		// Tank follows Rats by 5.5 to 5.9, shorter than the first gap of about 6.
		Assert.InRange(when["Tank"] - when["Rats"], 5.5f, 5.9f);
		// Meanwhile the zombie has walked most of its way toward the player.
		Assert.InRange(GameObject.Find("Zombie(Clone)").transform.position.z, 0, 10);
	}

	[Fact]
	public void DraggingAcrossAZombieInReachSawsItForScoreWithSound()
	{
		StartGame();
		GameObject zombie = null;
		Assert.True(Play.UntilDismissing(() => (zombie = GameObject.Find("Zombie(Clone)")) != null && zombie.transform.position.z < 3, 30));
		int x = 0;
		// At most three strokes, stopping once any score is made. x keeps the last stroke's
		// position for the marker check below.
		for (int tries = 0; tries < 3 && ScoreTracker.Score == 0; tries++)
		{
			Play.Dismiss();  // a popup coming up mid-stroke holds the saw; stroke again
			// Takes the screen x of the zombie's full-body model and strokes 400 pixels across it
			// along row 280.
			x = int.Parse(Spot("Zombie(Clone)/Model/Zombie-full").Split(' ')[0]);
			Play.Run("drag " + (x - 200) + " 280 " + (x + 200) + " 280 0.4");
		}
		string screen = Play.Screen;
		Assert.Equal(100, ScoreTracker.Score);
		Assert.Contains("Dismember-Burst(Clone) particles", screen);
		Assert.Contains("Splatter(Clone)/Drops particles", screen);
		Assert.Contains("sound chainsaw-hit", screen);
		Play.Run("wait 0.5");
		// Half a second later the saw marker rests where the last stroke ended, at x + 200 on row
		// 280.
		Assert.Contains("AttackDingus SpriteRenderer @ " + (x + 200) + ",280", Play.Screen);
		Assert.Contains("ScoreDisplay/ScoreText \"100\"", Play.Screen);
		// Cut up, it falls as a ragdoll or in two halves, and both are gone after the timeout.
		Assert.True(Play.UntilDismissing(() => zombie == null && !Play.Screen.Contains("Zombie-Split"), 6));
	}

	[Fact]
	public void SawingSixSecondsStallsTheSawUntilTwoPullsOfTheStarter()
	{
		StartGame();
		Play.UntilDismissing(() => Clock > 9, 20);
		float start = Clock;
		// Each round is two 0.2-second strokes across the screen and back. There are up to 20
		// rounds, stopping once the stall minigame is listed.
		for (int i = 0; i < 20 && !Play.Screen.Contains("Stall-Minigame"); i++) Play.Run("drag 100 300 1200 300 0.2", "drag 1200 300 100 300 0.2");
		// The stall must come 6 to 12 seconds of game clock after sawing began.
		Assert.InRange(Clock - start, 6, 12);
		Assert.Contains("sound Chainsaw-Stall", Play.Screen);
		// The stall resets the heat to 0.
		Assert.Equal(0, StallHandler.normalisedHeat);
		Play.Run("wait 1");
		Play.Dismiss();
		// The heat bar at 20,360 is not shown while the saw is stalled.
		Assert.DoesNotContain("HeatFill SpriteRenderer @ 20,360", Play.Screen);
		string marker = Spot("AttackDingus");
		Play.Run("drag 200 500 900 500");
		// A drag while stalled leaves the saw marker where it was.
		Assert.Equal(marker, Spot("AttackDingus"));
		string starter = Spot("Stall-Minigame(Clone)/Starter");
		// A pull drags from the starter's own point sideways to x 500 along the same row, over 0.3
		// s.
		Play.Run("drag " + starter + " 500 " + starter.Split(' ')[1] + " 0.3");
		// One pull is not enough to restart the saw.
		Assert.DoesNotContain("Chainsaw-Start", Play.Screen);
		Play.Run("drag " + starter + " 500 " + starter.Split(' ')[1] + " 0.3");
		Assert.Contains("sound Chainsaw-Start", Play.Screen);
		Assert.True(Play.UntilDismissing(() => !Play.Screen.Contains("Stall-Minigame"), 3));
		Play.Run("drag 200 500 900 500", "wait 0.5");
		// Once restarted, strokes move the marker again, which rests at the drag end 900,500, and
		// the heat bar is back.
		Assert.Contains("AttackDingus SpriteRenderer @ 900,500", Play.Screen);
		Assert.Contains("HeatFill SpriteRenderer @ 20,360", Play.Screen);
	}

	[Fact]
	public void WithNailsATapOnAZombieShootsIt()
	{
		Play.Start();
		try
		{
			// When cheat mode is off, a menu tap at 80,110 is made first; the ammo checks below
			// rely on the mode it sets. The finally block turns cheat mode off again for later
			// tests.
			if (!CheatMode.on) Play.Run("tap 80 110");
			Play.Run("tap 640 300");
			Assert.True(Play.UntilDismissing(() => GameObject.Find("Zombie(Clone)") != null, 10));
			Assert.True(Play.UntilDismissing(() => Play.Screen.Contains("AmmoDisplay/AmmoText \"100\" @ 90,650"), 1));
			Play.Run("tap " + Spot("Zombie(Clone)/Model/Zombie-full"));
			Assert.Equal(99, AmmoTracker.AmmoCount);
			Assert.Equal(100, ScoreTracker.Score);
			Assert.Contains("sound nailgun-hit", Play.Screen);
			// A tap away from the zombie still fires a nail and costs one more.
			Play.Run("tap 100 600");
			Assert.Equal(98, AmmoTracker.AmmoCount);
			Assert.Contains("AmmoDisplay/AmmoText \"98\"", Play.Screen);
		}
		finally { CheatMode.on = false; }
	}

	[Fact]
	public void ASurvivorWaitsAtItsNodeAndDropsAPickupThatATapCollects()
	{
		// Clears TutorialPopup's private static popupTriggered field, so that the tutorial popups
		// this test waits for can appear even after earlier tests.
		typeof(TutorialPopup).GetField("popupTriggered", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		StartGame();
		// Play.Until is used here instead of UntilDismissing, so the tutorial popups stay up to be
		// checked and are dismissed by hand.
		Assert.True(Play.Until(() => Play.Screen.Contains("Tutorial-NPC-start/TextBox"), 6));
		Play.Dismiss();
		Assert.True(Play.Until(() => Play.Screen.Contains("Pickup(Clone)"), 6));
		// The drop is one of two pickup kinds, and the tutorial text checked next depends on
		// which.
		GameObject pickup = GameObject.Find("HealthPickup(Clone)") ?? GameObject.Find("NailGunPickup(Clone)");
		bool health = pickup.name.StartsWith("Health");
		Assert.Contains(health ? "Tutorial-pickup-health/TextBox" : "Tutorial-pickup-nails/TextBox", Play.Screen);
		Vector3 at = pickup.transform.position;
		// The pickup lands within 0.5 of x at plus or minus 0.5 and z 8; either side is accepted
		// because the survivor's path may be mirrored.
		Assert.True(Mathf.Abs(Mathf.Abs(at.x) - 0.5f) < 0.5f && Mathf.Abs(at.z - 8) < 0.5f, "dropped at " + at.x + ", " + at.z);
		Play.Dismiss();
		// Health is set to 2 so a health pickup has room to add one.
		HealthTracker.health = 2;
		int ammo = AmmoTracker.AmmoCount;
		Play.Run("tap " + Spot(pickup.name));
		Assert.True(pickup == null);
		// A health pickup adds 1 up to 3 and leaves ammo alone, while a nail pickup adds 10 nails
		// and leaves health alone.
		Assert.Equal(health ? 3 : 2, HealthTracker.health);
		Assert.Equal(health ? ammo : ammo + 10, AmmoTracker.AmmoCount);
		Assert.Contains("sound GUI-Pickup", Play.Screen);
	}

	[Fact]
	public void EveryFourQuickKillsRaiseTheMultiplierUpToFourAndASecondWithoutOneResetsIt()
	{
		Play.Start();
		// One kill waits for the pause, sends the score message with no payload, and returns the
		// points that message added.
		Func<string, int> kill = pause =>
		{
			int before = ScoreTracker.Score;
			Play.Run("wait " + pause);
			MessagePasser.send("score", null);
			return ScoreTracker.Score - before;
		};
		int[] gains = new int[17];
		for (int i = 0; i < 17; i++) gains[i] = kill("0.9");
		// Kills 0.9 s apart raise the gain by 100 after every fourth kill, reaching the cap of 400
		// from the 13th kill on; the 17th still gives 400.
		Assert.Equal(new[] { 100, 100, 100, 100, 200, 200, 200, 200, 300, 300, 300, 300, 400, 400, 400, 400, 400 }, gains);
		// A gap of 1.1 s, over one second, drops the gain back to 100.
		Assert.Equal(100, kill("1.1"));
	}

	[Fact]
	public void AMajorCutFollowsTheSawsLineEitherWayAndSkipsCutsExcludedForThePartHit()
	{
		Play.Start();
		DismemberData major = ActorManager.getActor("Zombie").GetComponent<ZombieDamage>().majorData;
		// A line mostly along -x picks Across and one mostly downward picks Down. Per the test's
		// name, the line's sign does not matter.
		Assert.Equal("Across", major.ClosestDismemberment(new Vector3(-1, 0.2f, 0), "Torso").name);
		Assert.Equal("Down", major.ClosestDismemberment(new Vector3(0.2f, -1, 0), "Torso").name);
		// For the head, a rightward line, which would otherwise pick Across, gives Down, so Across
		// is excluded for that part; the same holds for Down on Arm-L.
		Assert.Equal("Down", major.ClosestDismemberment(Vector3.right, "Head").name);
		Assert.Equal("Across", major.ClosestDismemberment(Vector3.up, "Arm-L").name);
	}

	[Fact]
	public void FlippedPathsMirrorEachPointAndAreKeptForReuse()
	{
		Play.Start();
		Guid cross = new Guid("6d1f8a52-3c4e-4b7a-9e21-0a5c7d3b1e07");
		List<Vector3> flipped = PathManager.getPath(cross, true);
		// The flipped path starts at (-7, 0, 12), the mirror of the unflipped (7, 0, 12) checked
		// below.
		Assert.True(Near(flipped[0], new Vector3(-7, 0, 12)) && Near(flipped[1], new Vector3(-0.5f, 0, 8)) && Near(flipped[2], new Vector3(6, 0, 26)));
		// A second request returns the same list instance, so flipped paths are kept and reused.
		Assert.Same(flipped, PathManager.getPath(cross, true));
		Assert.True(Near(PathManager.getPath(cross, false)[0], new Vector3(7, 0, 12)));
		// Beyond pointB a point reflects across the plane through pointA and pointB; nearer it mirrors in x about pointB.
		GameObject go = new GameObject("Slanted");
		// pointA is set while the object is inactive, so the mirror is configured before it
		// activates. The test then relies on this PathMirror being the one the static MirrorPoint
		// uses.
		go.SetActive(false);
		PathMirror mirror = go.AddComponent<PathMirror>();
		mirror.pointA = new Vector3(4, 0, 4);
		go.SetActive(true);
		// The expected values put pointB at the origin, where the plane through it and (4, 0, 4)
		// is x = z, so (3, 0, 1) reflects to (1, 0, 3). The point (3, 0, -1) only has its x
		// negated.
		Assert.True(Near(PathMirror.MirrorPoint(new Vector3(3, 0, 1)), new Vector3(1, 0, 3)));
		Assert.True(Near(PathMirror.MirrorPoint(new Vector3(3, 0, -1)), new Vector3(-3, 0, -1)));
	}

	[Fact]
	public void PickupsAreRefusedWhenFullAndThenStay()
	{
		Play.Start();
		// At full health the pickup is refused.
		Assert.False(HealthTracker.AddHealth(1));
		HealthTracker.health = 2;
		// Accepted but capped: 2 + 5 stops at 3.
		Assert.True(HealthTracker.AddHealth(5));
		Assert.Equal(3, HealthTracker.health);
		AmmoTracker.AmmoCount = 95;
		Assert.True(AmmoTracker.AddAmmo(10));
		// Ammo is capped the same way: 95 + 10 stops at 100.
		Assert.Equal(100, AmmoTracker.AmmoCount);
		PickupSpawner.Spawn("NailGunPickup", new Vector3(0, 0, 3));
		Pickup nails = GameObject.Find("NailGunPickup(Clone)").GetComponent<Pickup>();
		// At full ammo, OnCollected refuses and the pickup is still there a moment later.
		Assert.False(nails.OnCollected());
		Play.Run("wait 0.1");
		Assert.True(nails != null);
		Assert.Equal(100, AmmoTracker.AmmoCount);
		AmmoTracker.AmmoCount = 0;
		// With ammo emptied, collection succeeds, gives 10 nails and destroys the pickup.
		Assert.True(nails.OnCollected());
		Play.Run("wait 0.1");
		Assert.True(nails == null);
		Assert.Equal(10, AmmoTracker.AmmoCount);
	}
}
