// Builds what the editor held: the layers, the prefabs (registered as resources) and the scene "game", with blank art and sound.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a fixed description of the game into live objects in two phases. Register names the layers
/// and creates the shared materials, animator controllers and data assets. It then hands one
/// builder lambda per prefab to Host.Prefab, and each lambda uses the values returned for earlier
/// ones. Four actors and two pickups are registered as resources. The scene "game" is registered
/// with a lambda that calls Build, which receives the minigame and arrow prefabs and the two
/// materials TextureManager needs. The helpers at the end share one construction pattern: component
/// types, optional parent, local position and layer, with Make copying a parent's layer onto each
/// child.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Layer indices used by Register, Build and the helpers; layer 12 is only named inline.
	/// Cameras select layers by bit, so UI and Effects become masks 1 &lt;&lt; 5 and 1 &lt;&lt; 8,
	/// and Splatter is the layer that Register cuts off from physics.
	/// </summary>
	const int UI = 5, Effects = 8, Enemy = 9, PickupLayer = 10, Environment = 11, Splatter = 13;

	/// <summary>
	/// Each key is the message name given to one TutorialPopup and also names its object. Build
	/// drops the first nine characters, "tutorial-", so "tutorial-stall" becomes "Tutorial-stall".
	/// The values are the popup texts, and adding an entry adds one popup to the scene.
	/// </summary>
	static readonly Dictionary<string, string> tutorials = new Dictionary<string, string>
	{
		{ "tutorial-NPC-start", "Survivors carry supplies. Keep the zombies off them!" },
		{ "tutorial-NPC-death", "A survivor was killed. Protect them to get supplies." },
		{ "tutorial-pickup-health", "Tap the first aid kit to heal." },
		{ "tutorial-pickup-nails", "Tap the nails to load the nail gun, then tap enemies to shoot." },
		{ "tutorial-stall", "The chainsaw stalled! Drag the cord away twice to restart it." },
		{ "tutorial-stall-complete", "Running again. Don't saw for too long!" },
		{ "tutorial-tank-attack", "Block the big one's swings with the chainsaw." },
		{ "tutorial-tank-vulnerable", "It's staggered! Saw its weak spot now." },
		{ "tutorial-zombie-launch", "Zombies can leap at you. Watch out!" },
	};

	/// <summary>
	/// The scene builder is registered only here, so this must run before "game" is loaded. Prefabs
	/// are declared in dependency order: effects before the splatter projectile; severed pieces,
	/// ragdoll and splits before the zombie; sprite and death prefabs before the rat swarm; the
	/// wreck before the tank.
	/// </summary>
	public static void Register()
	{
		Host.NameLayer(0, "Default"); Host.NameLayer(UI, "UI"); Host.NameLayer(Effects, "Effects"); Host.NameLayer(Enemy, "Enemy");
		Host.NameLayer(PickupLayer, "Pickup"); Host.NameLayer(Environment, "Environment"); Host.NameLayer(12, "3DOverlay");
		Host.NameLayer(Splatter, "Splatter");
		// Splatter ignores collisions with every layer from 0 to 31, itself included, except
		// Environment. Splatter objects can therefore collide only with objects on layer 11, which
		// here is the ground that Build creates.
		for (int i = 0; i < 32; i++) if (i != Environment) Physics.IgnoreLayerCollision(Splatter, i);

		TextAsset ratAtlas = Resources.Load<TextAsset>("rat-atlas");
		// Each Mat call makes a new Material, so these four are the shared instances. npcMat and
		// zombieMat are also passed to Build, so TextureManager holds the exact instances that the
		// NPC and zombie prefabs render with.
		Material zombieMat = Mat("Zombie"), npcMat = Mat("NPC"), tankMat = Mat("Tank"), ratMat = Mat("Rat");

		// Effects
		GameObject burst = Fx("Dismember-Burst", false, typeof(CFX2_AutoRotate)), splat = Fx("Blood-Splat", false);
		// The second argument becomes OnlyDeactivate: it is true for the dust and blood pool, and
		// false for the burst and splat. Only the burst gets CFX2_AutoRotate.
		GameObject dust = Fx("Launch-Dust", true), bloodPool = Fx("Blood-Pool", true);
		// The layer is set before the Drops child is made because Make copies the parent's layer;
		// swapping the two steps would leave Drops on layer 0. The projectile's particlesPrefab is
		// the splat effect, not the pooled one.
		GameObject splatter = Host.Prefab(() =>
		{
			GameObject go = Make("Splatter", null, typeof(Rigidbody), typeof(SphereCollider), typeof(SplatterProjectile));
			go.layer = Splatter;
			go.Get<SphereCollider>().radius = 0.05f;
			go.Get<SplatterProjectile>().particlesPrefab = splat;
			Make("Drops", go.transform, typeof(ParticleSystem));
			return go;
		});

		// Animator controllers
		RuntimeAnimatorController zombieAnim = new RuntimeAnimatorController("Zombie")
			.State("Base Layer", "Walk", 1).State("Base Layer", "Idle", 1).State("Base Layer", "Run", 0.6f).State("Base Layer", "Attack", 1.6f)
			.State("Wiggle", "Wiggle", 1.3f)
			.Switch(null, "Attack", "attack").Switch("Attack", "Idle", "attack", false)
			.Switch("Walk", "Idle", "idle").Switch("Run", "Idle", "idle").Switch("Idle", "Walk", "idle", false).Switch("Walk", "Run", "run")
			.Event("Attack", 1f, "OnAttackAnimation", 1f);
		// Unlike the zombie controller, this one has no Attack state. Walk and Idle both lead to
		// Die through the dead parameter. Die is declared with false and Dead as its follow-on,
		// the same form the tank uses for Vulnerable with Attack.
		RuntimeAnimatorController npcAnim = new RuntimeAnimatorController("NPC")
			.State("Base Layer", "Walk", 1).State("Base Layer", "Idle", 1).State("Base Layer", "Die", 1, false, "Dead").State("Base Layer", "Dead", 1)
			.Switch("Walk", "Die", "dead").Switch("Idle", "Die", "dead").Switch("Walk", "Idle", "idle").Switch("Idle", "Walk", "idle", false);
		// After a block the swings go on in "Recoil"; a stagger plays "Vulnerable" once, while "vulnerable" is set.
		RuntimeAnimatorController tankAnim = new RuntimeAnimatorController("Tank")
			.State("Base Layer", "Walk", 1.5f).State("Base Layer", "Idle", 1).State("Base Layer", "Attack", 4).State("Base Layer", "Recoil", 3)
			.State("Base Layer", "Vulnerable", 3, false, "Attack")
			.Switch("Recoil", "Vulnerable", "vulnerable").Switch("Attack", "Recoil", "attack", false)
			.Switch("Walk", "Idle", "idle").Switch("Walk", "Attack", "attack").Switch("Idle", "Attack", "attack")
			.Event("Attack", 0.4f, "OnAttackAnimStart", 0).Event("Attack", 1.8f, "OnAttackAnimEnd", 0)
			.Event("Attack", 2.2f, "OnAttackAnimStart", 1).Event("Attack", 3.6f, "OnAttackAnimEnd", 1)
			.Event("Recoil", 1.2f, "OnAttackAnimStart", 1).Event("Recoil", 2.6f, "OnAttackAnimEnd", 1)
			.Event("Vulnerable", 0.6f, "OnAttackAnimStart", 0).Event("Vulnerable", 2f, "OnAttackAnimEnd", 0)
			.Event("Vulnerable", 2.9f, "OnVulnerableEnd");
		// Run leads to Bound through bound. Attack is reached from a null source through attack,
		// the same form as the zombie's Attack switch.
		RuntimeAnimatorController ratAnim = new RuntimeAnimatorController("Rat")
			.State("Base Layer", "Run", 0.4f).State("Base Layer", "Bound", 0.5f).State("Base Layer", "Attack", 0.5f)
			.Switch(null, "Attack", "attack").Switch("Run", "Bound", "bound");
		// Shared by both severed-piece prefabs: Die followed by Die-Complete, on a layer named
		// Base.
		RuntimeAnimatorController severedAnim = new RuntimeAnimatorController("Severed")
			.State("Base", "Die", 1, false, "Die-Complete").State("Base", "Die-Complete", 1);

		// Zombie parts: severed pieces, the ragdoll template and the whole-body splits
		GameObject headPiece = Piece("Head-Piece", severedAnim, zombieMat), armPiece = Piece("Arm-Piece", severedAnim, zombieMat);
		// Each of the seven bones gets its own Rigidbody and CapsuleCollider, and the joints below
		// bind them into one chain rooted at the hips.
		GameObject ragdoll = Host.Prefab(() =>
		{
			GameObject go = Make("Zombie-Ragdoll", null);
			Transform[] bones = Skeleton(go.transform, typeof(Rigidbody), typeof(CapsuleCollider));
			// The loop starts at 1 because the hips, index 0, have parent -1 and no body to join.
			// For the head, i = 2, boneParents gives 1, so it hangs from the spine's Rigidbody.
			// Parents are made before their children, so that Rigidbody already exists.
			for (int i = 1; i < bones.Length; i++)
				bones[i].gameObject.AddComponent<CharacterJoint>().connectedBody = bones[boneParents[i]].GetComponent<Rigidbody>();
			// Every bone, from hips to legs, gets the same capsule: radius 0.12 and height 0.5.
			foreach (Transform b in bones) { b.GetComponent<CapsuleCollider>().radius = 0.12f; b.GetComponent<CapsuleCollider>().height = 0.5f; }
			return go;
		});
		// One RagdollData asset, shared by both whole-body split prefabs through Split.
		RagdollData ragdollData = ScriptableObject.CreateInstance<RagdollData>();
		ragdollData.name = "Zombie-Ragdoll-Data";
		// Bone and connected paths name children under Model, which is how the zombie prefab lays
		// out its skeleton. Spine sets axis 1, while Hips keeps the field's default.
		ragdollData.entries = new[] { new RagdollData.Entry { name = "Hips", bone = "Model/Hips", connected = "", size = new Vector3(0.4f, 0.3f, 0.3f) },
			new RagdollData.Entry { name = "Spine", bone = "Model/Hips/Spine", connected = "Model/Hips", size = new Vector3(0.4f, 0.5f, 0.3f), axis = 1 } };
		ragdollData.matchBones = new[] { new RagdollData.MatchBone { name = "Hips", bone = "Model/Hips" } };
		// Two split choices, each pairing a split prefab with a 2D direction and the location
		// names it excludes. Across uses (1, 0) and excludes head and leg; Down uses (0, 1) and
		// excludes arm. The zombie's ZombieDamage receives this asset as majorData.
		DismemberData major = ScriptableObject.CreateInstance<DismemberData>();
		major.name = "Zombie-Major";
		major.entries = new[]
		{
			new DismemberData.Entry { name = "Across", prefab = Split("Zombie-Split-Across", ragdollData), direction = new Vector2(1, 0), excludedLocations = new[] { "head", "leg" } },
			new DismemberData.Entry { name = "Down", prefab = Split("Zombie-Split-Down", ragdollData), direction = new Vector2(0, 1), excludedLocations = new[] { "arm" } },
		};

		// EnemyRoot makes the root kinematic, gravity-free, on the Enemy layer and tagged Enemy.
		// The capsule is 1.8 high with radius 0.35, and its centre at 0.9 puts its bottom at the
		// root.
		GameObject zombie = Host.Prefab(() =>
		{
			GameObject go = EnemyRoot("Zombie", typeof(CapsuleCollider), typeof(ZombieMovement), typeof(ZombieAnimation), typeof(ZombieAttack), typeof(ZombieDamage),
				typeof(DismembermentLocations), typeof(MatchBones), typeof(RagdollController), typeof(SplatterLauncher), typeof(ZombieLaunchMovement), typeof(ParticleTrigger));
			Capsule(go, 0.35f, 1.8f);
			Walker(go, 1.4f, 3f, 0.7f, 0.5f);
			// The layer is reset to 0 before the meshes and skeleton are added. Every later child
			// then copies 0 from Model, while the root and its collider stay on Enemy.
			GameObject model = Make("Model", go.transform, typeof(Animator), typeof(ZombieMessagePasser));
			model.layer = 0;
			model.Get<Animator>().runtimeAnimatorController = zombieAnim;
			// Only the full body and the eyes start enabled. The headless and armless variants
			// start off and are handed to the dismemberment locations below as body renderers. The
			// eyes sit at 1.7 instead of Mesh's default of 1.2.
			SkinnedMeshRenderer body = Mesh<SkinnedMeshRenderer>("Zombie-full", model, zombieMat, true);
			body.gameObject.AddComponent<TextureVarier>();
			Mesh<MeshRenderer>("Zombie-eyes", model, Mat("Zombie-Eyes"), true, 1.7f);
			SkinnedMeshRenderer headless = Mesh<SkinnedMeshRenderer>("Zombie-headless", model, zombieMat, false);
			SkinnedMeshRenderer armlessL = Mesh<SkinnedMeshRenderer>("Zombie-armless-L", model, zombieMat, false);
			SkinnedMeshRenderer armlessR = Mesh<SkinnedMeshRenderer>("Zombie-armless-R", model, zombieMat, false);
			// Skeleton returns bones in boneNames order: b[0] Hips, b[1] Spine, b[2] Head, b[3]
			// and b[4] the arms, b[5] and b[6] the legs. The Loc and Match calls below depend on
			// that order.
			Transform[] b = Skeleton(model.transform);
			// Head is the only location with the box flag off. Head and both arms carry a body
			// renderer and a severed piece, while torso and legs pass null for both. The names
			// Head, Arm-L and Arm-R match the names DismemberMaterials gets in Build.
			go.Get<DismembermentLocations>().locations = new[]
			{
				Loc("Head", b[2], new Vector3(0.16f, 0, 0), new Vector3(0, 0.05f, 0), false, headless, headPiece),
				Loc("Arm-L", b[3], new Vector3(0.14f, 0.55f, 0.14f), new Vector3(0, -0.25f, 0), true, armlessL, armPiece),
				Loc("Arm-R", b[4], new Vector3(0.14f, 0.55f, 0.14f), new Vector3(0, -0.25f, 0), true, armlessR, armPiece),
				Loc("Torso", b[1], new Vector3(0.42f, 0.5f, 0.3f), new Vector3(0, 0.1f, 0), true, null, null),
				Loc("Leg-L", b[5], new Vector3(0.16f, 0.85f, 0.16f), new Vector3(0, -0.42f, 0), true, null, null),
				Loc("Leg-R", b[6], new Vector3(0.16f, 0.85f, 0.16f), new Vector3(0, -0.42f, 0), true, null, null),
			};
			// The keys Hips, Spine and Head are the same three bones Split gives
			// RagdollDataApplicator, and Hips is also the one entry in ragdollData.matchBones.
			go.Get<MatchBones>().entries = new[] { Match("Hips", b[0]), Match("Spine", b[1]), Match("Head", b[2]) };
			go.Get<ZombieAttack>().attackStandDistance = 2;
			go.Get<ZombieDamage>().dismembermentBurst = burst;
			go.Get<ZombieDamage>().majorData = major;
			go.Get<RagdollController>().ragdollPrefab = ragdoll;
			go.Get<SplatterLauncher>().projectilePrefab = splatter;
			// Count 3, with the projectile prefab whose layer collides only with Environment.
			go.Get<SplatterLauncher>().count = 3;
			go.Get<ZombieLaunchMovement>().particlesPrefab = dust;
			go.Get<ParticleTrigger>().particlesPrefab = bloodPool;
			return go;
		});

		// Built with Make instead of EnemyRoot, so the Rigidbody is made kinematic and
		// gravity-free by hand. The root stays on layer 0 and has no Enemy tag. Both skinned
		// variants, worker and medic, start disabled, and so does RagdollTimeout.
		GameObject npc = Host.Prefab(() =>
		{
			GameObject go = Make("NPC", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(NPCController), typeof(ZombieMovement),
				typeof(ZombieAnimation), typeof(AttackTrigger), typeof(RagdollTimeout));
			go.Get<Rigidbody>().isKinematic = true;
			go.Get<Rigidbody>().useGravity = false;
			Capsule(go, 0.3f, 1.75f);
			Walker(go, 1.5f, 1.5f, 0.7f, 0.7f);
			go.Get<Animator>().runtimeAnimatorController = npcAnim;
			go.Get<AttackTrigger>().triggerRadius = 2.5f;
			go.Get<RagdollTimeout>().enabled = false;
			go.Get<RagdollTimeout>().waitTime = 2;
			Mesh<SkinnedMeshRenderer>("NPC-Worker", go, npcMat, false);
			Mesh<SkinnedMeshRenderer>("NPC-Medic", go, npcMat, false);
			return go;
		});

		// A flat sprite scaled 0.3 by 0.15. Four frames at 0.08 each make a 0.32 second cycle, and
		// spriteName starts on rat-0, the first frame.
		GameObject ratSprite = Host.Prefab(() =>
		{
			GameObject go = Make("Rat", null, typeof(MeshRenderer), typeof(Animator), typeof(TexturePackerSprite), typeof(AnimatedSprite), typeof(Billboard));
			go.transform.localScale = new Vector3(0.3f, 0.15f, 1);
			go.Get<MeshRenderer>().sharedMaterial = ratMat;
			go.Get<Animator>().runtimeAnimatorController = ratAnim;
			go.Get<TexturePackerSprite>().atlasData = ratAtlas;
			go.Get<TexturePackerSprite>().spriteName = "rat-0";
			go.Get<AnimatedSprite>().frames = new[] { "rat-0", "rat-1", "rat-2", "rat-3" };
			go.Get<AnimatedSprite>().frameTime = 0.08f;
			return go;
		});
		// Rat-Body sits at height 0 instead of Mesh's 1.2 default. RagdollTimeout waits 1 here,
		// against 2 for the NPC and the tank wreck.
		GameObject ratDead = Host.Prefab(() =>
		{
			GameObject go = Make("Rat-Dead", null, typeof(Rigidbody), typeof(RagdollTimeout));
			go.Get<RagdollTimeout>().waitTime = 1;
			Mesh<MeshRenderer>("Rat-Body", go, ratMat, true, 0);
			return go;
		});
		// One enemy root stands for the whole swarm: a single sphere collider raised 0.3, with the
		// sprite and death prefabs handed to RatSwarm.
		GameObject rats = Host.Prefab(() =>
		{
			GameObject go = EnemyRoot("Rats", typeof(SphereCollider), typeof(RatMovement), typeof(RatSwarm), typeof(RatDamage));
			go.Get<SphereCollider>().center = new Vector3(0, 0.3f, 0);
			go.Get<RatSwarm>().spritePrefab = ratSprite;
			go.Get<RatSwarm>().deathPrefab = ratDead;
			go.Get<RatMovement>().moveSpeed = 2.5f;
			return go;
		});

		// The only RagdollTimeout with forceSinking set. This prefab becomes the deathPrefab of
		// the tank's weak spot.
		GameObject tankWreck = Host.Prefab(() =>
		{
			GameObject go = Make("Tank-Wreck", null, typeof(RagdollTimeout));
			go.Get<RagdollTimeout>().waitTime = 2;
			go.Get<RagdollTimeout>().forceSinking = true;
			Mesh<MeshRenderer>("Tank-Wreck-Body", go, tankMat, true);
			return go;
		});
		// The box collider is 1.6 by 2.4 by 1 with its centre at 1.2, so it rises from the root to
		// 2.4. Walk and run speeds are both 2.8.
		GameObject tank = Host.Prefab(() =>
		{
			GameObject go = EnemyRoot("Tank", typeof(BoxCollider), typeof(Animator), typeof(ZombieMovement), typeof(ZombieAnimation), typeof(TankAttack));
			go.Get<BoxCollider>().center = new Vector3(0, 1.2f, 0);
			go.Get<BoxCollider>().size = new Vector3(1.6f, 2.4f, 1);
			go.Get<Animator>().runtimeAnimatorController = tankAnim;
			Walker(go, 2.8f, 2.8f, 0.8f, 0.8f);
			Mesh<MeshRenderer>("Tank-Body", go, tankMat, true);
			// i = 0 makes Arm-L at x -0.8 with attackDirection 1; i = 1 makes Arm-R at x 0.8 with
			// -1. Each arm copies the root's Enemy layer through Make.
			for (int i = 0; i < 2; i++)
			{
				GameObject arm = Make(i == 0 ? "Arm-L" : "Arm-R", go.transform, typeof(TankAttackProxy), typeof(BoxCollider), typeof(MeshRenderer)).At(i == 0 ? -0.8f : 0.8f, 1.6f, 0.6f);
				arm.Get<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.8f);
				arm.Get<TankAttackProxy>().attackDirection = i == 0 ? 1 : -1;
				arm.Get<MeshRenderer>().sharedMaterial = tankMat;
			}
			// TankDamage sits on this small sphere near the top of the tank rather than on the
			// root. The wreck prefab is its deathPrefab.
			GameObject weak = Make("WeakSpot", go.transform, typeof(TankDamage), typeof(SphereCollider)).At(0, 1.9f, 0.5f);
			weak.Get<SphereCollider>().radius = 0.35f;
			weak.Get<TankDamage>().deathPrefab = tankWreck;
			return go;
		});

		GameObject health = Pickup("HealthPickup", typeof(HealthPickup)), nails = Pickup("NailGunPickup", typeof(NailGunPickup));
		// Only these four actors and the two pickups are registered as resources. Effects, pieces,
		// splits, ragdoll, rat sprites and the wreck are reached only through the fields that
		// point to them.
		foreach (GameObject actor in new[] { zombie, npc, rats, tank }) Host.RegisterResource("actors", actor);
		Host.RegisterResource("pickups", health);
		Host.RegisterResource("pickups", nails);

		// Placed at local (0, -0.15, 1.2) and handed to StallHandler in Build. Its three clips are
		// for stall, cord pull and restart, and the Starter child is a 0.06 sphere offset 0.3 to
		// the side.
		GameObject minigame = Host.Prefab(() =>
		{
			GameObject go = Make("Stall-Minigame", null, typeof(StallMinigame), typeof(MeshRenderer)).At(0, -0.15f, 1.2f);
			StallMinigame m = go.Get<StallMinigame>();
			m.stallAudio = new AudioClip("Chainsaw-Stall", 0.8f);
			m.pullAudio = new AudioClip("Chainsaw-Pull", 0.4f);
			m.restartAudio = new AudioClip("Chainsaw-Start", 1);
			GameObject starter = Make("Starter", go.transform, typeof(SphereCollider), typeof(MeshRenderer)).At(0.3f, 0, 0);
			starter.Get<SphereCollider>().radius = 0.06f;
			return go;
		});
		// At 100 pixels per unit, the 40 by 40 sprite is 0.4 units square. Build gives this prefab
		// to TutorialIndicatorSpawner.
		GameObject arrow = Host.Prefab(() =>
		{
			GameObject go = Make("Tutorial-Arrow", null, typeof(SpriteRenderer), typeof(TutorialIndicator));
			go.Get<SpriteRenderer>().sprite = Spr(40, 40, 100);
			return go;
		});

		// Build needs these four values, which are locals of Register, so the lambda captures
		// them.
		Host.RegisterScene("game", () => Build(minigame, arrow, npcMat, zombieMat));
	}

	/// <summary>
	/// Builds the root objects of "game" in sections: singletons, cameras, world, chainsaw marker
	/// and player, HUD, pause and menu screens, tutorial popups, and finally the start sign.
	/// Objects are linked directly through fields; for example, the clock reads the player's
	/// TimeLimitter, and both menus get the UI camera.
	/// </summary>
	static void Build(GameObject minigame, GameObject arrow, Material npcMat, Material zombieMat)
	{
		// Persistent singletons
		GameObject audioStore = Make("AudioStore", null, typeof(AudioStore));
		List<AudioStore.Entry> sounds = new List<AudioStore.Entry>();
		// Six names, each with two clips suffixed -1 and -2 and a volume of 0.8. For example,
		// "nailgun-fire" yields "nailgun-fire-1" and "nailgun-fire-2".
		foreach (string s in new[] { "chainsaw-hit", "npc-death", "player-hit", "player-hit-react", "nailgun-fire", "nailgun-hit" })
			sounds.Add(new AudioStore.Entry { name = s, volume = 0.8f, clips = new[] { new AudioClip(s + "-1", 0.5f), new AudioClip(s + "-2", 0.6f) } });
		audioStore.Get<AudioStore>().entries = sounds.ToArray();
		Make("AmbientPlayer", null, typeof(AmbientPlayer)).Get<AmbientPlayer>().entries = new[]
		{
			new AmbientPlayer.Entry { name = "zombie-groan", volume = 0.6f, clips = new[] { new AudioClip("Groan-1", 1.5f), new AudioClip("Groan-2", 2) } },
		};
		GUIAudio gui = Make("GUIAudio", null, typeof(AudioSource), typeof(GUIAudio)).Get<GUIAudio>();
		gui.Get<AudioSource>().playOnAwake = false;
		gui.acceptClip = new AudioClip("GUI-Accept", 0.3f);
		gui.cancelClip = new AudioClip("GUI-Cancel", 0.3f);
		gui.pickupClip = new AudioClip("GUI-Pickup", 0.4f);
		// GetComponents returns two AudioSources. The first gets the looping menu track and the
		// second only a volume of 0.8; the three game tracks go to MusicPlayer.
		GameObject music = Make("MusicPlayer", null, typeof(AudioSource), typeof(AudioSource), typeof(MusicPlayer));
		AudioSource[] tracks = music.GetComponents<AudioSource>();
		tracks[0].clip = new AudioClip("Music-Menu", 60);
		tracks[0].loop = true;
		tracks[1].volume = 0.8f;
		music.Get<MusicPlayer>().clips = new[] { new AudioClip("Music-Game-1", 90), new AudioClip("Music-Game-2", 75), new AudioClip("Music-Game-3", 80) };
		Make("StoreHandler", null, typeof(StoreHandler));
		TextureManager textures = Make("TextureManager", null, typeof(TextureManager)).Get<TextureManager>();
		textures.materials = new[] { npcMat, zombieMat };
		textures.textures = new Texture[] { Tex("NPC1"), Tex("NPC2"), Tex("Zombie1"), Tex("Zombie2") };
		Make("BuildInfo", null, typeof(BuildInfo));
		PathMirror mirror = Make("PathMirror", null, typeof(PathMirror)).Get<PathMirror>();
		mirror.pointA = new Vector3(0, 0, 40);
		// names, origins and radii line up by index. The arm origins mirror each other at x -0.25
		// and 0.25, and the arms share one radius.
		DismemberMaterials dm = Make("DismemberMaterials", null, typeof(DismemberMaterials)).Get<DismemberMaterials>();
		dm.baseMaterial = Mat("Dismember");
		dm.adjustmentData = Resources.Load<TextAsset>("dismember-adjustment");
		dm.names = new[] { "Head", "Arm-L", "Arm-R" };
		dm.origins = new[] { new Vector3(0, 1.65f, 0), new Vector3(-0.25f, 1.45f, 0), new Vector3(0.25f, 1.45f, 0) };
		dm.radii = new[] { new Vector3(0.15f, 0.15f, 0.15f), new Vector3(0.1f, 0.3f, 0.1f), new Vector3(0.1f, 0.3f, 0.1f) };

		// Cameras
		GameObject mainCam = Make("Main Camera", null, typeof(Camera), typeof(GameCamera)).At(0, 1.7f, -1);
		mainCam.tag = "MainCamera";
		// 1 << 5 is 32 and 1 << 8 is 256, so the mask is the complement of 288. The main camera
		// draws every layer except UI and Effects, which the two orthographic cameras below draw.
		mainCam.Get<Camera>().cullingMask = ~((1 << UI) | (1 << Effects));
		mainCam.Get<GameCamera>().horizontalFOV = 60;
		// Orthographic size 360 makes the view 720 units tall. At the 1280 by 720 screen Program
		// sets, that gives the one unit per pixel Hud relies on. Depth 2 puts it after the effects
		// camera at depth 1.
		Camera uiCam = Cam("UI Camera", typeof(UICamera), UI, 360, 2);
		// Size 0.5 gives a view one unit tall for the chainsaw marker and its particles.
		Cam("Effects Camera", typeof(EffectsCamera), Effects, 0.5f, 1);

		// World
		GameObject ground = Make("Ground", null, typeof(BoxCollider), typeof(MeshRenderer)).At(0, -0.5f, 15);
		// Environment is the only layer Splatter collides with. The 60 by 80 box is centred 0.5
		// below zero, so its top face is at y 0.
		ground.layer = Environment;
		ground.Get<BoxCollider>().size = new Vector3(60, 1, 80);
		ground.Get<MeshRenderer>().sharedMaterial = Mat("Ground");
		// A trigger volume 4 by 2 by 4 centred at (5, 1, 23).
		GameObject run = Make("RunTrigger", null, typeof(BoxCollider), typeof(RunTrigger)).At(5, 1, 23);
		run.Get<BoxCollider>().size = new Vector3(4, 2, 4);
		run.Get<BoxCollider>().isTrigger = true;
		ZombieLaunchTrigger launch = Make("ZombieLaunchTrigger", null, typeof(ZombieLaunchTrigger)).Get<ZombieLaunchTrigger>();
		// One trigger point at (-6, 0, 21) with radius 0.75. The two targets below mirror each
		// other at x -1.2 and 1.2.
		launch.triggers = new[] { new Vector3(-6, 0, 21) };
		launch.triggerRadius = 0.75f;
		Make("LaunchTarget-L", null, typeof(ZombieLaunchTarget)).At(-1.2f, 0, 1.4f).Get<ZombieLaunchTarget>().arrivalDistance = 10;
		Make("LaunchTarget-R", null, typeof(ZombieLaunchTarget)).At(1.2f, 0, 1.4f).Get<ZombieLaunchTarget>().arrivalDistance = 10;
		Make("TutorialIndicatorSpawner", null, typeof(TutorialIndicatorSpawner)).Get<TutorialIndicatorSpawner>().prefab = arrow;

		// Player and the chainsaw marker
		GameObject dingus = Make("AttackDingus", null, typeof(SpriteRenderer), typeof(AttackDingus), typeof(AttackAudio), typeof(AudioSource), typeof(AudioSource)).At(0.89f, 0.5f);
		dingus.layer = Effects;
		dingus.Get<SpriteRenderer>().sprite = Spr(6, 6, 100);
		AttackDingus saw = dingus.Get<AttackDingus>();
		saw.maxSpeed = 8;
		saw.acceleration = 80;
		saw.drag = 0.05f;
		saw.attackSource = mainCam.transform;
		dingus.Get<AttackAudio>().attackHit = new AudioClip("Chainsaw-Hit", 0.4f);
		// engine[0] holds the idle sound and engine[1] the active one. Both loop and do not start
		// on awake.
		AudioSource[] engine = dingus.GetComponents<AudioSource>();
		engine[0].clip = new AudioClip("Chainsaw-Idle", 2);
		engine[1].clip = new AudioClip("Chainsaw-Active", 2);
		foreach (AudioSource s in engine) { s.loop = true; s.playOnAwake = false; }
		Make("Attack-Miss", dingus.transform, typeof(ParticleSystem));
		Make("Attack-Hit", dingus.transform, typeof(ParticleSystem));

		GameObject player = Make("Player", null, typeof(PlayerAttackTarget), typeof(AttackTrigger), typeof(HealthTracker), typeof(AmmoTracker), typeof(ScoreTracker),
			typeof(PlayerAudio), typeof(PauseHandler), typeof(TimeLimitter), typeof(ZombieSpawn), typeof(PickupCollector), typeof(RangedAttack), typeof(StallHandler), typeof(AttackInput));
		player.Get<AttackTrigger>().isPlayer = true;
		// AttackTrigger is given three simultaneous attackers spread 1.2 apart. The NPC uses the
		// same component with only a 2.5 trigger radius.
		player.Get<AttackTrigger>().simultaneousAttackers = 3;
		player.Get<AttackTrigger>().attackerSpread = 1.2f;
		player.Get<AmmoTracker>().maximumAmmo = 100;
		ZombieSpawn spawn = player.Get<ZombieSpawn>();
		// Five start encounters, plus zombie-launch forced at time 40. Spawn time goes from 6 at
		// the start to 3 at the end.
		spawn.startEncounters = new[] { "npc-walk", "zombie-single", "rats-run", "tank", "zombie-launch" };
		spawn.forcedEncounters = new[] { new ZombieSpawn.ForcedEncounter { encounter = "zombie-launch", time = 40 } };
		spawn.startSpawnTime = 6;
		spawn.endSpawnTime = 3;
		// StallHandler takes the minigame prefab and the AttackDingus component, while AttackInput
		// takes the marker's GameObject.
		player.Get<StallHandler>().minigamePrefab = minigame;
		player.Get<StallHandler>().dingus = saw;
		player.Get<AttackInput>().dingus = dingus;

		// HUD
		Text("ScoreText", Hud("ScoreDisplay", null, 600, 300, 220, 70, typeof(ScoreDisplay)).transform, "");
		Text("AmmoText", Hud("AmmoDisplay", null, -600, 300, 180, 70, typeof(AmmoDisplay)).transform, "");
		GameObject clock = Hud("TimeDisplay", null, 600, -300, 140, 70, typeof(TimeDisplay));
		clock.Get<TimeDisplay>().timer = player.Get<TimeLimitter>();
		Text("Clock", clock.transform, "");
		// Hide returns its argument. The inner call hides the PlayerHealth sprite and the outer
		// call hides its 30 by 290 fill child; the chainsaw gauge on the next line repeats this on
		// the left.
		Hide(Hud("HealthFill", Hide(Hud("PlayerHealth", null, 600, 0, 40, 300, typeof(PlayerHealth))).transform, 0, 0, 30, 290));
		Hide(Hud("HeatFill", Hide(Hud("ChainsawGauge", null, -600, 0, 40, 300, typeof(ChainsawGauge))).transform, 0, 0, 30, 290));
		foreach (string attacker in new[] { "ZombieAttack", "TankAttack" })
		{
			// One indicator per attacker type name. The alpha curve rises from 0 to 1 within the
			// first 0.1 and falls back to 0 at 1.
			HitIndicator hit = Hide(Hud("HitIndicator-" + attacker, null, 0, 0, 400, 400, typeof(HitIndicator))).Get<HitIndicator>();
			hit.attackerType = attacker;
			hit.alphaCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(1, 0));
		}
		// A root made with Make gets no layer from a parent, so UI is set by hand. Its Blood child
		// comes from Hud, which sets UI itself.
		GameObject blood = Make("BloodBackground", null, typeof(BloodBackground)).At(0, -360);
		blood.layer = UI;
		Hud("Blood", blood.transform, 0, -360, 128, 720);

		// The 626-high panel is centred 313 below a root at 986, so it spans y 360 to 986. That
		// lies wholly above the UI camera's view, whose top edge is at y 360.
		GameObject pause = Make("PauseUI", null, typeof(PauseUI)).At(0, 986);
		pause.layer = UI;
		pause.Get<PauseUI>().uiCamera = uiCam;
		Hud("Panel", pause.transform, 0, -313, 600, 626);
		Button("PauseButton", pause.transform, 0, -573, 200, 90);
		Button("ResumeButton", pause.transform, 0, -200, 300, 90);
		Button("RestartButton", pause.transform, 0, -320, 300, 90);
		Button("QuitButton", pause.transform, 0, -440, 300, 90);

		// Menus (each a root object; hidden ones wait off to the left)
		GameObject over = Hud("Menu-Game-Over", null, 0, 0, 640, 600, typeof(GameOverUI));
		over.Get<GameOverUI>().uiCamera = uiCam;
		over.Get<GameOverUI>().pauseMenu = pause.Get<PauseUI>();
		Hud("TimeUpSign", over.transform, 0, 240, 400, 60);
		Text("CurrentScoreText", over.transform, "0", 0, 170);
		Hud("NewHighScore", over.transform, 0, 100, 300, 50);
		Hud("HighScoreBox", over.transform, 0, 100, 300, 50);
		Text("HighScoreText", over.transform, "0", 0, 100);
		// TimeText and UnlockText are centred on sprites through Align: the time box, and the
		// unlock button's SpriteRenderer, which Button gets from Hud.
		SpriteRenderer timeBox = Hud("TimeBox", over.transform, 0, 30, 300, 50).Get<SpriteRenderer>();
		Align(Text("TimeText", over.transform, "Time's up!"), timeBox);
		Align(Text("UnlockText", over.transform, "Unlock"), Button("UnlockButton", over.transform, 0, -50, 150, 60, typeof(ButtonController)).Get<SpriteRenderer>());
		Button("RestoreButton", over.transform, 0, -130, 150, 60, typeof(ButtonController));
		Button("ContinueButton", over.transform, 0, -210, 150, 60, typeof(ButtonController));
		// Each menu stacks its buttons 80 apart around its root; the two buttons of PreGameMenu
		// land at y 40 and -40.
		Menu("PreGameMenu", typeof(PreGameMenu), "StartButton", "EquipmentLeft");
		Menu("Menu-Equipment-Select", typeof(EquipmentSelectMenu), "EquipA", "EquipB", "EquipC", "EquipD", "BackButton");
		Menu("PostGameMenu", typeof(PostGameMenu), "RestartButton", "MenuButton");

		GUIText label = Make("BuildDisplay", null, typeof(GUIText), typeof(BuildDisplay)).At(0.02f, 0.04f).Get<GUIText>();
		label.gameObject.layer = UI;
		label.enabled = false;
		// The collider matches the 160 by 50 sprite with depth 10, the same form Button uses. The
		// sprite and its Cheats Off text both start hidden.
		GameObject cheat = Hide(Hud("CheatMode", null, -560, -250, 160, 50, typeof(CheatMode), typeof(BoxCollider)));
		cheat.Get<BoxCollider>().size = new Vector3(160, 50, 10);
		Hide(Text("CheatText", cheat.transform, "Cheats Off"));

		foreach (KeyValuePair<string, string> t in tutorials)
		{
			// Every key must be at least nine characters long or Substring throws. The current
			// keys all start with "tutorial-", so only the rest of each key goes into the name.
			GameObject popup = Make("Tutorial-" + t.Key.Substring(9), null, typeof(TutorialPopup));
			popup.layer = UI;
			TutorialPopup p = popup.Get<TutorialPopup>();
			p.messageName = t.Key;
			p.popupText = t.Value;
			p.iconSprite = Spr(100, 100);
			// The text box, icon, continue button and all their labels start hidden, and the
			// continue button's 2D collider also starts disabled.
			Hide(Text("Text", Hide(Hud("TextBox", popup.transform, 60, 80, 560, 200, typeof(TutorialSprite))).transform, ""));
			Hide(Hud("Icon", popup.transform, -280, 80, 100, 100, typeof(TutorialSprite)));
			GameObject go = Hide(Hud("ContinueButton", popup.transform, 0, -100, 200, 70, typeof(TutorialSprite), typeof(BoxCollider2D)));
			go.Get<BoxCollider2D>().size = new Vector2(200, 70);
			go.Get<BoxCollider2D>().enabled = false;
			Hide(Text("Label", go.transform, "Continue"));
		}

		// The start sign, last so that a restart that skips it finds every listener subscribed
		GameObject sign = Make("StartMenu", null, typeof(MeshRenderer), typeof(BoxCollider), typeof(StartMenu)).At(0, 1.5f, 3);
		// A 2.4 by 1.2 box, 0.1 deep, so its front face is at z -0.05; the label at z -0.06 sits
		// just in front of it.
		sign.Get<BoxCollider>().size = new Vector3(2.4f, 1.2f, 0.1f);
		sign.Get<MeshRenderer>().sharedMaterial = Mat("Sign");
		Text("Label", sign.transform, "TAP TO START", 0, 0, -0.06f);
	}

	// Helpers

	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		// With no parent, the object stays a root on layer 0. With a parent, it gets local
		// position zero and copies the parent's current layer. A caller that needs another layer
		// sets it afterwards, and children made later copy whatever layer the parent holds at that
		// moment.
		GameObject go = new GameObject(name, components);
		if (parent == null) return go;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.layer = parent.gameObject.layer;
		return go;
	}
	/// <summary>
	/// Sets the local position (world position for a root) and returns the object so calls chain; z
	/// defaults to 0.
	/// </summary>
	static GameObject At(this GameObject go, float x, float y, float z = 0) { go.transform.localPosition = new Vector3(x, y, z); return go; }
	/// <summary>
	/// GetComponent shorthand for both objects and components; it returns null when the component
	/// is absent.
	/// </summary>
	static T Get<T>(this GameObject go) where T : Component { return go.GetComponent<T>(); }
	static T Get<T>(this Component c) where T : Component { return c.GetComponent<T>(); }
	/// <summary>
	/// Disables the first Renderer found. The object must have one: with no renderer, GetComponent
	/// returns null and the call throws.
	/// </summary>
	static GameObject Hide(GameObject go) { go.GetComponent<Renderer>().enabled = false; return go; }

	/// <summary>
	/// Every call makes a new Material on the Diffuse shader, so two calls with the same name give
	/// two separate instances.
	/// </summary>
	static Material Mat(string name) { Material m = new Material(Shader.Find("Diffuse")); m.name = name; return m; }
	static Texture2D Tex(string name) { Texture2D t = new Texture2D(256, 256); t.name = name; return t; }
	/// <summary>
	/// The pivot is the centre. With the default of one pixel per unit, a w by h sprite is w by h
	/// units, matching the UI camera's scale.
	/// </summary>
	static Sprite Spr(int w, int h, float pixelsPerUnit = 1) { return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), pixelsPerUnit); }

	/// <summary>
	/// An orthographic camera placed 10 units back that renders only its own layer, with mask 1
	/// &lt;&lt; layer.
	/// </summary>
	static Camera Cam(string name, Type script, int layer, float size, float depth)
	{
		GameObject go = Make(name, null, typeof(Camera), script).At(0, 0, -10);
		go.layer = layer;
		Camera cam = go.Get<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = size;
		cam.cullingMask = 1 << layer;
		cam.depth = depth;
		return cam;
	}

	// A HUD sprite in UI units (one unit one pixel, origin at the screen centre).
	static GameObject Hud(string name, Transform parent, float x, float y, int w, int h, params Type[] components)
	{
		List<Type> all = new List<Type>(components);
		all.Insert(0, typeof(SpriteRenderer));
		GameObject go = Make(name, parent, all.ToArray()).At(x, y);
		go.layer = UI;
		go.Get<SpriteRenderer>().sprite = Spr(w, h);
		return go;
	}
	/// <summary>
	/// BoxCollider is added after any extra components and sized w by h with depth 10, so its face
	/// matches the sprite.
	/// </summary>
	static GameObject Button(string name, Transform parent, float x, float y, int w, int h, params Type[] components)
	{
		List<Type> all = new List<Type>(components) { typeof(BoxCollider) };
		GameObject go = Hud(name, parent, x, y, w, h, all.ToArray());
		go.Get<BoxCollider>().size = new Vector3(w, h, 10);
		return go;
	}
	/// <summary>
	/// TextMesh comes with a MeshRenderer, so Hide can act on it. The layer comes from the parent,
	/// or is 0 at the root.
	/// </summary>
	static GameObject Text(string name, Transform parent, string text, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Make(name, parent, typeof(TextMesh), typeof(MeshRenderer)).At(x, y, z);
		go.Get<TextMesh>().text = text;
		return go;
	}
	static void Align(GameObject go, SpriteRenderer anchor)
	{
		SpriteAlignment a = go.AddComponent<SpriteAlignment>();
		a.anchor = anchor;
		a.alignmentH = SpriteAlignment.AlignmentHorizontal.CENTRE;
		a.alignmentV = SpriteAlignment.AlignmentVertical.CENTRE;
	}
	/// <summary>
	/// The menu root sits at the origin on UI. Button i gets y = 40 × (n − 1) − 80 × i, so five
	/// buttons land at 160, 80, 0, -80 and -160, evenly spaced and centred on the root.
	/// </summary>
	static void Menu(string name, Type controller, params string[] buttons)
	{
		GameObject menu = Make(name, null, controller);
		menu.layer = UI;
		for (int i = 0; i < buttons.Length; i++)
			Button(buttons[i], menu.transform, 0, 40 * (buttons.Length - 1) - 80 * i, 150, 60, typeof(ButtonController));
	}

	/// <summary>
	/// Each effect prefab is a ParticleSystem with the two CFX helpers plus any extra types.
	/// Looping is turned off, and pooled decides OnlyDeactivate.
	/// </summary>
	static GameObject Fx(string name, bool pooled, params Type[] extra)
	{
		return Host.Prefab(() =>
		{
			GameObject go = Make(name, null, typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken), typeof(CFX_ShurikenThreadFix));
			foreach (Type t in extra) go.AddComponent(t);
			go.Get<ParticleSystem>().loop = false;
			go.Get<CFX_AutoDestructShuriken>().OnlyDeactivate = pooled;
			return go;
		});
	}
	/// <summary>
	/// The renderer sits on a child at the given height, 1.2 by default, and copies the parent's
	/// current layer. enabled decides whether it starts visible.
	/// </summary>
	static T Mesh<T>(string name, GameObject parent, Material material, bool enabled, float height = 1.2f) where T : Renderer
	{
		T r = Make(name, parent.transform, typeof(T)).At(0, height).Get<T>();
		r.sharedMaterial = material;
		r.enabled = enabled;
		return r;
	}
	/// <summary>
	/// Rigidbody is inserted first and made kinematic and gravity-free. The root goes on the Enemy
	/// layer with the Enemy tag; the zombie, rats and tank use this.
	/// </summary>
	static GameObject EnemyRoot(string name, params Type[] components)
	{
		List<Type> all = new List<Type>(components);
		all.Insert(0, typeof(Rigidbody));
		GameObject go = Make(name, null, all.ToArray());
		go.layer = Enemy;
		go.tag = "Enemy";
		go.Get<Rigidbody>().isKinematic = true;
		go.Get<Rigidbody>().useGravity = false;
		return go;
	}
	/// <summary>
	/// The centre sits at half the height, so the capsule's bottom touches the root; a height of
	/// 1.8 gives a centre of 0.9.
	/// </summary>
	static void Capsule(GameObject go, float radius, float height)
	{
		CapsuleCollider c = go.Get<CapsuleCollider>();
		c.center = new Vector3(0, height / 2, 0);
		c.radius = radius;
		c.height = height;
	}
	/// <summary>
	/// Turns useAnimation off and sets walk and run speeds and their ratios. The NPC, for example,
	/// uses 1.5 for both speeds and 0.7 for both ratios.
	/// </summary>
	static void Walker(GameObject go, float speed, float runSpeed, float ratio, float runRatio)
	{
		ZombieMovement m = go.Get<ZombieMovement>();
		m.useAnimation = false;
		m.moveSpeed = speed;
		m.runSpeed = runSpeed;
		m.speedRatio = ratio;
		m.runSpeedRatio = runRatio;
	}

	/// <summary>
	/// boneNames, boneParents and boneOffsets line up by index. Each parent index is lower than its
	/// child's, and -1 marks the hips as the root bone.
	/// </summary>
	static readonly string[] boneNames = { "Hips", "Spine", "Head", "Arm-L", "Arm-R", "Leg-L", "Leg-R" };
	static readonly int[] boneParents = { -1, 0, 1, 1, 1, 0, 0 };
	/// <summary>
	/// Offsets are local to the parent bone: the hips stand 0.95 above the root, the head 0.4 above
	/// the spine, the arms ±0.25 to the sides, and the legs ±0.12 and slightly below the hips.
	/// </summary>
	static readonly Vector3[] boneOffsets = { new Vector3(0, 0.95f, 0), new Vector3(0, 0.3f, 0), new Vector3(0, 0.4f, 0),
		new Vector3(-0.25f, 0.25f, 0), new Vector3(0.25f, 0.25f, 0), new Vector3(-0.12f, -0.1f, 0), new Vector3(0.12f, -0.1f, 0) };
	/// <summary>
	/// Relies on parents coming first in the arrays, so bones[boneParents[i]] already exists when
	/// bone i is made. Every bone gets the same component types.
	/// </summary>
	static Transform[] Skeleton(Transform root, params Type[] components)
	{
		Transform[] bones = new Transform[boneNames.Length];
		for (int i = 0; i < bones.Length; i++)
		{
			bones[i] = Make(boneNames[i], boneParents[i] < 0 ? root : bones[boneParents[i]], components).transform;
			bones[i].localPosition = boneOffsets[i];
		}
		return bones;
	}
	static DismembermentLocations.Location Loc(string name, Transform bone, Vector3 size, Vector3 offset, bool box, SkinnedMeshRenderer body, GameObject cutoff)
	{
		return new DismembermentLocations.Location { name = name, bone = bone, size = size, offset = offset, useBox = box, bodyRenderer = body, cutoffPrefab = cutoff };
	}
	static MatchBones.Entry Match(string key, Transform bone) { return new MatchBones.Entry { key = key, bone = bone }; }

	/// <summary>
	/// The root carries the animator and piece scripts and names itself as BaseTransform. The
	/// skinned mesh, Rigidbody and 0.12 sphere live on a child whose name ends in -Mesh.
	/// </summary>
	static GameObject Piece(string name, RuntimeAnimatorController controller, Material material)
	{
		return Host.Prefab(() =>
		{
			GameObject go = Make(name, null, typeof(Animator), typeof(DismemberedPart), typeof(ZombieSeveredPiece));
			go.Get<Animator>().runtimeAnimatorController = controller;
			go.Get<DismemberedPart>().BaseTransform = go.transform;
			GameObject mesh = Make(name + "-Mesh", go.transform, typeof(SkinnedMeshRenderer), typeof(Rigidbody), typeof(SphereCollider));
			mesh.Get<SkinnedMeshRenderer>().sharedMaterial = material;
			mesh.Get<SphereCollider>().radius = 0.12f;
			return go;
		});
	}
	/// <summary>
	/// Each split gets its own seven-bone Skeleton child and hands its first three bones, hips,
	/// spine and head, to RagdollDataApplicator with the shared data. Its two halves, -A and -B,
	/// each get a Rigidbody and a 0.4 by 0.8 by 0.3 box at height 1.
	/// </summary>
	static GameObject Split(string name, RagdollData data)
	{
		return Host.Prefab(() =>
		{
			GameObject go = Make(name, null, typeof(RagdollDataApplicator), typeof(RagdollTimeout));
			Transform[] bones = Skeleton(Make("Skeleton", go.transform).transform);
			go.Get<RagdollDataApplicator>().data = data;
			go.Get<RagdollDataApplicator>().matchBones = new[] { bones[0], bones[1], bones[2] };
			foreach (string part in new[] { "-A", "-B" })
			{
				GameObject half = Make(name + part, go.transform, typeof(SkinnedMeshRenderer), typeof(Rigidbody), typeof(BoxCollider)).At(0, 1, 0);
				half.Get<BoxCollider>().size = new Vector3(0.4f, 0.8f, 0.3f);
			}
			return go;
		});
	}
	/// <summary>
	/// The pickup's own script is added first. Each pickup gets a 0.35 sphere on the Pickup layer
	/// and a material named after it.
	/// </summary>
	static GameObject Pickup(string name, Type script)
	{
		return Host.Prefab(() =>
		{
			GameObject go = Make(name, null, script, typeof(SphereCollider), typeof(MeshRenderer));
			go.layer = PickupLayer;
			go.Get<SphereCollider>().radius = 0.35f;
			go.Get<MeshRenderer>().sharedMaterial = Mat(name);
			return go;
		});
	}
}
