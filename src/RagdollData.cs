/*
 * Asset describing a ragdoll: per-bone entries with path strings, size, offset and axis, plus
 * named match-bone paths and a total mass defaulting to 20.
 */
using UnityEngine;

public class RagdollData : ScriptableObject {

	[System.Serializable]
	public class Entry {
		public string name;

		[TransformPath]
		public string bone;

		[TransformPath]
		public string connected;

		public Vector3 size;
		public Vector3 offset;
		public byte axis;
	}

	[System.Serializable]
	public class MatchBone {
		public string name;
		[TransformPath]
		public string bone;
	}

	public Entry[] entries;
	public MatchBone[] matchBones;
	public float totalMass = 20;
}
