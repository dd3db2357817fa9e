/*
 * Checks music crossfades between menu and game tracks, a sawn zombie's ragdoll and blood effects
 * and how they clear up, and that path and encounter files write back unchanged. It also covers
 * ambient sound channels, atlas sprite animation with a billboard, and material lookups by name.
 * Sounds are read from the Play.Screen listing, where each sound line gives the clip, its source
 * in parentheses and a volume with two decimals. Track and Volume pick those values out with
 * regular expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	static string Track(float volume)
	{
		// Finds a game music clip, Music-Game- plus one digit, playing at exactly that volume to
		// two decimals; for example, 0.8 matches "volume 0.80". On failure the whole screen
		// listing is the message.
		Match m = Regex.Match(Play.Screen, @"sound (Music-Game-\d) \(MusicPlayer\) volume " + volume.ToString("0.00", CultureInfo.InvariantCulture));
		Assert.True(m.Success, Play.Screen);
		return m.Groups[1].Value;
	}
	/// <summary>
	/// Parses the volume printed for that clip with the invariant culture, so "0.45" reads the same
	/// in every locale.
	/// </summary>
	static float Volume(string clip) { return float.Parse(Regex.Match(Play.Screen, "sound " + clip + @" \(MusicPlayer\) volume ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture); }

	[Fact]
	public void MusicCrossfadesBetweenMenuAndGameAndMovesToTheNextTrack()
	{
		Play.Start();
		Assert.Contains("sound Music-Menu (MusicPlayer) volume 1.00", Play.Screen);
		// At the menu, the next game track already waits at volume 0.
		string first = Track(0);
		// After 91 s the silent game track has moved on to a different one.
		Play.Run("wait 91");
		string second = Track(0);
		Assert.NotEqual(first, second);

		Play.Run("tap 640 300");
		Assert.Contains("sound GUI-Accept (GUIAudio)", Play.Screen);
		Assert.DoesNotContain("Music-Menu", Play.Screen);
		// Starting a game removes the menu music, and the game track now playing at 0.8 is not the
		// one that was waiting.
		Assert.NotEqual(second, Track(0.8f));

		GameObject pickup = null;
		// Waits for a pickup that will be accepted: a nail pickup, or a health pickup only while
		// health is below the maximum.
		Assert.True(Play.UntilDismissing(() => (pickup = GameObject.Find("NailGunPickup(Clone)") ?? GameObject.Find("HealthPickup(Clone)")) != null
			&& (pickup.name[0] == 'N' || HealthTracker.health < HealthTracker.healthMax), 40));
		Vector3 p = Camera.main.WorldToScreenPoint(pickup.transform.position);
		Play.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
		Assert.Contains("sound GUI-Pickup (GUIAudio)", Play.Screen);

		int frame = 0;
		// Only every 25th evaluation reads the screen listing; the others return false at once.
		Assert.True(Play.UntilDismissing(() => ++frame % 25 == 0 && Play.Screen.Contains("Menu-Game-Over/ContinueButton SpriteRenderer @ 640,150"), 40));
		// At game over the menu music is back at full volume and a game track waits at 0 again.
		Assert.Contains("sound Music-Menu (MusicPlayer) volume 1.00", Play.Screen);
		Track(0);

		Play.Run("tap 640 150");
		// The condition never holds, so this only lets a second pass while popups are dismissed.
		Play.UntilDismissing(() => false, 1);
		Play.Run("tap 640 666", "wait 1", "tap 640 280", "wait 0.2");
		Assert.Contains("sound GUI-Cancel (GUIAudio)", Play.Screen);
		// Part-way through the fade after the cancel, the menu music lies between 0.2 and 0.8.
		Assert.InRange(Volume("Music-Menu"), 0.2f, 0.8f);
		// Three seconds later it is back at full volume.
		Play.Run("wait 3");
		Assert.Contains("sound Music-Menu (MusicPlayer) volume 1.00", Play.Screen);
		Track(0);
	}

	[Fact]
	public void SawnZombieRagdollsSplattersAndItsEffectsClearUp()
	{
		Play.Start();
		Play.Run("tap 640 300");
		GameObject zombie = null;
		Assert.True(Play.UntilDismissing(() => (zombie = GameObject.Find("Zombie(Clone)")) != null && zombie.transform.position.z < 3.5f, 30));
		// locations[0] is taken as the head, and the stroke runs 500 pixels wide, 0.07 units above
		// its bone.
		Transform head = zombie.GetComponent<DismembermentLocations>().locations[0].bone;
		Vector3 p = Camera.main.WorldToScreenPoint(head.position + Vector3.up * 0.07f);
		Play.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {1} 0.3", p.x - 250, p.y, p.x + 250));

		Assert.Contains("sound chainsaw-hit", Play.Screen);
		Assert.Contains("Zombie(Clone)/Model/Zombie-headless SkinnedMeshRenderer", Play.Screen);
		// The head bone's joint connects to its parent's rigidbody, so the ragdoll stays jointed
		// at the neck.
		Assert.Same(head.parent.GetComponent<Rigidbody>(), head.GetComponent<CharacterJoint>().connectedBody);
		GameObject burst = GameObject.Find("Dismember-Burst(Clone)"), piece = GameObject.Find("Head-Piece(Clone)");
		// Records the cut time, the burst's starting yaw and the head piece's height for the rate
		// and sink checks below.
		float cut = Time.time, turned = burst.transform.rotation.eulerAngles.y, top = piece.transform.position.y, sankAt = 0;

		Assert.True(Play.UntilDismissing(() => Regex.Matches(Play.Screen, @"Blood-Splat\(Clone\) particles").Count == 3, 1.5f));
		Assert.InRange(GameObject.Find("Blood-Splat(Clone)").transform.position.y, -0.2f, 0.1f);
		// The burst turns about y at 35 to 45 degrees per second of game time since the cut.
		Assert.InRange((burst.transform.rotation.eulerAngles.y - turned) / (Time.time - cut), 35, 45);
		// Notes the first moment the head piece is 0.01 below its start, then waits for the piece
		// to be removed.
		Assert.True(Play.UntilDismissing(() => { if (sankAt == 0 && piece != null && piece.transform.position.y < top - 0.01f) sankAt = Time.time; return piece == null; }, 3));
		// The piece starts sinking 1.1 to 1.8 s after the cut.
		Assert.InRange(sankAt - cut, 1.1f, 1.8f);

		GameObject pool = null;
		Assert.True(Play.UntilDismissing(() => (pool = GameObject.Find("Blood-Pool(Clone)")) != null, 3));
		// The pool sits on the ground at y 0, directly under the zombie.
		Assert.Equal(new Vector3(zombie.transform.position.x, 0, zombie.transform.position.z), pool.transform.position);
		// Emission starts off and is on 0.1 s later.
		Assert.False(pool.GetComponent<ParticleSystem>().enableEmission);
		Play.Run("wait 0.1");
		Assert.True(pool.GetComponent<ParticleSystem>().enableEmission);
		Assert.True(Play.UntilDismissing(() => zombie == null, 1.5f));

		// On cleanup the pool is only deactivated, while the burst, splats and splatter are
		// destroyed; their == null checks rely on Unity's destroyed-object equality.
		Assert.True(Play.UntilDismissing(() => !pool.activeSelf, 3));
		Assert.True(pool != null && burst == null && GameObject.Find("Blood-Splat(Clone)") == null && GameObject.Find("Splatter(Clone)") == null);
	}

	[Fact]
	public void PathAndEncounterFilesWriteBackAsRead()
	{
		Play.Start();
		UnityEngine.Object[] paths = Resources.LoadAll(EnemyPath.PathResourcePath), encounters = Resources.LoadAll(Encounter.EncounterResourcePath);
		Assert.NotEmpty(paths);
		Assert.NotEmpty(encounters);
		foreach (TextAsset t in paths)
		{
			// Each file must serialize to the same JSON as it was read from. Comparing through
			// System.Text.Json makes key order and values count.
			IDictionary json = (IDictionary)Json.Deserialize(t.text);
			EnemyPath path = new EnemyPath(json);
			// The cast to object makes the serializer write ToJSON's runtime type rather than its
			// declared type.
			Assert.Equal(JsonSerializer.Serialize(json), JsonSerializer.Serialize((object)path.ToJSON()));
			// PathManager holds the same points, unflipped, under the path's ID.
			Assert.Equal(path.points, PathManager.getPath(path.ID, false));
		}
		foreach (TextAsset t in encounters)
		{
			IDictionary json = (IDictionary)Json.Deserialize(t.text);
			Assert.Equal(JsonSerializer.Serialize(json), JsonSerializer.Serialize((object)new Encounter(json).ToJSON()));
		}
	}

	[Fact]
	public void AmbientPlayerPlaysEveryEighthTriggerOnTheNextChannel()
	{
		Play.Start();
		for (int n = 1; n <= 32; n++)
		{
			AmbientPlayer.Trigger("zombie-groan", new Vector3(n, 0, 10));
			// After n triggers, min(n / 8, 3) groans are listed. One plays on every 8th trigger,
			// and with three channels the count stops at 3.
			Assert.Equal(Math.Min(n / 8, 3), Regex.Matches(Play.Screen, @"sound Groan-\d \(AmbientSource zombie-groan\d\)").Count);
			// The 8th trigger plays on channel 0, the 16th on 1, the 24th on 2 and the 32nd on 0
			// again. That channel is moved to the trigger's x.
			if (n % 8 == 0) Assert.Equal(n, GameObject.Find("AmbientSource zombie-groan" + (n / 8 - 1) % 3).transform.position.x);
		}
	}

	[Fact]
	public void AnimatedSpriteLoopsAtlasFramesAndBillboardFacesTheCamera()
	{
		Play.Start();
		GameObject go = new GameObject("Sprite");
		// Built inactive so every component is configured before any of them starts.
		go.SetActive(false);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		go.AddComponent<TexturePackerSprite>().atlasData = Resources.Load<TextAsset>("rat-atlas");
		go.AddComponent<Billboard>();
		AnimatedSprite sprite = go.AddComponent<AnimatedSprite>();
		sprite.frames = new[] { "rat-0", "rat-1", "rat-2", "rat-3" };
		sprite.frameTime = 0.1f;
		go.SetActive(true);
		// Turns the camera so the billboard has a non-trivial direction to match.
		Camera.main.transform.rotation = Quaternion.Euler(10, 30, 0);
		Play.Run("wait 0.06");
		// Checked at 0.16, 0.26 and so on up to 0.56 s, these are frames rat-1, rat-2, rat-3,
		// rat-0 and rat-1 at 0.1 s each, looping over four. For example, rat-1's 64 by 32 frame at
		// (64, 32) gives offset (0.5, 0.5) and scale (0.5, 0.5) in a 128 by 64 atlas.
		foreach (Vector2 offset in new[] { new Vector2(0.5f, 0.5f), new Vector2(0, 0), new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f) })
		{
			Assert.Equal(new Vector2(0.5f, 0.5f), go.GetComponent<Renderer>().material.mainTextureScale);
			Play.Run("wait 0.1");
			Assert.Equal(offset, go.GetComponent<Renderer>().material.mainTextureOffset);
		}
		// Billboard leaves the sprite facing the same way as the camera.
		Assert.True((Camera.main.transform.forward - go.transform.forward).magnitude < 0.001f);
	}

	[Fact]
	public void AtlasFramesReadFromEitherExportCountFromTheBottomOfTheTexture()
	{
		Dictionary<string, object> hash = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("rat-atlas").text);
		// Builds the second export layout from the first: frames become a list, with each frame's
		// name under "filename" instead of as its key.
		Dictionary<string, object> array = new Dictionary<string, object>(hash);
		array["frames"] = ((Dictionary<string, object>)hash["frames"])
			.Select(e => (object)new Dictionary<string, object>((Dictionary<string, object>)e.Value) { ["filename"] = e.Key }).ToList();
		foreach (IDictionary json in new[] { hash, array })
		{
			TexturePackerAtlas atlas = new TexturePackerAtlas(json);
			Assert.Equal(new[] { "rat-0", "rat-1", "rat-2", "rat-3" }, atlas.SpriteNames);
			// uvFrame y counts up from the bottom: rat-1 sits at (64, 32) and rat-2 at the origin.
			Assert.Equal(new Rect(64, 32, 64, 32), atlas.GetSprite("rat-1").uvFrame);
			Assert.Equal(new Rect(0, 0, 64, 32), atlas.GetSprite("rat-2").uvFrame);
		}
	}

	[Fact]
	public void MaterialVariationsAndDismemberMaterialsAreFoundByName()
	{
		Play.Start();
		HashSet<string> seen = new HashSet<string>();
		// Sixty random draws are used to reach the master material and both texture variants.
		for (int i = 0; i < 60; i++)
		{
			Material m = TextureManager.GetMaterialVariation("Zombie");
			seen.Add(m.name + ":" + (m.mainTexture == null ? "master" : m.mainTexture.name));
		}
		// Every variation keeps the Zombie material name and differs only in its texture; the
		// master has none.
		Assert.Equal(new[] { "Zombie:master", "Zombie:Zombie1", "Zombie:Zombie2" }, seen.OrderBy(s => s));
		// An actor without variations gives null.
		Assert.Null(TextureManager.GetMaterialVariation("Tank"));

		Material arm = DismemberMaterials.get("Arm-L");
		Assert.Equal("Dismember", arm.name);
		// Each part gets its own material instance.
		Assert.NotSame(arm, DismemberMaterials.get("Arm-R"));
		// A part without a dismember material gives null.
		Assert.Null(DismemberMaterials.get("Leg-L"));
	}
}
