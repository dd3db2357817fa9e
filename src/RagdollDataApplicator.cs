/*
 * Pairs a RagdollData asset with an Inspector-set array of Transforms.
 */
using UnityEngine;

public class RagdollDataApplicator : MonoBehaviour {

	public RagdollData data;
	public Transform[] matchBones;
}
