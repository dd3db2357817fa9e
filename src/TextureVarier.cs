/*
 * Swaps this renderer's shared material for a random variation at start, keeping it when none
 * exists.
 */
using UnityEngine;

public class TextureVarier : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Material material = renderer.sharedMaterial;

		Material varMat = TextureManager.GetMaterialVariation(material.name);
		if(varMat != null)
			renderer.sharedMaterial = varMat;
	}
}
