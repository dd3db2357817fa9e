/*
 * ApplyRagdoll copies ragdoll physics from a prefab onto this object's own hierarchy, matching
 * transforms by name. MakeMap flattens the prefab into a name-to-GameObject map, cached in the
 * static lookup under this GameObject's name, so every object with the same name reuses the first
 * map built. ApplyToTransform then walks the live hierarchy, adding a Rigidbody, capsule, box
 * collider and character joint wherever the prefab's same-named object has one.
 */
using UnityEngine;
using System.Collections.Generic;

public class RagdollController : MonoBehaviour {

	public GameObject ragdollPrefab;

	private static Dictionary<string, Dictionary<string, GameObject>> lookup;

	public void ApplyRagdoll () {

		if (lookup == null) {
			lookup = new Dictionary<string, Dictionary<string, GameObject>>();
		}

		if (!lookup.ContainsKey(name)) {
			Dictionary<string, GameObject> partMap = new Dictionary<string, GameObject>();
			MakeMap(ragdollPrefab.transform, partMap);
			lookup[name] = partMap;
		}

		// bodyMap is fresh per call and collects the Rigidbodies added during this walk, for joint
		// wiring.
		Dictionary<string, GameObject> map = lookup[name];
		Dictionary<string, Rigidbody> bodyMap = new Dictionary<string, Rigidbody>();
		ApplyToTransform(transform, map, bodyMap);
	}

	private void ApplyToTransform (Transform target, Dictionary<string, GameObject> map, Dictionary<string, Rigidbody> bodyMap) {
		if (map.ContainsKey(target.name)) {

			GameObject copy = map[target.name];

			Rigidbody prefabBody = copy.GetComponent<Rigidbody>();
			if (prefabBody != null) {
				Rigidbody targetBody = target.gameObject.AddComponent<Rigidbody>();
				// Only mass is copied; other Rigidbody settings keep their defaults.
				targetBody.mass = prefabBody.mass;

				bodyMap[target.name] = targetBody;
			}

			CapsuleCollider prefabCapsule = copy.GetComponent<CapsuleCollider>();
			if (prefabCapsule != null) {
				CapsuleCollider targetCapsule = target.gameObject.AddComponent<CapsuleCollider>();
				targetCapsule.center = prefabCapsule.center;
				targetCapsule.height = prefabCapsule.height;
				targetCapsule.radius = prefabCapsule.radius;
				targetCapsule.direction = prefabCapsule.direction;
			}

			BoxCollider prefabBox = copy.GetComponent<BoxCollider>();
			if (prefabBox != null) {
				BoxCollider targetBox = target.gameObject.AddComponent<BoxCollider>();
				targetBox.center = prefabBox.center;
				targetBox.size = prefabBox.size;
			}

			CharacterJoint prefabJoint = copy.GetComponent<CharacterJoint>();
			if (prefabJoint != null) {
				CharacterJoint targetJoint = target.gameObject.AddComponent<CharacterJoint>();
				targetJoint.anchor = prefabJoint.anchor;
				targetJoint.connectedAnchor = prefabJoint.connectedAnchor;
				targetJoint.axis = prefabJoint.axis;
				targetJoint.swingAxis = prefabJoint.swingAxis;

				if (prefabJoint.connectedBody != null) {
					string connectedName = prefabJoint.connectedBody.name;

					// The walk is depth-first, parent before children, so a joint finds its
					// connected body only if that name was visited earlier, such as a parent bone;
					// otherwise connectedBody stays unset.
					if (bodyMap.ContainsKey(connectedName)) {
						
						targetJoint.connectedBody = bodyMap[connectedName];
					}
				}
			}
		}

		int count = target.childCount;
		for (int i = 0; i < count; i++) {
			Transform child = target.GetChild(i);
			ApplyToTransform( child, map, bodyMap);
		}
	}

	private void MakeMap (Transform target, Dictionary<string, GameObject> map) {
		// Duplicate names overwrite: the last one visited wins.
		map[target.name] = target.gameObject;

		int count = target.childCount;
		for (int i = 0; i < count; i++) {
			Transform child = target.GetChild(i);
			MakeMap( child, map);
		}
	}
}
