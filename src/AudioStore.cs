/*
 * A persistent singleton that maps sound names to sets of clips. Play adds one AudioSource per
 * entry on that entry's first use, then plays a random clip from the set. GetClip returns a random
 * clip without playing it. Because each entry has a single source, playing the same name again
 * cuts off its previous sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioStore : MonoBehaviour {

	private static AudioStore _instance;
	
	[System.Serializable]
	public class Entry {
		public string name;
		
		[Range(0, 1)]
		public float volume;
		public AudioClip[] clips;

		[System.NonSerialized]
		public AudioSource source;
	}

	public Entry[] entries;

	private Dictionary<string, Entry> lookup;

	// Use this for initialization
	void Awake () {
		// A second store destroys itself, so the first store's lookup and its lazily added sources
		// stay in use.
		if (_instance != null) {
			Destroy(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
			lookup = new Dictionary<string, Entry>(entries.Length);

			foreach (Entry e in entries) {
				// When names repeat, the first entry is kept and later ones are ignored.
				if (lookup.ContainsKey(e.name)) {
					Debug.LogWarning("Duplicate AudioStore entry name: " + e.name);
				} else {
					lookup.Add(e.name, e);
				}
			}
		}
	}
	
	public static void Play (string name) {
		
		if (!_instance.lookup.ContainsKey(name)) {
			Debug.LogWarning("AudioStore entry not found: " + name);
			return;
		}
		
		Entry entry = _instance.lookup[name];

		// The source is created once and then reused, so its volume and non-looping setting are
		// set only here.
		if (entry.source == null) {
			entry.source = _instance.gameObject.AddComponent<AudioSource>();
			entry.source.volume = entry.volume;
			entry.source.loop = false;
		}

		// The integer Random.Range excludes its upper bound, so any clip index from 0 to Length-1
		// can be picked.
		int variation = Random.Range(0, entry.clips.Length);

		entry.source.clip = entry.clips[variation];
		entry.source.Play();
	}

	public static AudioClip GetClip (string name) {
		if (!_instance.lookup.ContainsKey(name)) {
			Debug.LogWarning("AudioStore entry not found: " + name);
			return null;
		}
		
		Entry entry = _instance.lookup[name];
		int variation = Random.Range(0, entry.clips.Length);

		return entry.clips[variation];
	}
}
