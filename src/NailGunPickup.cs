/*
 * A pickup that announces itself to the tutorial when created. On collection it adds ammo, and it
 * destroys itself only if the ammo tracker accepts the ammo.
 */
using UnityEngine;
using System.Collections;

public class NailGunPickup : Pickup {
	public int ammoContent = 10;
	
	void Awake() {
		Hashtable args = new Hashtable();
		args["target"] = transform;
		MessagePasser.send( "tutorial-pickup-nails", args );
	}
	
	public override bool OnCollected() {
		bool worked = AmmoTracker.AddAmmo( ammoContent );
		if( worked ) {
			GUIAudio.PlayPickup();
			Destroy( gameObject );
		}
		return worked;
	}
}
