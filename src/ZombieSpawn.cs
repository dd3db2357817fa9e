/*
 * Schedules enemy encounters over a run. Update advances a scaled clock, and each time the spawn
 * interval passes it starts a coroutine that picks one encounter and spawns its elements on their
 * timed offsets along named paths. The pick tries the next due forced encounter first, then the
 * fixed opening list, then a frequency-weighted choice among encounters sorted by difficulty,
 * driven by elapsed time plus a slow oscillation and a random fuzz. Spawn intervals shrink and
 * actor tempo rises linearly with the clock. The component starts disabled, registers with the
 * game-start and pause behaviour groups, and stops all encounters on player death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieSpawn : MonoBehaviour {
	[System.Serializable]
	public class ForcedEncounter {
		public string encounter;
		public int time;
	}
	public string[] startEncounters = new string[]{};
	public ForcedEncounter[] forcedEncounters;
	/// <summary>
	/// Index of the next forced encounter in the time-sorted array; it advances once that encounter
	/// falls due, whether or not its name is found.
	/// </summary>
	private int forcedEncounterIndex = 0;
	public float spawnRadius = 4.0f;
	public float timeScale = 1.0f;
	public float startSpawnTime = 7.0f;
	public float endSpawnTime = 4.0f;
	public float timeToReachEndSpawnTime = 4.0f * 60.0f;
	
	public float startTempo = 1.0f;
	public float endTempo = 3.0f;
	public float timeToReachEndTempo = 10.0f * 60.0f;
	
	public float timeToMaximumDifficulty = 6.0f * 60.0f;
	public float difficultyFuzz = 0.05f;
	public float difficultyOscilationRange = 0.2f;
	public float difficultyOscilationTime = 20.0f;
	private float spawnGlobalTimer = 0.0f;
	private float currentSpawnTime = 0.0f;
	private float spawnTimer = 0.0f;
	private float spawnTempo;
	
	private List<Encounter> encounters;
	private float totalEncounterFrequency;

	/// <summary>
	/// Position in startEncounters; it becomes null once the list runs out, which skips that stage
	/// from then on.
	/// </summary>
	private int? startEncounterIndex = 0;





	// Use this for initialization
	void Start () {
		currentSpawnTime = startSpawnTime;
		// Starting the timer at a full interval makes the first encounter begin on the first
		// update after the component is enabled.
		spawnTimer = currentSpawnTime;
		encounters = EncounterManager.getEncounters();
		encounters.Sort( delegate(Encounter x, Encounter y) {
			return x.difficulty.CompareTo( y.difficulty );
		} );
		// Sorting forced encounters by time means only the one at forcedEncounterIndex needs
		// checking.
		System.Array.Sort( forcedEncounters, delegate(ForcedEncounter x, ForcedEncounter y) {
			return x.time.CompareTo( y.time );
		} );
		if( encounters.Count == 0 ) {
			Debug.LogWarning( "WARNING: Loaded no encounters" );
		}
		totalEncounterFrequency = 0.0f;
		foreach( Encounter encounter in encounters ) {
			totalEncounterFrequency += encounter.frequency;
		}
		MessagePasser.subscribe( "player-death", onDeath );
		BehaviourDisabler.Register("pause", this);
		BehaviourDisabler.Register("game-start", this);
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		spawnGlobalTimer += Time.deltaTime * timeScale;
		spawnTimer += Time.deltaTime * timeScale;
		if( spawnTimer >= currentSpawnTime ) {
			float endTimeRatio = Mathf.Clamp01( spawnGlobalTimer / timeToReachEndSpawnTime );
			// A linear blend of the start and end intervals: with the defaults, at 120 s the ratio
			// is 0.5 and the interval is 5.5 s, reaching 4 s at 240 s.
			currentSpawnTime = ( endSpawnTime * endTimeRatio ) + ( startSpawnTime * ( 1.0f - endTimeRatio ) );
			// Subtracting instead of zeroing carries any overshoot into the next interval.
			spawnTimer -= currentSpawnTime;
			if( encounters.Count > 0 ) {
				// Each encounter runs in its own coroutine, so encounters can overlap.
				StartCoroutine( EncounterRoutine() );
			}
		}
	}
	
	void onDeath( string message, Hashtable args ) {
		enabled = false;
		// Stopping all coroutines also cuts short encounters that are still spawning their
		// elements.
		StopAllCoroutines();
	}
	
	IEnumerator EncounterRoutine() {
		Encounter encounter = null;
		// First, check whether there are any forced encounters
		if( forcedEncounterIndex < forcedEncounters.Length ) {
			ForcedEncounter next = forcedEncounters[forcedEncounterIndex];
			// Only the earliest pending forced encounter is checked on each spawn, so two that are
			// due together run on successive spawns.
			if( spawnGlobalTimer >= next.time ) {
				string encounterName = next.encounter;
				foreach( Encounter testingEncounter in encounters ) {
					if( testingEncounter.name == encounterName ) {
						encounter = testingEncounter;
						break;
					}
				}
				if( encounter == null ) {
					Debug.Log( "Failed to find forced encounter: " + encounterName );
				}
				forcedEncounterIndex++;
			}
		}
		// Next, check if there are any special starting encounters
		if( (encounter == null) && ( startEncounterIndex != null ) ) {
			if( startEncounterIndex < startEncounters.Length ) {
				string encounterName = startEncounters[startEncounterIndex.Value];
				foreach( Encounter testingEncounter in encounters ) {
					if( testingEncounter.name == encounterName ) {
						encounter = testingEncounter;
						break;
					}
				}
				if( startEncounterIndex != null ) {
					startEncounterIndex = startEncounterIndex + 1;
				}
				if( encounter == null ) {
					Debug.Log( "Failed to find starting encounter: " + encounterName );
				}
			} else {
				startEncounterIndex = null;
			}
		}
		// Otherwise pick a random encounter, weighted by current difficulty
		if( encounter == null ) {
			float maxOffset = difficultyOscilationRange + difficultyFuzz;
			float maxRange = 1.0f - ( maxOffset * 2.0f );
			// baseIndex climbs from maxOffset at time zero to 1 - maxOffset at
			// timeToMaximumDifficulty, leaving room for the offsets; with the defaults that is
			// 0.25 rising to 0.75, and it keeps rising after that.
			float baseIndex = maxOffset + ( ( spawnGlobalTimer / timeToMaximumDifficulty ) * maxRange );
			float oscilationTime = Mathf.PingPong( spawnGlobalTimer, difficultyOscilationTime ) / difficultyOscilationTime;
			// PingPong goes from 0 to 1 over one period and back over the next, and SmoothStep
			// eases this into a swing of plus or minus difficultyOscilationRange, 0.2 by default.
			float oscilationOffset = Mathf.SmoothStep( -1, 1, oscilationTime ) * difficultyOscilationRange;
			float fuzzOffset = Mathf.SmoothStep( -1, 1, Random.value ) * difficultyFuzz;
			
			float index = baseIndex + oscilationOffset + fuzzOffset;
			// Maps the index onto the total frequency and walks from the easiest encounter,
			// subtracting frequencies. For example, frequencies 1, 1 and 2 with index 0.4 give
			// 1.6, which leaves 0.6 and then -0.4, so the second encounter is picked. An index
			// past 1 lands on the hardest.
			float frequencyIndex = index * totalEncounterFrequency;
			int currentIndex = 0;
			while( (frequencyIndex > 0.0f) && ( currentIndex < encounters.Count ) ) {
				encounter = encounters[currentIndex++];
				frequencyIndex -= encounter.frequency;
			}
		}
		bool flipEncounters = false;
		if( encounter.flippable && ( Random.Range(0,2) == 0 ) ) {
			flipEncounters = true;
		}
		Debug.Log( "Starting encounter: " + encounter.name );
		// Elements are sorted in place by their time offset so the loop can spawn them in order.
		encounter.elements.Sort( delegate(Encounter.Element x, Encounter.Element y) {
			return x.time.CompareTo( y.time );
		} );
		float currentTime = 0.0f;
		int elementIndex = 0;
		while( elementIndex < encounter.elements.Count ) {
			Encounter.Element element = encounter.elements[elementIndex];
			// At most one element spawns per frame, so elements with equal times come out on
			// consecutive frames.
			if( element.time <= currentTime ) {
				SpawnElement( element, flipEncounters );
				elementIndex++;
			}
			// This local time advances by raw frame time, not by the timeScale-adjusted clock.
			currentTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		yield break;
	}
	
	void SpawnElement( Encounter.Element element, bool flip ) {
		// The path is flipped when exactly one of the element's flag and the encounter's random
		// flip is set.
		List<Vector3> path = PathManager.getPath( element.path, element.pathFlipped != flip );
		Vector3 location = path[0];
		GameObject actor = ActorManager.getActor( element.actor );
		GameObject instance = Instantiate( actor, location, Quaternion.identity ) as GameObject;
		ActorMovement movement = instance.GetComponent<ActorMovement>();
		movement.StartPath( path );
		// Each actor gets a random size multiplier between 0.9 and 1.1.
		Vector3 instanceScale = instance.transform.localScale * Random.Range( 0.9f, 1.1f );
		instance.transform.localScale = instanceScale;
		float endTimeRatio = Mathf.Clamp01( ( spawnGlobalTimer / timeToReachEndTempo ) );
		// Tempo rises linearly from startTempo to endTempo; with the defaults it is 2 at 300 s and
		// 3 from 600 s on.
		float thisTempo = Mathf.Lerp( startTempo, endTempo, endTimeRatio );
		instance.SendMessage( "SetTempo", thisTempo, SendMessageOptions.DontRequireReceiver );
	}
}
