/*
 * Holds one Inspector-assigned Transform reference, BaseTransform, and has no behaviour.
 */
using UnityEngine;

public class DismemberedPart : MonoBehaviour {

	public Transform BaseTransform;
}
