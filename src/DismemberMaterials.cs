/*
 * Keeps one scene-wide set of materials cloned from a base material, one per part name, and
 * returns them by name through the static get. The first instance's Awake registers itself, reads
 * min and scale vectors from JSON text, and fills the cache; later instances destroy their
 * GameObject. Without an instance, the getter creates a bare one, whose empty cache makes get
 * return null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class DismemberMaterials : MonoBehaviour {
	
	private static DismemberMaterials _instance;

	public TextAsset adjustmentData;
	public Material baseMaterial;
	public string[] names;
	public Vector3[] origins;
	public Vector3[] radii;

	private Dictionary<string, Material> cache;

	private Vector3 adjustmentMin;
	private Vector3 adjustmentScale;

	private static DismemberMaterials Instance {
		get {
			if (_instance == null) {
				Debug.LogWarning("Accessing dismemberment materials without one already in scene");

				new GameObject("Dismember Materials", typeof(DismemberMaterials));
			}

			return _instance;
		}
	}

	// Use this for initialization
	void Awake () {
		if (_instance != null) {
			Debug.LogWarning("Creating dismemberment materials with one already in scene");
			Destroy(gameObject);
			return;
		}
		_instance = this;
		cache = new Dictionary<string, Material>();

		if (baseMaterial == null) {
			Debug.LogWarning("No base material for dismemberment materials");
			return;
		}

		if (adjustmentData == null) {
			Debug.LogWarning("No adjustment data for dismemberment materials");
			return;
		}

		string jsonString = adjustmentData.text;

		IDictionary values = Json.Deserialize(jsonString) as IDictionary;
		IDictionary minData = values["min"] as IDictionary;
		IDictionary scaleData = values["scale"] as IDictionary;

		adjustmentMin = new Vector3(
			(float) minData["x"],
			(float) minData["y"],
			(float) minData["z"]
		);

		adjustmentScale = new Vector3(
			(float) scaleData["x"],
			(float) scaleData["y"],
			(float) scaleData["z"]
		);


		// names, origins and radii are parallel arrays, so origins and radii need at least
		// names.Length entries; a duplicate name makes Add throw.
		for (int i = 0; i < names.Length; i++) {
			Material mat = new Material(baseMaterial);
			cache.Add(names[i], mat);

			Vector4 matOrigin = origins[i];
			Vector4 matRad = radii[i];

			// Radii are stored inverted, so (2, 0.5, 4) becomes (0.5, 2, 0.25).
			matRad.x = 1 / matRad.x;
			matRad.y = 1 / matRad.y;
			matRad.z = 1 / matRad.z;

			mat.SetVector("_Origin", matOrigin);
			mat.SetVector("_Radius", matRad);
		}
	}

	public static Material get(string name) {
		if (Instance.cache.ContainsKey(name))
			return Instance.cache[name];
		else
			return null;
	}
}
