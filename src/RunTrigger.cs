/*
 * Tells any Enemy-tagged collider entering this trigger to handle OnRunTrigger; receivers are
 * optional.
 */
using UnityEngine;

public class RunTrigger : MonoBehaviour {

	void OnTriggerEnter (Collider other) {

		if (other.CompareTag("Enemy")) {
			other.SendMessage("OnRunTrigger", SendMessageOptions.DontRequireReceiver);
		}
	}
}
