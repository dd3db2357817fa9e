/*
 * Loads every encounter text file from Resources once into a shared list. The first call to
 * getEncounters creates the manager if none exists in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class EncounterManager : MonoBehaviour {

	private static EncounterManager _instance;

	private List<Encounter> encounters;

	private static EncounterManager Instance {
		get {
			// AddComponent runs Awake at once, and Awake sets _instance, so the getter returns a
			// loaded manager.
			if (_instance == null) {
				GameObject singleton = new GameObject("EncounterManager");
				singleton.AddComponent<EncounterManager>();
			}
			
			return _instance;
		}
	}
	
	void Awake () {
		// A second manager destroys itself before loading, so the list is built only once.
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		encounters = new List<Encounter>();
		
		Object[] resources = Resources.LoadAll (Encounter.EncounterResourcePath, typeof(TextAsset));
		foreach (Object encounterText in resources) {
			TextAsset encounterJson = encounterText as TextAsset;
			IDictionary dict = Json.Deserialize(encounterJson.text) as IDictionary;

			// Files that do not parse to a JSON object are logged and skipped.
			if (dict == null)
			{
				Debug.Log("Null json while loading encounter " + encounterJson.name);
				continue;
			}

			Encounter encounter = new Encounter(dict);
			encounters.Add(encounter);
		}

	}

	/// <summary>
	/// Returns the live list, so changes made by a caller are seen by everyone.
	/// </summary>
	public static List<Encounter> getEncounters () {
		return Instance.encounters;
	}
}
