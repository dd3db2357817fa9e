/*
 * On an OnTriggerParticles message, places a pooled particle object at this position, with y set
 * to 0 when forceOnGround is set.
 */
using UnityEngine;

public class ParticleTrigger : MonoBehaviour {
	public GameObject particlesPrefab;
	public bool forceOnGround = true;
	
	void OnTriggerParticles() {
		if( particlesPrefab != null ) {
			GameObject particles = CFX_SpawnSystem.GetNextObject( particlesPrefab, true );
			Vector3 position = transform.position;
			if( forceOnGround ) {
				position.y = 0;
			}
			particles.transform.position = position;
		}
	}
}
