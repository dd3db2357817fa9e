/*
 * Keeps a set of blood sprites hidden until the player dies. It then shows them and tweens the
 * whole object upward over two seconds while stretching it vertically by a fifth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BloodBackground : MonoBehaviour {
	private List<SpriteRenderer> sprites;
	
	void Start() {
		Vector2 viewSize = UICamera.getSize();
		sprites = new List<SpriteRenderer>();
		// Passing true includes inactive children, so sprites on disabled objects are also scaled
		// and hidden.
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		foreach( SpriteRenderer sprite in renderers ) {
			sprites.Add( sprite );
			Rect spriteRect = sprite.sprite.rect;
			// The x scale is the view width divided by the sprite's rect width, for example 10 / 5
			// gives 2; the y scale stays 1.
			float scale = viewSize.x / spriteRect.width;
			sprite.transform.localScale = new Vector3( scale, 1, 1 );
		}
		setVisibility( false );
		
		MessagePasser.subscribe( "player-death", doDeath );
	}
	
	private void setVisibility( bool visible ) {
		foreach( Renderer renderer in sprites ) {
			renderer.enabled = visible;
		}
	}
	
	public void doDeath( string message, Hashtable messageArgs ) {
		setVisibility( true );
		Vector2 viewSize = UICamera.getSize();
		Hashtable args = new Hashtable();
		args["position"] = Vector3.up * ( viewSize.y / 2.0f );
		args["time"] = 2;
		args["easetype"] = iTween.EaseType.easeInOutQuad;
		iTween.MoveTo( gameObject, args );
		iTween.ScaleTo( gameObject, new Vector3( 1, 1.2f, 1 ), 2.0f );
	}
}
