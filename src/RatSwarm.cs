/*
 * Draws an enemy as a swarm of animated sprites, each under its own pivot scattered on a flat
 * disc. sprites and pivots are parallel lists that never shrink; currentCount counts the live
 * leading entries, since each removal takes the highest live index and spawns a ragdoll in its
 * place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RatSwarm : MonoBehaviour {

	public int swarmCount = 6;
	public int ratsPerHit = 2;
	public float scale = 0.1f;

	public GameObject spritePrefab;
	public GameObject deathPrefab;

	private Transform trans;
	private SphereCollider coll;

	private List<GameObject> sprites;
	private List<GameObject> pivots;

	private int currentCount;

	private bool verticalMovement;

	void Awake () {
		trans = transform;
		coll = collider as SphereCollider;

		// Collider radius matches the scatter radius: 0.1 × 6 = 0.6 with the defaults.
		coll.radius = scale * swarmCount;

		currentCount = swarmCount;
		sprites = new List<GameObject>();
		pivots = new List<GameObject>();
		
		for (int i = 0; i < swarmCount; i++) {
			GameObject spriteObj = Instantiate(spritePrefab) as GameObject;
			Transform spriteTrans = spriteObj.transform;
			sprites.Add (spriteObj);

			GameObject pivot = new GameObject("pivot");
			Transform pivotTrans = pivot.transform;
			pivotTrans.parent = trans;
			pivots.Add (pivot);

			spriteTrans.parent = pivotTrans;
			spriteTrans.localPosition = Vector3.zero;
			Vector3 pos = new Vector3();
			// insideUnitCircle yields x and y in the disc; y is moved into z so pivots lie on the
			// local XZ plane.
			pos = Random.insideUnitCircle * scale * swarmCount;
			pos.z = pos.y;
			pos.y = 0;
			pivotTrans.localPosition = pos;

			Animator animator = spriteObj.GetComponent<Animator>();
			// Random.Range with int bounds excludes 2, so about half the sprites get the bound
			// state at speed 1, the rest run at speed 2.
			bool bounding = Random.Range (0, 2) == 0;
			animator.SetBool("bound", bounding);

			if (bounding) {
				animator.speed = 1;
			}
			else {
				animator.speed = 2;
			}
		}
	}

	public void SwitchToAttack () {
		verticalMovement = true;
		for (int i = 0; i < currentCount; i++) {
			iTween.Stop(sprites[i]);
			iTween.Stop(pivots[i]);

			Vector3 pos = new Vector3();
			// Attack pulls pivots into a disc 0.75 times as wide, 0.45 with defaults, over half a
			// second.
			pos = Random.insideUnitCircle * scale * swarmCount * 0.75f;
			pos.z = pos.y;
			pos.y = 0;

			Hashtable args = new Hashtable();
			args["position"] = pos;
			args["time"] = 0.5f;
			args["islocal"] = true;

			iTween.MoveTo(pivots[i], args);

			sprites[i].transform.localRotation = Quaternion.Euler (0, 180, 0);

			Animator animator = sprites[i].GetComponent<Animator>();
			animator.SetBool("attack", true);
			animator.speed = 1;

			sprites[i].layer = LayerMask.NameToLayer("3DOverlay");
		}
	}

	public bool RemoveSprite () {
		print ("removing sprite. current count: " + currentCount);
		// Decrement first, so with 6 sprites the first call removes index 5 and returns true; the
		// sixth removes index 0 and returns false.
		currentCount--;

		deathRoutine(currentCount);

		if (currentCount <= 0) {
			
			enabled = false;
			Destroy(gameObject);
			return false;
		}

		return true;
	}

	void deathRoutine (int index) {
		GameObject sprite = sprites[index];
		GameObject pivot = pivots[index];
		
		print ("Spawned ragdoll");
		GameObject ragdoll = Instantiate(deathPrefab) as GameObject;
		ragdoll.transform.position = pivot.transform.position;
		ragdoll.transform.rotation = sprite.transform.rotation;
		ragdoll.transform.localScale = sprite.transform.localScale;

		Rigidbody[] rigs = ragdoll.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rig in rigs) {
			rig.AddForce((Random.insideUnitSphere * 0.25f + Vector3.forward) * 2, ForceMode.Impulse);
			rig.AddTorque(Random.insideUnitSphere * 1, ForceMode.Impulse);
		}

		Renderer ragdollRenderer = ragdoll.GetComponentInChildren<Renderer>();
		Renderer rendererToCopy = sprite.GetComponentInChildren<Renderer>();

		ragdollRenderer.sharedMaterial = rendererToCopy.sharedMaterial;

		iTween.Stop(sprite);
		iTween.Stop(pivot);
		// Destroying the pivot also destroys the sprite parented under it.
		Destroy (pivot);
	}
}
