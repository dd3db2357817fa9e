/*
 * Shows a heat gauge that slides in from the left edge when the game starts. It hides during a
 * stalled attack or after death, and slides back when the stall ends. While enabled, Update reads
 * the stall handler's normalised heat every frame and scales the first child vertically by its
 * square. The component starts disabled, and the start and stall handlers switch it on and off, so
 * the fill freezes while a stall hides the gauge.
 */
using UnityEngine;
using System.Collections;

public class ChainsawGauge : MonoBehaviour {
	private Transform fillTrans;
	private Vector3 showPos;
	private Vector3 hidePos;
	
	// Use this for initialization
	void Start () {
		Vector2 size = UICamera.getSize();
		SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
		Vector3 spriteSize = sprite.bounds.size;
		showPos = transform.position;
		showPos.x = -( size.x / 2.0f ) + ( spriteSize.x / 2.0f );
		hidePos = showPos + ( Vector3.left * spriteSize.x );
		transform.position = hidePos;
		
		fillTrans = transform.GetChild(0);
		
		MessagePasser.subscribe( "game-start", OnStart );
		MessagePasser.subscribe( "player-death", OnDeath );
		MessagePasser.subscribe( "attack-stalled", OnStalled );
		MessagePasser.subscribe( "attack-stalled-ended", OnStallEnded );
		
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		float normalH = StallHandler.normalisedHeat;
		// Squaring the heat makes the fill grow slowly at first: heat 0.5 shows a quarter-height
		// fill and 1.0 a full one.
		Vector3 fillScale = new Vector3( 1.0f, normalH * normalH, 1.0f );
		fillTrans.localScale = fillScale;
	}
	
	void OnStart( string messageType, Hashtable args ) {
		enabled = true;
		renderer.enabled = true;
		fillTrans.renderer.enabled = true;
		Hashtable mArgs = new Hashtable();
		mArgs["position"] = showPos;
		mArgs["time"] = 0.5f;
		mArgs["easetype"] = iTween.EaseType.easeOutQuad;
		iTween.MoveTo( gameObject, mArgs );
	}
	
	void OnDeath( string messageType, Hashtable args ) {
		Hashtable mArgs = new Hashtable();
		mArgs["position"] = hidePos;
		mArgs["time"] = 0.5f;
		mArgs["easetype"] = iTween.EaseType.easeInQuad;
		iTween.MoveTo( gameObject, mArgs );
	}
	
	void OnStalled( string messageType, Hashtable args ) {
		enabled = false;
		Hashtable mArgs = new Hashtable();
		mArgs["position"] = hidePos;
		mArgs["time"] = 0.5f;
		mArgs["easetype"] = iTween.EaseType.easeInQuad;
		iTween.MoveTo( gameObject, mArgs );
	}
	
	void OnStallEnded( string messageType, Hashtable args ) {
		enabled = true;
		Hashtable mArgs = new Hashtable();
		mArgs["position"] = showPos;
		mArgs["time"] = 0.5f;
		mArgs["easetype"] = iTween.EaseType.easeOutQuad;
		iTween.MoveTo( gameObject, mArgs );
	}
}
