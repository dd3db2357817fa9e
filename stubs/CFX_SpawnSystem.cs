// Stands in for the effects pack's pooling spawner (CFX_SpawnSystem).
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem {
	static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject prefab, bool activate) {
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new List<GameObject>();
		pool.RemoveAll(o => o == null);
		GameObject copy = pool.Find(o => !o.activeSelf);
		if (copy == null) {
			copy = (GameObject)Object.Instantiate(prefab);
			pool.Add(copy);
		}
		if (activate) copy.SetActive(true);
		return copy;
	}
}
