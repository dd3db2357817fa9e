/*
 * Plays menu sounds through one persistent AudioSource on the same object, so each call replaces
 * whatever GUI clip is sounding.
 */
using UnityEngine;

public class GUIAudio : MonoBehaviour {

	private static GUIAudio _instance;

	public AudioClip acceptClip;
	public AudioClip cancelClip;
	public AudioClip pickupClip;

	private AudioSource source;

	// Use this for initialization
	void Awake () {
		// A duplicate destroys itself and returns before looking up a source, so the static
		// methods always use the first instance.
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(gameObject);
		// Needs an AudioSource on this object; it is shared by accept, cancel and pickup.
		source = GetComponent<AudioSource>();
	}
	
	public static void PlayAccept () {
		print ("playing");
		_instance.source.clip = _instance.acceptClip;
		_instance.source.Play();
	}

	public static void PlayCancel () {
		_instance.source.clip = _instance.cancelClip;
		_instance.source.Play();
	}

	public static void PlayPickup () {
		_instance.source.clip = _instance.pickupClip;
		_instance.source.Play();
	}
}
