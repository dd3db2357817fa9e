/*
 * In development builds, shows a clickable toggle for a static cheat flag and destroys itself when
 * the game starts, first adding 100 ammo if the flag is on. In other builds it destroys itself at
 * once.
 */
using UnityEngine;
using System.Collections;

public class CheatMode : MonoBehaviour {
	public static bool on = false;
	
	private TextMesh text;
	
	void Start() {
		if (!BuildInfo.IsDevelopment) {
			Destroy(gameObject);
			return;
		}

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer renderer in renderers ) {
			renderer.enabled = true;
		}
		
		text = GetComponentInChildren<TextMesh>();
		if( on ) {
			text.text = "Cheats On";
		} else {
			text.text = "Cheats Off";
		}
		
		MessagePasser.subscribe( "game-start", OnGameStart );
	}
	
	void OnMouseDown() {
		on = !on;
		if( on ) {
			text.text = "Cheats On";
		} else {
			text.text = "Cheats Off";
		}
	}
	
	void OnGameStart( string message, Hashtable args ) {
		if( on ) {
			AmmoTracker.AddAmmo(100);
		}
		Destroy( this.gameObject );
	}
}
