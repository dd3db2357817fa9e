using UnityEngine;

public class EffectsCamera : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Shifts the camera so the world origin lands at the lower-left screen corner.
		float yOffset = 0.5f; //For a camera with orthographic size 0.5
		float scale = ((float)Screen.width / (float)Screen.height) * yOffset;
		Vector3 foo = transform.position;
		foo.x += scale;
		foo.y += yOffset;
		transform.position = foo;
	}
}
