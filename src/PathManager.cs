/*
 * Loads every path text file from Resources into a dictionary keyed by the path ID string. getPath
 * returns the stored points. The first request for a flipped path builds it through PathMirror and
 * caches it, so later requests reuse the same list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PathManager : MonoBehaviour {

	private static PathManager _instance;

	/// <summary>
	/// Keys are Guid strings from EnemyPath.ID. Both dictionaries hold shared lists, not copies.
	/// </summary>
	private Dictionary<string, List<Vector3>> pathLookup;
	private Dictionary<string, List<Vector3>> flipCache;


	private static PathManager Instance {
		get {
			if (_instance == null) {
				GameObject singleton = new GameObject("PathManager");
				singleton.AddComponent<PathManager>();
			}

			return _instance;
		}
	}
		

	void Awake () {
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(gameObject);

		pathLookup = new Dictionary<string, List<Vector3>>();
		flipCache = new Dictionary<string, List<Vector3>>();

		
		// No type filter is passed, so every asset in the folder is cast as a TextAsset.
		object[] resources = Resources.LoadAll (EnemyPath.PathResourcePath);
		foreach (object pathText in resources) {
			TextAsset pathJson = pathText as TextAsset;
			IDictionary dict = Json.Deserialize(pathJson.text) as IDictionary;

			if (dict == null)
			{
				Debug.Log("Null json while loading path " + pathJson.name);
				continue;
			}

			EnemyPath path = new EnemyPath(dict);

			// Two path files with the same ID make Add throw.
			pathLookup.Add(path.ID.ToString(), path.points);
		}
	}

	/// <summary>
	/// An unknown ID makes the dictionary indexer throw KeyNotFoundException. Because returned
	/// lists are shared, callers must not modify them.
	/// </summary>
	public static List<Vector3> getPath (Guid ID, bool flipped) {
		string key = ID.ToString();

		if (flipped) {
			if (Instance.flipCache.ContainsKey(key)) {
				return Instance.flipCache[key];
			} else {
				List<Vector3> basePath = Instance.pathLookup[key];
				List<Vector3> flippedPath = new List<Vector3>();
				foreach (Vector3 point in basePath) {
					// Mirroring is done only once per ID; the result is cached below.
					Vector3 newPoint = PathMirror.MirrorPoint(point);
					flippedPath.Add (newPoint);
				}

				Instance.flipCache.Add(key, flippedPath);
				return flippedPath;
			}
		} else {
			return Instance.pathLookup[key];
		}
	}
}
