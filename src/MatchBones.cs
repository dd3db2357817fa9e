/*
 * Inspector list pairing string keys with bone Transforms; it has no behaviour.
 */
using UnityEngine;

public class MatchBones : MonoBehaviour {

	[System.Serializable]
	public class Entry {
		public string key;
		public Transform bone;
	}

	public Entry[] entries;
}
