/*
 * Tracks a heat value that rises while an attack is in progress and cools otherwise. When heat
 * reaches stallThreshold it resets, broadcasts the stall to registered behaviours and message
 * subscribers, and spawns the minigame. The single instance exposes heat as a fraction of the
 * threshold for the gauge.
 */
using UnityEngine;

public class StallHandler : MonoBehaviour {
	public GameObject minigamePrefab;
	
	public AttackDingus dingus;
	
	private float currentHeat = 0.0f;
	public float stallThreshold = 6.0f;
	public float heatRate = 1.0f;
	public float cooldownRate = 0.75f;
	
	private static StallHandler _instance = null;
	void Awake() {
		if( _instance != null ) {
			Debug.LogWarning( "Duplicate StallHandler, Awake when one already exists" );
			Destroy( this.gameObject );
			return;
		} else {
			_instance = this;
		}
		BehaviourDisabler.Register("attack-stalled", this);
	}
	
	void FixedUpdate() {
		if( dingus.attackInProgress ) {
			// With the defaults, six seconds of continuous attacking cause a stall, and cooling
			// from just below the threshold takes about eight seconds.
			currentHeat += heatRate * Time.fixedDeltaTime;
			if( currentHeat >= stallThreshold ) {
				currentHeat = 0;
				BehaviourDisabler.Broadcast( "attack-stalled", false );
				MessagePasser.send( "attack-stalled", null );
				Instantiate( minigamePrefab );
			}
		} else {
			currentHeat -= cooldownRate * Time.fixedDeltaTime;
			if( currentHeat < 0 ) {
				currentHeat = 0.0f;
			}
		}
	}
	
	
	public static float normalisedHeat {
		get {
			// With no instance, heat reads as zero.
			if( _instance == null ) {
				return 0.0f;
			}
			return _instance.currentHeat / _instance.stallThreshold;
		}
	}
}
