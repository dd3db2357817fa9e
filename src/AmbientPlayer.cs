/*
 * Plays pooled positional sounds, but each named entry only sounds on every triggerLimit-th
 * request. Awake builds the name lookup and gives each entry its own set of persistent AudioSource
 * objects. Trigger counts calls per entry. When the count reaches the limit, it moves the entry's
 * next source, taken in round-robin order, to the requested position and plays a random clip
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbientPlayer : MonoBehaviour {

	private static AmbientPlayer _instance;
	
	/// <summary>
	/// Designer-set fields are serialized; the NonSerialized fields are runtime state that Awake
	/// creates and Trigger advances.
	/// </summary>
	[System.Serializable]
	public class Entry {
		public string name;
		/// <summary>
		/// Number of AudioSources made for this entry, which caps how many of its sounds can
		/// overlap.
		/// </summary>
		public int channels = 3;
		
		[Range(0, 1)]
		public float volume;
		public AudioClip[] clips;

		[System.NonSerialized]
		public int triggerCount;

		[System.NonSerialized]
		public int currentSource;

		[System.NonSerialized]
		public AudioSource[] sources;

		[System.NonSerialized]
		public Transform[] sourceLocations;
	}
	
	public Entry[] entries;
	
	private Dictionary<string, Entry> lookup;
	
	public int triggerLimit = 8;
	
	// Use this for initialization
	void Awake () {
		// A second player destroys itself, so the first one's lookup and sources stay in use
		// across scene loads.
		if (_instance != null) {
			Destroy(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
			lookup = new Dictionary<string, Entry>(entries.Length);
			
			foreach (Entry e in entries) {
				// When names repeat, the first entry wins and a later duplicate gets no sources at
				// all.
				if (lookup.ContainsKey(e.name)) {
					Debug.LogWarning("Duplicate AmbientPlayer entry name: " + e.name);
				} else {
					lookup.Add (e.name, e);
					e.sources = new AudioSource[e.channels];
					e.sourceLocations = new Transform[e.channels];
					
					for (int i = 0; i < e.channels; i++) {
						GameObject source = new GameObject("AmbientSource " + e.name + i, typeof(AudioSource));
						DontDestroyOnLoad(source);
						e.sourceLocations[i] = source.transform;
						e.sources[i] = source.GetComponent<AudioSource>();
						e.sources[i].volume = e.volume;
					}
				}
			}
		}
	}
	
	public static void Trigger (string name, Vector3 location) {
		
		if (!_instance.lookup.ContainsKey(name)) {
			Debug.LogWarning("AmbientPlayer entry not found: " + name);
			return;
		}

		Entry entry = _instance.lookup[name];

		entry.triggerCount++;

		// With triggerLimit 8, calls 1 to 7 only count and the 8th plays and resets to 0; a limit
		// of 1 or less plays on every call.
		if (entry.triggerCount >= _instance.triggerLimit) {
			entry.triggerCount = 0;
			
			int variation = Random.Range(0, entry.clips.Length);

			entry.sourceLocations[entry.currentSource].position = location;
			entry.sources[entry.currentSource].clip = entry.clips[variation];
			entry.sources[entry.currentSource].Play();

			// With 3 channels the sources cycle 0, 1, 2, 0, so the fourth sound restarts the first
			// source with a new clip.
			entry.currentSource++;
			if (entry.currentSource >= entry.channels) {
				entry.currentSource = 0;
			}
		}
	}
}
