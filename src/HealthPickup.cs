/*
 * A pickup that announces itself to the tutorial when created. On collection it adds health, and
 * it destroys itself only if the health tracker accepts the health.
 */
using UnityEngine;
using System.Collections;

public class HealthPickup : Pickup {
	public int healthContent = 1;
	
	void Awake() {
		Hashtable args = new Hashtable();
		args["target"] = transform;
		MessagePasser.send( "tutorial-pickup-health", args );
	}
	
	public override bool OnCollected() {
		bool worked = HealthTracker.AddHealth( healthContent );
		if( worked ) {
			GUIAudio.PlayPickup();
			Destroy( gameObject );
		}
		return worked;
	}
}
