/*
 * On a collision, places new particles just off the hit surface, facing along the surface normal.
 * It then removes its rigidbody, stops its own child particle systems and destroys itself one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class SplatterProjectile : MonoBehaviour {
	public GameObject particlesPrefab;
	public float offsetDistance = 0.01f;
	
	void OnCollisionEnter( Collision data ) {
		ContactPoint contact = data.contacts[0];
		GameObject particles = Instantiate( particlesPrefab ) as GameObject;
		particles.transform.position = contact.point + contact.normal * this.offsetDistance;
		particles.transform.rotation = Quaternion.LookRotation( contact.normal );
		Destroy( rigidbody );
		StartCoroutine( EndRoutine() );
	}
	
	IEnumerator EndRoutine() {
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem particle in particles ) {
			particle.Stop();
		}
		yield return new WaitForSeconds(1.0f);
		Destroy( gameObject );
	}
}
