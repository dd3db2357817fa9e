/*
 * Handles a hit on a zombie by ray-testing the collider of each dismemberment location, then kills
 * it. Awake sorts child renderers by name into eye renderers and the full-body skinned mesh. The
 * body mesh's material is later copied onto every spawned piece. processHit turns off movement and
 * colliders, broadcasts OnDeath, and starts deathRoutine. deathRoutine removes animation and
 * movement, spawns a burst and splatter, then picks a major or a minor dismemberment at random.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieDamage : ActorDamage {

	public GameObject dismembermentBurst;
	public DismemberData majorData;

	SkinnedMeshRenderer bodyRenderer;
	ZombieMovement moveScript;
	DismembermentLocations hitTargets;
	List<Renderer> eyeRenderers;
	ZombieAnimation anim;
	bool dying;

	void Awake() {
		moveScript = GetComponent<ZombieMovement>();
		anim = GetComponent<ZombieAnimation>();
		
		hitTargets = GetComponent<DismembermentLocations>();
		eyeRenderers = new List<Renderer>();
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rends) {
			// The match ignores case. A name containing both "eye" and "full" goes to the eye list
			// only.
			string name = r.name.ToLower();
			if (name.Contains("eye")) {
				eyeRenderers.Add(r);
			}
			else if (name.Contains("full")) {
				// The as cast yields null if the "full" renderer is not a SkinnedMeshRenderer.
				bodyRenderer = r as SkinnedMeshRenderer;
			}
		}
	}

	IEnumerator deathRoutine(Vector3 hitPosition, Vector3 hitDirection, DismembermentLocations.Location hitLocation) {
		MessagePasser.send("score",null);
		// The components are disabled first because Destroy only takes effect after the current
		// update.
		anim.enabled = false;
		Animator directAnim = GetComponentInChildren<Animator>();
		directAnim.enabled = false;

		Destroy(anim);
		Destroy(directAnim);
		Destroy(moveScript);
		GameObject burst = Instantiate(dismembermentBurst) as GameObject;
		
		burst.transform.position = hitPosition;
		SplatterLauncher launcher = GetComponent<SplatterLauncher>();
		if (launcher != null) {
			launcher.Launch(hitPosition);
		}

		DismemberData.Entry bestDismember = majorData.ClosestDismemberment(hitDirection,hitLocation.name);
		float closeNess = -1f;
		if (bestDismember != null) {
			// The chance follows how closely the hit direction lines up with the entry's
			// direction, whatever its sign. If both are unit vectors, closeNess is at most 1.
			closeNess = Mathf.Abs(Vector3.Dot(hitDirection,bestDismember.direction));
		} 

		// Range is uniform over 0.5 to 1.5. A closeNess of 0.9 picks the major path 40% of the
		// time, and at most 50% for unit vectors. With no entry, closeNess stays -1 and the minor
		// path always runs.
		if (Random.Range(0.5f,1.5f) < closeNess) {
			StartCoroutine(MajorDismemberRoutine(bestDismember));
		} else {
			StartCoroutine(MinorDismemberRoutine(hitLocation));
		}
		yield return new WaitForEndOfFrame();
	}

	IEnumerator MinorDismemberRoutine(DismembermentLocations.Location hitLocation) {
		if (hitLocation.bodyRenderer != null) {
			SkinnedMeshRenderer newRend = hitLocation.bodyRenderer;
			// Swaps to the location's damaged variant of the mesh while keeping the zombie's
			// material.
			newRend.sharedMaterial = bodyRenderer.sharedMaterial;
			bodyRenderer.enabled = false;
			newRend.enabled = true;
		}

		if (hitLocation.cutoffPrefab != null) {
			GameObject cutoff = Instantiate(hitLocation.cutoffPrefab) as GameObject;
			DismemberedPart partScript = cutoff.GetComponent<DismemberedPart>();
			// The cut-off part is placed at the bone it was severed from before being thrown
			// forward and up.
			partScript.BaseTransform.position = hitLocation.bone.position;
			partScript.BaseTransform.rotation = hitLocation.bone.rotation;
				

			Renderer rend = cutoff.GetComponentInChildren<Renderer>();
			rend.sharedMaterial = bodyRenderer.sharedMaterial;

						
			Rigidbody[] spawnBodies = cutoff.GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody body in spawnBodies) {
				body.AddForce((Random.insideUnitSphere*2f + Vector3.forward*1f + Vector3.up*1.5f)*4,ForceMode.Impulse);
			}
		}

		// Colliders are turned off here and the ragdoll is applied after the frame wait, by which
		// time the destroyed Animator is gone.
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach(Collider collider in colliders) {
			collider.enabled = false;
		}

		yield return new WaitForEndOfFrame();

		RagdollController ragdoll = GetComponent<RagdollController>();
		ragdoll.ApplyRagdoll();
		gameObject.AddComponent<RagdollTimeout>();
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody body in bodies) {
			body.AddForce((Random.insideUnitSphere*2f + Vector3.forward)*5,ForceMode.Impulse);
		}
	}
	
	IEnumerator MajorDismemberRoutine(DismemberData.Entry data) {
		GameObject spawn = Instantiate(data.prefab,transform.position,transform.rotation) as GameObject;
		MatchBones boneScript = GetComponent<MatchBones>();
		RagdollDataApplicator spawnScript = spawn.GetComponent<RagdollDataApplicator>();
		// Each key poses the first spawned bone whose name contains it, so the replacement takes
		// the zombie's current pose.
		foreach (MatchBones.Entry entry in boneScript.entries) {
			print("Trying to match key "+entry.key);
			foreach(Transform bone in spawnScript.matchBones) {
				print("Checking against "+bone.name);
				if (bone.name.Contains(entry.key)) {
					print ("Matched");
					bone.localPosition = entry.bone.localPosition;
					bone.localRotation = entry.bone.localRotation;
					break;
				}
			}
		}
		SkinnedMeshRenderer[] rends = spawn.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer rend in rends) {
			rend.sharedMaterial = bodyRenderer.sharedMaterial;
		}

		Rigidbody[] spawnBodies = spawn.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in spawnBodies) {
			body.AddForce((Random.insideUnitSphere*2f + Vector3.forward*1f + Vector3.up*1.5f)*6,ForceMode.Impulse);
		}

		yield return new WaitForEndOfFrame();
		// The original is removed one frame later, once the posed replacement is in the scene.
		Destroy(gameObject);	
	}


	public override bool processHit(Ray attackRay, float attackRange, Vector3 direction) {
		if (dying) return false;
		bool hasHit = false;
		DismembermentLocations.Location hitLocation = null;
		Vector3 hitPosition = Vector3.zero;
		// The loop does not stop at a hit. When several colliders are hit, the last one in list
		// order wins, not the nearest.
		foreach(DismembermentLocations.Location target in hitTargets.locations) {
			Collider targetCollider = target.GetCollider();
			RaycastHit info;
			if (targetCollider.Raycast(attackRay,out info,attackRange)) {
				hasHit = true;
				hitLocation = target;	
				hitPosition = info.point;
			}
		}
		if (hasHit) {
			moveScript.Stop();
			moveScript.enabled = false;
			collider.enabled = false;
			// Reaches every component on this object, including ZombieAttack.OnDeath, which
			// releases its attack trigger.
			SendMessage("OnDeath");
			foreach(DismembermentLocations.Location target in hitTargets.locations) {
				Collider targetCollider = target.GetCollider();
				// Removing every location collider stops later rays from hitting this body again.
				Destroy(targetCollider);
			}
			// Set before the coroutine starts, so any further hit returns false at the top.
			dying = true;
			StartCoroutine(deathRoutine(hitPosition,direction,hitLocation));
		}
		return hasHit;
	}
}
