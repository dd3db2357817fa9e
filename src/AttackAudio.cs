/*
 * Crossfades two looping sources, an idle one and an active one, by whether the attack on the same
 * object is in progress, and starts or stops both on game messages.
 */
using UnityEngine;
using System.Collections;

public class AttackAudio : MonoBehaviour {
	AudioSource idleSource;
	AudioSource activeSource;
	AudioSource attackSource;
	AudioSource hitSource;
	AttackDingus dingus;

	float idleBaseVolume;
	float activeBaseVolume;

	float volumeSlider;

	public AudioClip attackHit;

	void Start() {
		dingus = GetComponent<AttackDingus>();

		AudioSource[] sources = GetComponents<AudioSource>();
		foreach(AudioSource source in sources) {
			// A source whose clip name contains "Idle" becomes the idle loop; any other becomes
			// the active loop, so with several others the last one wins.
			if(source.clip.name.Contains("Idle")) {
				idleSource = source;
				idleBaseVolume = source.volume;
			}
			else {
				activeSource = source;
				activeBaseVolume = source.volume;
			}
		}

		MessagePasser.subscribe("game-start", OnGameStart);
		MessagePasser.subscribe("player-death", OnPlayerDeath);
		MessagePasser.subscribe("attack-stalled", OnAttackStall);
		MessagePasser.subscribe("attack-stalled-ended", OnStallEnded);
	}

	void Update() {
		// Moves fast toward the active loop (half the gap per frame) and slowly back (a tenth per
		// frame); at 0.5 both loops play at half their base volume.
		if(dingus.attackInProgress)
			volumeSlider = Mathf.Lerp(volumeSlider, 1f, 0.5f);
		else
			volumeSlider = Mathf.Lerp(volumeSlider, 0f, 0.1f);

		idleSource.volume = (1f - volumeSlider) * idleBaseVolume;
		activeSource.volume = volumeSlider * activeBaseVolume;
	}

	void OnGameStart(string message, Hashtable args) {
		idleSource.Play();
		activeSource.Play();
	}

	void OnPlayerDeath(string message, Hashtable args) {
		idleSource.Stop();
		activeSource.Stop();
	}

	void OnAttackStall(string message, Hashtable args) {
		idleSource.Stop();
		activeSource.Stop();
	}

	void OnStallEnded(string message, Hashtable args) {
		idleSource.Play();
		activeSource.Play();
	}

	public void Attack() {
	}

	public void Hit() {
		AudioStore.Play("chainsaw-hit");
	}
}
