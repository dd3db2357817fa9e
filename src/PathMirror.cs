/*
 * Mirrors path points across a line set by pointA and pointB, using a plane reflection for points
 * past pointB.z and a flip in x for the rest. MirrorPoint can be called before the component's own
 * Awake has run.
 */
using UnityEngine;

public class PathMirror : MonoBehaviour {

	private static PathMirror _instance;
	public Vector3 pointA;
	public Vector3 pointB;
	private Plane plane;

	void Awake () {
		_instance = this;
		// The third point lies straight above pointA, so the plane is vertical and contains both
		// points.
		plane = new Plane(pointA, pointB, pointA + Vector3.up * 4);
	}

	public static Vector3 MirrorPoint (Vector3 input) { 
		// Finds the object named "PathMirror" and calls Awake by hand so the plane exists before
		// first use.
		if (_instance == null) {
			GameObject singleton = GameObject.Find("PathMirror");
			_instance = singleton.GetComponent<PathMirror>();
			_instance.Awake();
		}

		if (input.z > _instance.pointB.z) {
			float distanceToPlane = _instance.plane.GetDistanceToPoint(input);

			// A standard reflection: input minus twice its signed distance along the plane normal.
			Vector3 output = input - (_instance.plane.normal * distanceToPlane * 2);
			return output;
		} else {
			// Reflects x about pointB.x. For example, with pointB.x = 1 and x = 3, the result is 3
			// + (-2)*2 = -1.
			float difference = (_instance.pointB.x - input.x);
			input.x += difference * 2;
			return input;
		}
	}
}
