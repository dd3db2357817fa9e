/*
 * Launches count copies of a projectile prefab from one point, each with a random velocity that
 * leans upward and is scaled by strength.
 */
using UnityEngine;

public class SplatterLauncher : MonoBehaviour {
	public GameObject projectilePrefab;
	public float strength = 2.0f;
	public int count = 5;
	
	public void Launch( Vector3 location ) {
		for( int i = 0; i < count; i++ ) {
			GameObject projectile = Instantiate( projectilePrefab, location, Quaternion.identity ) as GameObject;
			projectile.rigidbody.velocity = ( Random.insideUnitSphere + Vector3.up * 0.5f ) * strength;
		}
	}
}
