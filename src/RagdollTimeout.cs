/*
 * After waitTime seconds, broadcasts OnTriggerParticles down the hierarchy, disables the colliders
 * on it and its active children, optionally tweens the object one unit down, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class RagdollTimeout : MonoBehaviour {

	public float waitTime = 3.5f;
	public bool forceSinking = false;
	
	void Start () {
		StartCoroutine(DeathRoutine());
	}

	IEnumerator DeathRoutine () {
		yield return new WaitForSeconds(waitTime);

		BroadcastMessage("OnTriggerParticles", SendMessageOptions.DontRequireReceiver);

		Collider[] colliders = GetComponentsInChildren<Collider>();
			
		foreach (Collider col in colliders) {
			col.enabled = false;
		}

		if (forceSinking) {
			Hashtable args = new Hashtable();
			args["position"] = transform.position - (Vector3.up * 1);
			args["time"] = 1;
			args["easetype"] = iTween.EaseType.easeInQuad;

			iTween.MoveTo(gameObject, args);
		}

		// Destruction follows one second later, 4.5 seconds after Start by default.
		yield return new WaitForSeconds(1);

		Destroy(gameObject);
	}
}
