/*
 * Plays seeded games and hand-built scenes to check zombie, tank, rat and leaper attacks and the
 * attack-slot queue. It does this through Play's scripted taps, drags and waits, the text listing
 * in Play.Screen and the game's static trackers. Full-game tests begin with StartGame, while the
 * unit-style tests call Play.Start alone and Spawn or build their actors. Play.UntilDismissing
 * runs the game until its condition holds or the given limit passes. Its result is asserted, so a
 * timeout fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AttackTests
{
	/// <summary>
	/// Cheat mode is static, so it is cleared before seeding to keep a value left by another test
	/// from changing the run. The tap at 640,300 then starts a round from the menu.
	/// </summary>
	static void StartGame(int seed) { CheatMode.on = false; Play.Start(seed); Play.Run("tap 640 300"); }

	/// <summary>A saw stroke 300 pixels wide through where the camera shows that point.</summary>
	static void SawAcross(Vector3 world)
	{
		// The stroke is clamped to 0..1280. For example, a point shown at x 100 gives a drag from
		// 0 to 250 along its row over 0.2 s.
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Play.Run(string.Format("drag {0} {1} {2} {1} 0.2", Math.Max(0, (int)p.x - 150), (int)p.y, Mathf.Min(1280, (int)p.x + 150)));
	}

	/// <summary>
	/// The path must be followed directly by " @ x,y" and the line end, so a listing is named in
	/// full, component included. A text line, whose quoted text comes before the @, would not match
	/// by its path alone.
	/// </summary>
	static bool OnScreen(string path) { return Regex.IsMatch(Play.Screen, Regex.Escape(path) + @" @ \d+,\d+\r?\n"); }

	static GameObject Spawn(string actor, Vector3 at) { return (GameObject)UnityEngine.Object.Instantiate(ActorManager.getActor(actor), at, Quaternion.identity); }

	[Fact]
	public void ZombiesKillTheSurvivorThenStrikeThePlayerFromTheirSlotUntilTheGameIsOver()
	{
		// Seed 8 lets the survivor die first. The zombie then strikes the player from its slot and
		// keeps hitting until health reaches 0 and the game-over menu is up.
		StartGame(8);
		GameObject npc = null;
		Assert.True(Play.UntilDismissing(() => (npc = GameObject.Find("NPC(Clone)")) != null && npc.GetComponent<ZombieAnimation>().dead, 16));
		Assert.Contains("sound npc-death", Play.Screen);
		Assert.True(Play.UntilDismissing(() => HealthTracker.health < 3, 16));
		Vector3 zombie = GameObject.Find("Zombie(Clone)").transform.position;
		// Compared exactly, so the zombie must stand at precisely this attack position beside the
		// player.
		Assert.Equal(new Vector3(-0.6f, 0, 2), zombie);
		Assert.True(OnScreen("HitIndicator-ZombieAttack SpriteRenderer"));
		Assert.Contains("sound player-hit-", Play.Screen);
		// The short wait lets the hit move the camera before it is compared with (0, 1.7, -1).
		Play.Run("wait 0.1");
		Assert.NotEqual(new Vector3(0, 1.7f, -1), Camera.main.transform.position);
		Assert.True(Play.UntilDismissing(() => Play.Screen.Contains("Menu-Game-Over/ContinueButton SpriteRenderer @ 640,150"), 10));
		Assert.Equal(0, HealthTracker.health);
		Assert.Contains("BloodBackground/Blood SpriteRenderer @ 640,288", Play.Screen);
	}

	[Fact]
	public void TheTankHurtsWhenUnblockedStaggersAfterTwoBlocksAndDiesToTheSawOnItsWeakSpot()
	{
		StartGame(9);
		GameObject zombie = null, tank = null;
		Assert.True(Play.UntilDismissing(() => (zombie = GameObject.Find("Zombie(Clone)")) != null && zombie.transform.position.z < 3, 25));
		// A drag from x 40 to 1240 crosses nearly the whole screen, so it cuts the nearby zombie
		// wherever it stands; that kill gives the 100 points.
		Play.Run("drag 40 300 1240 300 0.6");
		Assert.Equal(100, ScoreTracker.Score);
		Assert.True(Play.UntilDismissing(() => (tank = GameObject.Find("Tank(Clone)")) != null && !tank.GetComponent<Collider>().enabled, 10));
		TankAttackProxy[] arms = tank.GetComponentsInChildren<TankAttackProxy>();
		Collider weak = tank.GetComponentInChildren<TankDamage>().GetComponent<Collider>();
		Assert.True(Play.UntilDismissing(() => arms[0].GetComponent<Collider>().enabled, 3));
		// Euler x 350 is a pitch of -10 degrees in Unity's 0..360 range. Precision 0 rounds both
		// values to whole degrees before comparing.
		Assert.Equal(350, Camera.main.transform.rotation.eulerAngles.x, 0);
		Assert.True(Play.UntilDismissing(() => HealthTracker.health < 3, 3));
		Assert.True(OnScreen("HitIndicator-TankAttack SpriteRenderer"));
		// Two blocks. Before each, the weak spot must still be closed, and each block is a saw
		// stroke across the second arm while its collider is up.
		for (int i = 0; i < 2; i++)
		{
			Assert.False(weak.enabled);
			Assert.True(Play.UntilDismissing(() => arms[1].GetComponent<Collider>().enabled, 4));
			SawAcross(arms[1].transform.position);
			Assert.Contains("sound chainsaw-hit", Play.Screen);
		}
		// After the second block the weak spot opens. A time scale of 1 means any slowdown has
		// ended before the final cut.
		Assert.True(Play.UntilDismissing(() => weak.enabled && Time.timeScale == 1, 1));
		// Health of 2 shows the blocked strikes cost nothing; only the earlier unblocked hit
		// counted.
		Assert.Equal(2, HealthTracker.health);
		SawAcross(weak.transform.position);
		Play.Run("wait 0.6");
		// Compared with == rather than Assert.Null, because a destroyed Unity object equals null
		// only through that operator.
		Assert.True(tank == null);
		Assert.Equal(200, ScoreTracker.Score);
		Assert.True(OnScreen("Tank-Wreck(Clone)/Tank-Wreck-Body MeshRenderer"));
		Assert.Equal(0, Camera.main.transform.rotation.eulerAngles.x, 0);
	}

	[Fact]
	public void EachSawHitOnTheRatsTakesTwoAndTheLastKillsTheSwarmForScore()
	{
		StartGame(10);
		GameObject rats = null;
		Assert.True(Play.UntilDismissing(() => (rats = GameObject.Find("Rats(Clone)")) != null && rats.transform.position.z < 3.9f, 25));
		List<int> left = new List<int>();
		for (int i = 0; i < 8 && rats != null; i++)
		{
			int x = (int)Camera.main.WorldToScreenPoint(rats.transform.position).x;
			// Strokes along pixel row 15, 500 pixels wide, centred on the swarm's screen x and
			// clamped to the screen.
			Play.Run(string.Format("drag {0} 15 {1} 15 0.1", Math.Max(0, x - 250), Mathf.Min(1280, x + 250)));
			// A destroyed swarm records 0, and strokes that missed record the untouched count,
			// which the filter below drops.
			left.Add(rats == null ? 0 : rats.transform.childCount);
		}
		// The distinct counts under 6 must be exactly 4, 2, 0 in that order. So each landed hit
		// takes two rats, no step is skipped, and the last hit removes the swarm.
		Assert.Equal(new[] { 4, 2, 0 }, left.Where(n => n < 6).Distinct());
		// Six dead-rat bodies are listed, two for each of the three hits.
		Assert.Equal(6, Regex.Matches(Play.Screen, "Rat-Dead\\(Clone\\)/Rat-Body").Count);
		// This is only a lower bound: the swarm's kill must add at least 100, and other scoring in
		// the run is not pinned.
		Assert.True(ScoreTracker.Score >= 100);
	}

	[Fact]
	public void ALeaperLandsInSightShortOfALaunchTargetAndAZombieInTheRunZoneRuns()
	{
		StartGame(11);
		// Health far above the cap of 3 keeps the player alive through the long waits.
		HealthTracker.health = 99;
		GameObject dust = null;
		Assert.True(Play.UntilDismissing(() => (dust = GameObject.Find("Launch-Dust(Clone)")) != null, 25));
		Play.Run("wait 0.1");
		Assert.True(OnScreen("Launch-Dust(Clone) particles"));
		// Mask 1 << 9 selects only layer 9, the layer the attacker test below also gives its
		// actors. The first collider within 0.5 of the dust is taken as the leaper.
		ZombieMovement leaper = Physics.OverlapSphere(dust.transform.position, 0.5f, 1 << 9)[0].GetComponent<ZombieMovement>();
		Vector3[] targets = { GameObject.Find("LaunchTarget-L").transform.position, GameObject.Find("LaunchTarget-R").transform.position };
		Assert.Contains(leaper.target.Value, targets);
		// The distance is checked to one decimal place: the leaper landed 10 units short of its
		// launch target.
		Assert.Equal(10, (dust.transform.position - leaper.target.Value).magnitude, 1);
		Assert.False(leaper.GetComponent<ZombieAnimation>().run);
		ZombieMovement runner = null;
		// Searches within 3 units of (5, 0, 22), near where the run-zone test spawns its zombies,
		// for a zombie whose run flag is set.
		Assert.True(Play.UntilDismissing(() => (runner = Physics.OverlapSphere(new Vector3(5, 0, 22), 3, 1 << 9).Select(c => c.GetComponent<ZombieMovement>())
			.FirstOrDefault(m => m != null && m.GetComponent<ZombieAnimation>().run)) != null, 8));
		Assert.InRange(runner.moveSpeed, 2.7f, 3.6f);
	}

	/// <summary>
	/// Test double that records the point it was sent to attack and how many times a target death
	/// released it.
	/// </summary>
	class Attacker : ActorAttack
	{
		public Vector3? at;
		public int released;
		public override void OnAttack(Vector3 location, ActorAttackTarget target, AttackTrigger trigger) { at = location; }
		public override void _onTargetDeath() { released++; }
	}

	[Fact]
	public void AttackersBeyondTheSlotsQueueTakeFreedSlotsInOrderAndAreAllReleasedAtOnce()
	{
		Play.Start();
		GameObject player = new GameObject("Target");
		// Kept inactive while the trigger is configured, so the slot count and spread are already
		// set when its components first run.
		player.SetActive(false);
		player.AddComponent<PlayerAttackTarget>();
		AttackTrigger trigger = player.AddComponent<AttackTrigger>();
		trigger.isPlayer = true;
		trigger.simultaneousAttackers = 3;
		trigger.attackerSpread = 2;
		player.transform.position = new Vector3(0, 0, 50);
		player.SetActive(true);
		Attacker[] a = new Attacker[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject go = new GameObject("Attacker" + i, typeof(SphereCollider), typeof(Attacker));
			go.layer = 9;
			go.transform.position = new Vector3(i * 0.1f, 0, 51);
			a[i] = go.GetComponent<Attacker>();
		}
		Play.Run("wait 0.02");
		Assert.All(a, x => Assert.True(x._attackStarted));
		Assert.Equal(new int[] { 0, 1, 2, -1 }, a.Select(x => x._triggerIndex));
		// Three slots spread over width 2 around x 0 sit at -1, 0 and 1. The fourth attacker has
		// started but holds no slot (-1) and no attack point yet.
		Assert.Equal(new float[] { -1, 0, 1 }, a.Take(3).Select(x => x.at.Value.x));
		Assert.Null(a[3].at);

		// Releasing the attacker in slot 1 frees that slot, and the queued fourth attacker takes
		// it on a later update.
		trigger.AttackRelease(a[1]);
		Play.Run("wait 0.02");
		Assert.Equal(1, a[3]._triggerIndex);
		// Slot 1 has offset 0, so its attack point is the target's own position (0, 0, 50).
		Assert.Equal(new Vector3(0, 0, 50), a[3].at.Value);

		trigger.ReleaseAll();
		// a[1] left through AttackRelease, which did not call its death hook, and was no longer
		// held, so it alone stays at 0.
		Assert.Equal(new[] { 1, 0, 1, 1 }, a.Select(x => x.released));
		// a[1] is left out because it was released earlier.
		Assert.All(a.Where(x => x != a[1]), x => Assert.False(x._attackStarted));
	}

	[Fact]
	public void TheTankStaggersOnlyAtItsRequiredBlockCountWhichStartsOverAfterwards()
	{
		Play.Start();
		GameObject player = new GameObject("Target", typeof(PlayerAttackTarget), typeof(AttackTrigger));
		player.transform.position = new Vector3(50, 0, 0);
		TankAttack tank = Spawn("Tank", new Vector3(50, 0, 2.5f)).GetComponent<TankAttack>();
		tank.requiredBlocks = 3;
		TankAttackProxy[] arms = tank.GetComponentsInChildren<TankAttackProxy>();
		Collider weak = tank.GetComponentInChildren<TankDamage>().GetComponent<Collider>();
		// One block waits up to 5 for an arm to raise its collider, then hits the first raised arm
		// through processHit. It is true only if both the wait and the hit succeed.
		Func<bool> block = () => Play.UntilDismissing(() => arms.Any(x => x.GetComponent<Collider>().enabled), 5)
			&& arms.First(x => x.GetComponent<Collider>().enabled).processHit(new Ray(), 5, Vector3.zero);
		for (int i = 0; i < 3; i++)
		{
			Assert.False(weak.enabled);
			Assert.True(block());
		}
		// The third block, and no earlier one, opens the weak spot.
		Assert.True(weak.enabled);
		Assert.True(Play.UntilDismissing(() => !weak.enabled, 4));
		Assert.False(tank.GetComponent<Animator>().GetBool("vulnerable"));
		// Two more blocks, one short of three, must not reopen it, so the count starts over after
		// a stagger instead of carrying on from 3.
		Assert.True(block());
		Assert.True(block());
		Assert.False(weak.enabled);
	}

	[Fact]
	public void EachHitOnASwarmRemovesRatsPerHitAndOnlyTheLastScores()
	{
		Play.Start();
		GameObject rats = Spawn("Rats", new Vector3(50, 0, 0));
		rats.GetComponent<RatSwarm>().ratsPerHit = 4;
		RatDamage damage = rats.GetComponent<RatDamage>();
		int score = ScoreTracker.Score;
		Assert.True(damage.processHit(new Ray(), 5, Vector3.zero));
		Play.Run("wait 0.02");
		// Two rats remain after a hit that takes four, and nothing is scored while any remain.
		Assert.Equal(2, rats.transform.childCount);
		Assert.Equal(score, ScoreTracker.Score);
		Assert.True(damage.processHit(new Ray(), 5, Vector3.zero));
		Play.Run("wait 0.02");
		// The second hit takes the last two even though fewer than four are left, and only this
		// kill scores 100.
		Assert.True(rats == null);
		Assert.Equal(score + 100, ScoreTracker.Score);
		// Hitting again after the swarm is gone returns false.
		Assert.False(damage.processHit(new Ray(), 5, Vector3.zero));
	}

	[Fact]
	public void TheRunZoneMakesOnlyEnemyTaggedZombiesRun()
	{
		Play.Start();
		GameObject enemy = Spawn("Zombie", new Vector3(5, 0, 23)), other = Spawn("Zombie", new Vector3(5.5f, 0, 23));
		// Clearing the tag is the only difference between the two zombies, so which one runs shows
		// the zone's choice rests on the tag.
		other.tag = "Untagged";
		Play.Run("wait 0.1");
		Assert.True(enemy.GetComponent<ZombieAnimation>().run);
		// Running raises speed to between 2.7 and 3.3, while the untagged zombie keeps a walking
		// speed between 1.2 and 1.6.
		Assert.InRange(enemy.GetComponent<ZombieMovement>().moveSpeed, 2.7f, 3.3f);
		Assert.False(other.GetComponent<ZombieAnimation>().run);
		Assert.InRange(other.GetComponent<ZombieMovement>().moveSpeed, 1.2f, 1.6f);
	}
}
