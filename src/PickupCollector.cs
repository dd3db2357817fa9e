/*
 * Turns taps into pickup collection once the game starts. A tap casts a ray only against the
 * Pickup layer, and the tap counts as handled only if a pickup script on the hit object accepts
 * collection.
 */
using UnityEngine;

public class PickupCollector : MonoBehaviour {
	public float pickupRange = 100.0f;
	
	void Awake() {
		TapDetector.Subscribe(OnTap, 80);
		enabled = false;
		BehaviourDisabler.Register("game-start", this);
	}
	
	bool OnTap( Vector2 location ) {
		if( !enabled ) return false;
		// Scales the tap location by screen height to get the screen pixel point for the ray.
		location *= Screen.height;
		Ray ray = Camera.main.ScreenPointToRay( location );
		RaycastHit hitInfo;
		bool hit = Physics.Raycast( ray, out hitInfo, pickupRange, 1 << LayerMask.NameToLayer( "Pickup" ) );
		if( hit ) {
			Pickup pickup = hitInfo.transform.GetComponent<Pickup>();
			if( pickup != null ) {
				hit = pickup.OnCollected();
			} else {
				Debug.LogWarning( "Collected pickup with no pickup script attached" );
				hit = false;
			}
		}
		return hit;
	}
}
