/*
 * Keeps one persistent instance that loads every asset under the actors resources folder and
 * returns them by object name. The instance creates itself on first access, and any later copy
 * destroys itself in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorManager : MonoBehaviour {

	public const string ActorEditorPath = "Assets/Resources/actors";
	public const string ActorResourcePath = "actors";

	static ActorManager _instance;
	Dictionary<string, GameObject> actorLookup;

	static ActorManager Instance {
		get {
			if(_instance == null)
				new GameObject("ActorManager", typeof(ActorManager));

			return _instance;
		}
	}

	void Awake() {
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// Build the actor lookup dictionary
		actorLookup = new Dictionary<string, GameObject>();
		Object[] actors = Resources.LoadAll(ActorResourcePath);
		foreach(Object actor in actors) {
			GameObject gObject = actor as GameObject;
			// Dictionary.Add throws if two loaded assets share a name.
			actorLookup.Add(gObject.name, gObject);
		}
	}

	public static GameObject getActor(string name) {
		if(!Instance.actorLookup.ContainsKey(name)) {
			Debug.LogWarning("Unable to retrieve actor: " + name);
			return null;
		}
		return Instance.actorLookup[name];
	}
}
