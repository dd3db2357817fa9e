/*
 * An asset listing dismemberment prefabs. ClosestDismemberment picks the entry whose direction
 * lines up best, in either sign, with the hit direction. It skips entries whose exclusion strings
 * appear in the lowercased location name. It returns null when every entry is excluded or there
 * are none.
 */
using UnityEngine;

public class DismemberData : ScriptableObject {

	[System.Serializable]
	public class Entry {
		[HideInInspector]
		public string name;

		public GameObject prefab;
		public Vector2 direction;
		public string[] excludedLocations;
	}

	public Entry[] entries;

	public Entry ClosestDismemberment (Vector3 direction, string locationName) {
		string targetName = locationName.ToLower();
		
		float bestScore = -1;
		Entry bestMatch = null;
		
		foreach (Entry entry in entries) {
			bool skip = false;
			foreach (string excludedLocation in entry.excludedLocations) {
				// The location name is lowercased but the exclusion strings are not, so only
				// lowercase exclusions can match.
				if (targetName.Contains(excludedLocation)) {
					skip = true;
					break;
				}
			}
			
			if (skip) continue;
			
			// The Vector2 direction gets z = 0. For example, a hit (0,1,0) scores 0 against (1,0)
			// and 1 against (0,-1), so the second entry wins; on a tie the earlier entry is kept.
			float score = Mathf.Abs(Vector3.Dot(direction, entry.direction));
			
			if (score > bestScore) {
				bestScore = score;
				bestMatch = entry;
			}
		}
		
		return bestMatch;
	}
}
