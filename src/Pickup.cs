/*
 * Base for collectable items: it bobs each pickup around its base height and sways its rotation
 * back and forth.
 */
using UnityEngine;

public abstract class Pickup : MonoBehaviour {
	public float baseHeight = 0.5f;
	
	private float movementTimer = 0.0f;
	
	void Update() {
		movementTimer += Time.deltaTime;
		Vector3 newPosition = transform.position;
		// Bobs between 0.5 and 1.5 times baseHeight; with the default 0.5 that is 0.25 to 0.75.
		newPosition.y = baseHeight + ( Mathf.Sin( movementTimer ) * baseHeight * 0.5f );
		transform.localPosition = newPosition;
		float rotation = Mathf.Cos( movementTimer ) * 30;
		transform.localRotation = Quaternion.AngleAxis( rotation, Vector3.up );

	}
	
	public abstract bool OnCollected();
}
