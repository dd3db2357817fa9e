/*
 * Builds once per process a table from each listed material's name to that material plus one copy
 * per matching texture, then returns a random entry on request.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class TextureManager : MonoBehaviour {

	public Material[] materials;
	public Texture[] textures;

	Dictionary<string, List<Material>> lookup;

	static TextureManager _instance;

	// Use this for initialization
	void Awake () {
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// Make a master material lookup
		lookup = new Dictionary<string, List<Material>>();
		foreach(Material material in materials) {
			List<Material> master = new List<Material>();
			master.Add(material);
			lookup.Add(material.name, master);
		}

		// Begin organizing the variations
		foreach(Texture texture in textures) {
			// \D* takes the leading non-digit run, so Skin3 maps to Skin; it can match empty, so
			// Success always holds and the lookup check catches the rest.
			Match result = Regex.Match(texture.name, @"\D*");
			if(!result.Success) {
				print("Failed to match pattern for texture name: " + texture.name);
				continue;
			}
			string materialName = result.Value;
			if(!lookup.ContainsKey(materialName)) {
				print("Failed to find material for texture: " + texture.name);
				continue;
			}
			List<Material> variations = lookup[materialName];
			// Each variation copies the master, keeping every setting but the main texture.
			Material variation = new Material(variations[0]);
			variation.mainTexture = texture;
			variations.Add(variation);
		}
	}

	public static Material GetMaterialVariation(string materialName) {
		if(!_instance.lookup.ContainsKey(materialName)) {
			print("No variations found for material named: " + materialName);
			return null;
		}
		List<Material> variations = _instance.lookup[materialName];
		// The master itself is a choice, so with two textures it returns a third of the time.
		int randIndex = Random.Range(0, variations.Count);
		return variations[randIndex];
	}
}
