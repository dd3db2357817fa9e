/*
 * Checks rules beneath the screens: which handler a tap reaches, how messages are delivered and
 * survive a level load, and how owning unlimited mode removes the time limit. Some steps call game
 * statics such as the tap detector, pickup spawner, message passer and store inventory directly
 * instead of tapping.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void TapsGoToPauseThenPickupsThenTheNailGun()
	{
		Play.Start();
		Play.Run("tap 640 300", "wait 1");
		AmmoTracker.AmmoCount = 5;
		// A tap on the pause button pauses and is not spent as a shot, so ammo stays at 5.
		Play.Run("tap 640 666");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(5, AmmoTracker.AmmoCount);

		Play.Run("wait 1", "tap 640 520", "wait 1");
		// The pickup is placed in world space; its screen position is read back from the dump
		// before tapping it.
		PickupSpawner.Spawn("NailGunPickup", new Vector3(1, 0, 4));
		Play.Run("wait 0.1");
		// If a tutorial popup holds the game here, it is dismissed so the next tap reaches the
		// pickup.
		Play.UntilDismissing(() => Time.timeScale == 1, 1);
		Match at = Regex.Match(Play.Screen, "NailGunPickup\\(Clone\\) MeshRenderer @ (\\d+),(\\d+)");
		Play.Run("tap " + at.Groups[1] + " " + at.Groups[2]);
		// The pickup adds 10 nails, taking 5 to 15.
		Assert.Equal(15, AmmoTracker.AmmoCount);
		Assert.DoesNotContain("NailGunPickup", Play.Screen);

		// A tap on empty ground fires and costs one nail.
		Play.Run("tap 200 500");
		Assert.Equal(14, AmmoTracker.AmmoCount);
	}

	[Fact]
	public void ATakenTapGoesNoFurther()
	{
		Play.Start();
		List<string> asked = new List<string>();
		Vector2 point = new Vector2();
		// Handlers are asked from highest priority down: high returns false and passes the tap on,
		// middle returns true and takes it, so low is never asked.
		TapDetector.Subscribe(p => { asked.Add("low"); return true; }, 150);
		TapDetector.Subscribe(p => { asked.Add("high"); point = p; return false; }, 300);
		TapDetector.Subscribe(p => { asked.Add("middle"); return true; }, 200);
		Host.Press(new Vector2(640, 300));
		Host.Frame();
		Host.Frame();
		Host.Release();
		Host.Frame();
		Assert.Equal(new[] { "high", "middle" }, asked);
		// The handler receives the point divided by 720, here 640/720 and 300/720.
		Assert.Equal(640f / 720, point.x, 3);
		Assert.Equal(300f / 720, point.y, 3);
		// The start label lies under the tap yet the menu stays, since a handler took the tap
		// first.
		Assert.Contains("StartMenu/Label \"TAP TO START\" @ 640,300", Play.Screen);
	}

	[Fact]
	public void MessagesReachTheSceneAtOnceAndStaticSubscribersOutliveIt()
	{
		Play.Start();
		List<object> targets = new List<object>();
		MessagePasser.subscribe("launch-target-available", (m, a) => targets.Add(a["target"]));
		Hashtable args = new Hashtable();
		args["origin"] = new Vector3(0, 0, 100);
		MessagePasser.send("launch-triggered", args);
		// Checked with no frame run, so the targets answer during the send itself.
		Assert.NotEmpty(targets);
		Assert.All(targets, t => Assert.IsType<ZombieLaunchTarget>(t));

		int plain = 0, kept = 0;
		MessagePasser.subscribe("probe", (m, a) => plain++);
		MessagePasser.subscribeStatic("probe", (m, a) => kept++);
		// Loading the level drops plain subscribers but keeps static ones.
		Application.LoadLevel("game");
		Host.Frame();
		MessagePasser.send("probe", null);
		Assert.Equal(0, plain);
		Assert.Equal(1, kept);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void OwnedUnlimitedModeLiftsTheTimeLimit(bool ownedBeforeStart)
	{
		Play.Start();
		if (ownedBeforeStart) Soomla.Store.StoreInventory.GiveItem(StoreAssets.UNLIMITED_MODE_PRODUCT_ID, 1);
		Play.Run("tap 640 300", "wait 1");
		// Owned before the start, no clock shows; bought mid-game, the clock shows at first, yet
		// 32 seconds pass without a time-up.
		Assert.Equal(ownedBeforeStart, FlowTests.Clock < 0);
		HealthTracker.health = 99;
		if (!ownedBeforeStart) Soomla.Store.StoreInventory.GiveItem(StoreAssets.UNLIMITED_MODE_PRODUCT_ID, 1);
		float end = Time.time + 32;
		Assert.True(Play.UntilDismissing(() => Time.time > end, 50));
		Assert.DoesNotContain("TimeUpSign", Play.Screen);
		Assert.Contains("PauseUI/PauseButton SpriteRenderer @ 640,666", Play.Screen);
	}
}
