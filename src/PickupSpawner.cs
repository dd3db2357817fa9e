/*
 * A lazily created singleton that survives scene loads. It loads every GameObject in the pickups
 * resource folder into a lookup by name and instantiates them on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupSpawner : MonoBehaviour {
	private static PickupSpawner _instance;
	private static PickupSpawner Instance
	{
		get
		{
			if( _instance == null ) {
				// Adding the component runs Awake at once, and Awake sets _instance before the
				// getter returns it.
				new GameObject( "PickupSpawner", typeof(PickupSpawner) );
			}
			return _instance;
		}
	}
	
	void Awake() {
		if( _instance != null ) {
			Destroy( this.gameObject );
			return;
		}
		_instance = this;
		DontDestroyOnLoad( this.gameObject );
		pickups = new Dictionary<string, GameObject>();
		names = new List<string>();
		Object[] loaded = Resources.LoadAll( "pickups", typeof(GameObject) );
		foreach( Object obj in loaded ) {
			GameObject pickup = obj as GameObject;
			// Dictionary.Add throws if two loaded prefabs share a name.
			pickups.Add( pickup.name, pickup );
			names.Add( pickup.name );
		}
	}
	
	private Dictionary<string, GameObject> pickups;
	private List<string> names;
	
	public static void Spawn( string name, Vector3 location ) {
		if( name == null ) {
			// A null name picks a random loaded pickup, then spawns it by that name.
			name = Instance.names[Random.Range( 0, Instance.names.Count )];
			Spawn( name, location );
			return;
		}
		if( !Instance.pickups.ContainsKey( name ) ) {
			Debug.LogWarning( "Attempting to spawn missing pickup: " + name );
			return;
		}
		GameObject pickup = Instance.pickups[name];
		Instantiate( pickup, location, Quaternion.identity );
	}
}
