/*
 * Crossfades between a looping menu track and a shuffled game playlist. Start sorts the object's
 * two AudioSources into roles and starts the playlist. Update moves blend toward its target and
 * sets both volumes. Game start jumps straight to the game music, while death or a level load fade
 * back to the menu.
 */
using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour {

	private static MusicPlayer _instance;

	public GUISkin skin;
	public AudioClip[] clips;
	private int currentClip;

	private AudioSource gameSource;
	private AudioSource menuSource;

	private float gameVolume;
	private float menuVolume;

	private float blend;
	private float blendTarget;

	// Use this for initialization
	void Start () {
		// A duplicate player is disabled before it is destroyed, so its Update never runs.
		if (_instance != null) {
			enabled = false;
			Destroy(gameObject);
			return;
		} else {
			DontDestroyOnLoad(gameObject);
			_instance = this;

			MessagePasser.subscribeStatic("game-start", OnGameStart);
			MessagePasser.subscribeStatic("player-death", OnDeath);
		}

		AudioSource[] sources = GetComponents<AudioSource>();
		foreach (AudioSource source in sources) {
			// Roles come from setup: the source with no clip assigned becomes the playlist source
			// and the one with a clip becomes the menu track.
			if (source.clip == null) {
				gameSource = source;
				gameVolume = source.volume;
			} else {
				menuSource = source;
				menuVolume = source.volume;
			}
		}

		Shuffle();
		Play ();
	}

	//Crossfade
	void Update () {
		// Each frame covers 5% of the remaining gap, for example 0, 0.05, 0.0975 going toward 1.
		blend = Mathf.Lerp (blend, blendTarget, 0.05f);
		gameSource.volume = gameVolume * blend;
		menuSource.volume = menuVolume * (1.0f - blend);
		
		// The menu track pauses only at full game blend and resumes whenever the blend drops below
		// it.
		if (blend >= 1.0f) {
			menuSource.Pause ();
		} else {
			if (!menuSource.isPlaying)
				menuSource.Play ();
		}
		
		//mm no gaps
		if (gameSource.isPlaying == false) {
			Next ();
		}
	}

	void OnGameStart (string message, Hashtable args) {
		blendTarget = 1.0f;
		// Setting blend as well as its target switches at once, with no fade-in.
		blend = 1.0f;
		Next ();
	}

	void OnDeath (string message, Hashtable args) {
		blendTarget = 0.0f;
	}
	
	void OnLevelWasLoaded (int level) {
		blendTarget = 0.0f;
	}

	void Shuffle () {
		// A Fisher-Yates shuffle: each slot swaps with a random slot at or after it.
		for (int i = 0; i < clips.Length; i++) {
			int sw = Random.Range(i, clips.Length);
			AudioClip temp = clips[i];
			clips[i] = clips[sw];
			clips[sw] = temp;
		}
	}

	void Play () {
		gameSource.clip = clips[currentClip];
		gameSource.Play ();
	}

	void Next () {
		currentClip++;
		// After the last track the order is reshuffled, so each pass through the playlist is
		// different.
		if (currentClip >= clips.Length) {
			currentClip = 0;
			Shuffle();
		}
		Play();
	}

	void Back () {
		currentClip--;
		if (currentClip < 0) {
			currentClip = clips.Length - 1;
			Shuffle ();
		}
		Play ();
	}
}
