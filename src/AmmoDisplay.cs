/*
 * Slides an ammo counter panel in from the left screen edge while the ammo count is above zero,
 * and back out when it reaches zero or the player dies. Start works out both positions from the UI
 * camera size and the sprite bounds, then parks the panel hidden. Update polls the count every
 * frame, and the showing flag makes sure a tween starts only when the count crosses zero.
 */
using UnityEngine;
using System.Collections;

public class AmmoDisplay : MonoBehaviour {
	private TextMesh			text;
	private Vector3				showPos;
	private Vector3				hidePos;
	private bool				showing;
	
	void Start() {
		text = GetComponentInChildren<TextMesh>();
		text.text = string.Empty;
		
		MessagePasser.subscribe( "player-death", onDeath );
		
		Vector2 size = UICamera.getSize();
		SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
		Vector3 spriteSize = sprite.bounds.size;
		showPos = transform.position;
		showPos.x = -( size.x / 2.0f ) + ( spriteSize.x / 2.0f );
		showPos.y = ( size.y / 2.0f ) - spriteSize.y;
		// The hidden spot is one sprite width further left, so the panel sits just past the left
		// edge.
		hidePos = showPos + ( Vector3.left * spriteSize.x );
		transform.position = hidePos;
	}
	
	void Update() {
		int ammo = AmmoTracker.AmmoCount;
		if( ammo == 0 ) {
			text.text = string.Empty;
			if( showing ) {
				showing = false;
				Hashtable args = new Hashtable();
				args["position"] = hidePos;
				args["time"] = 0.5f;
				args["easetype"] = iTween.EaseType.easeInQuad;
				iTween.MoveTo( gameObject, args );
			}
		} else {
			text.text = string.Empty + ammo;
			if( !showing ) {
				showing = true;
				Hashtable args = new Hashtable();
				args["position"] = showPos;
				args["time"] = 0.5f;
				args["easetype"] = iTween.EaseType.easeOutQuad;
				iTween.MoveTo( gameObject, args );
			}
		}
	}
	
	void onDeath( string message, Hashtable messageArgs ) {
		Hashtable args = new Hashtable();
		args["position"] = hidePos;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeInQuad;
		iTween.MoveTo( gameObject, args );
	}
}
