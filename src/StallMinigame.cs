/*
 * Runs a pull-to-restart minigame. On creation it parents itself to the main camera, plays the
 * stall sound, shakes and slides into view, and turns on its input loop only when that slide
 * finishes. Each long enough drag of the starter counts as one pull. After requiredPulls pulls, or
 * on player death, it broadcasts that the stall ended, announces it, slides back down and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class StallMinigame : MonoBehaviour {
	public AudioClip		stallAudio;
	public AudioClip		pullAudio;
	public AudioClip		restartAudio;

	public int				requiredPulls = 2;
	public float			pullDistance = 0.5f;
	
	private Transform		trans;
	private Vector3			showingPos;
	private Vector3			hiddenPos;
	
	private SphereCollider	starterCollider;
	private Transform		starterTransform;
	private Vector3			starterBasePos;
	
	private int				currentPulls;
	private Vector2?		pullStart;
	private Vector2?		lastTouch;
	private float			touchDistance;
	
	void Awake() {
		trans = transform;
		showingPos = trans.position;
		// The spawn position is used from here on as a local position under the camera, with the
		// hidden spot four units below it.
		hiddenPos = showingPos + Vector3.down * 4.0f;
		trans.parent = Camera.main.transform;
		trans.localPosition = hiddenPos;
		starterCollider = GetComponentInChildren<SphereCollider>();
		starterTransform = starterCollider.transform;
		
		AudioSource.PlayClipAtPoint( stallAudio, Vector3.zero );
		iTween.ShakeRotation( this.gameObject, Vector3.one * 2.0f, 1.0f );
		Hashtable args = new Hashtable();
		args["position"] = showingPos;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeOutQuad;
		args["islocal"] = true;
		args["oncomplete"] = "OnStartMoveComplete";
		iTween.MoveTo( this.gameObject, args );
		
		// Input stays off until OnStartMoveComplete, so touches during the slide-in are ignored.
		enabled = false;
		
		MessagePasser.subscribe( "player-death", OnPlayerDeath );
	}
	
	void OnStartMoveComplete() {
		// The starter's rest position is read only after the slide ends, because it moves with the
		// panel.
		starterBasePos = starterTransform.position;
		enabled = true;
		Hashtable args = new Hashtable();
		args["target"] = starterTransform;
		MessagePasser.send( "tutorial-stall", args );
	}
	
	void FixedUpdate() {
		// With no pull active, a touch starts one only if its ray hits the starter collider within
		// five units.
		if( pullStart == null ) {
			Vector2? touch = InputAbstract.getTouch( true );
			if( touch != null ) {
				Ray touchRay = Camera.main.ScreenPointToRay( touch.Value * Screen.height );
				Debug.DrawRay( touchRay.origin, touchRay.direction * 5.0f, Color.cyan, 0.5f );
				RaycastHit starterHit;
				if( starterCollider.Raycast( touchRay, out starterHit, 5.0f ) ) {
					pullStart = touch;
					// Keeping the starter's distance from the ray origin keeps the dragged starter
					// at that depth along later touch rays.
					touchDistance = ( starterTransform.position - touchRay.origin ).magnitude;
				}
			}
			lastTouch = touch;
		} else {
			Vector2? touch = InputAbstract.getTouch( false );
			if( touch == null ) {
				// Releasing before the threshold cancels the pull and snaps the starter back.
				pullStart = null;
				starterTransform.position = starterBasePos;
			} else {
				Ray touchRay = Camera.main.ScreenPointToRay( touch.Value * Screen.height );
				starterTransform.position = touchRay.origin + ( touchRay.direction * touchDistance );
				// Touch values are in units of screen height, so pullDistance is a fraction of it:
				// 0.5 on a 1080-pixel-high screen needs a 540-pixel drag.
				if( ( touch.Value - pullStart.Value ).sqrMagnitude >= ( pullDistance * pullDistance ) ) {
					iTween.ShakeRotation( this.gameObject, Vector3.one * 5.0f, 0.5f );
					AudioSource.PlayClipAtPoint( pullAudio, Vector3.zero );
					currentPulls++;
					if( currentPulls >= requiredPulls ) {
						CompleteMinigame( false );
					}
					// Clearing pullStart means the next pull must begin with a fresh hit on the
					// starter.
					pullStart = null;
					starterTransform.position = starterBasePos;
				}
			}
			lastTouch = touch;
		}
	}
	
	/// <summary>
	/// Passing true, as on player death, skips the tutorial completion message.
	/// </summary>
	void CompleteMinigame( bool disableTutorial ) {
		// Completes once: a death during the slide-out must not repeat it.
		MessagePasser.unsubscribe( "player-death", OnPlayerDeath );
		enabled = false;
		BehaviourDisabler.Broadcast( "attack-stalled", true );
		MessagePasser.send( "attack-stalled-ended", null );
		AudioSource.PlayClipAtPoint( restartAudio, Vector3.zero );
		Hashtable args = new Hashtable();
		// Slides back to the hidden spot; OnEndMoveComplete then destroys the object.
		args["position"] = showingPos + Vector3.down * 4.0f;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeInQuad;
		args["islocal"] = true;
		args["oncomplete"] = "OnEndMoveComplete";
		iTween.MoveTo( gameObject, args );
		if( !disableTutorial ) {
			MessagePasser.send( "tutorial-stall-complete", null );
		}
	}
	
	void OnEndMoveComplete() {
		MessagePasser.unsubscribe( "player-death", OnPlayerDeath );
		Destroy( gameObject );
	}
	
	void OnPlayerDeath( string messageType, Hashtable args ) {
		if( this == null || this.gameObject == null ) {
			// we're already gone
			return;
		}
		CompleteMinigame( true );
	}
}
