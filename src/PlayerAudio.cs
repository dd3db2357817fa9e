/*
 * Plays a hit sound on every player damage message and, with probability voiceChance, a voice
 * reaction too.
 */
using UnityEngine;
using System.Collections;

public class PlayerAudio : MonoBehaviour {

	public float voiceChance = .5f;

	// Use this for initialization
	void Start () {
		MessagePasser.subscribe("player-damage", OnDamage);
	}

	void OnDamage(string messageType, Hashtable args) {
		AudioStore.Play("player-hit");

		if(Random.value <= voiceChance)
			AudioStore.Play("player-hit-react");
	}
}
