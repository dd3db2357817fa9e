/*
 * At start, gives each configured location's bone a box or sphere collider built from its offset
 * and size, and stores that collider on the location for GetCollider.
 */
using UnityEngine;

public class DismembermentLocations : MonoBehaviour {

	[System.Serializable]
	public class Location {
		public string name;
		public Transform bone;
		public Vector3 size;
		public Vector3 offset;
		public bool useBox;
		public SkinnedMeshRenderer bodyRenderer;
		public GameObject cutoffPrefab;

		/// <summary>
		/// Private, so not serialized; it is null until Start runs.
		/// </summary>
		private Collider collider;

		public Collider GetCollider () { return collider; }
		public void SetCollider (Collider value) { collider = value; }
	}

	public Location[] locations;

	// Use this for initialization
	void Start () {
		foreach (Location loc in locations) {

			Collider c = null;

			if (loc.useBox) {
				BoxCollider bc = loc.bone.gameObject.AddComponent<BoxCollider>();

				bc.center = loc.offset;
				bc.size = loc.size;

				c = bc;
			}
			else {
				SphereCollider sc = loc.bone.gameObject.AddComponent<SphereCollider>();

				sc.center = loc.offset;
				// Spheres use only size.x as radius; size.y and size.z are ignored.
				sc.radius = loc.size.x;

				c = sc;
			}

			loc.SetCollider(c);
		}
	}
}
