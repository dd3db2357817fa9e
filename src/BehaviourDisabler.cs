using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Disables and enables behaviours on command
/// - unsure if it works on nested gameobjects
/// </summary>
public class BehaviourDisabler : MonoBehaviour 
{
	static BehaviourDisabler _instance;	
	/// <summary>
	/// Awake runs inside AddComponent, so _instance is set before this getter returns.
	/// </summary>
	public static BehaviourDisabler Instance
	{
		get 
		{
			if(_instance == null)
				new GameObject ("BehaviourDisabler", typeof(BehaviourDisabler));
			
			return _instance;
		}
	}
	
	Dictionary<string, List<Behaviour>> subscribers;
	
	void Awake()
	{
		_instance = this;
		
		subscribers = new Dictionary<string, List<Behaviour>>();
	}
	
	/// <summary>
	/// No duplicate check and no removal: registering twice toggles the target twice, and destroyed
	/// targets stay listed.
	/// </summary>
	public static void Register(string channel, Behaviour target)
	{
		Dictionary<string, List<Behaviour>> subs = Instance.subscribers;
		
		// set up a subscriber list if it doesn't exist
		if (!subs.ContainsKey(channel))
		{
			subs.Add(channel, new List<Behaviour> ());
		}
		
		subs[channel].Add(target);
	}
	
	/// <summary>
	/// Enables/Disables all registered behaviours
	/// </summary>
	public static void Broadcast(string channel, bool state)
	{
		Dictionary<string, List<Behaviour>> subs = Instance.subscribers;
		
		// An unknown channel is a no-op.
		if (!subs.ContainsKey(channel))
		{
			return;
		}
		
		foreach (Behaviour a in subs[channel])
		{
			// Destroyed behaviours compare equal to null in Unity and are skipped.
			if (a != null)
			a.enabled = state;
		}
	}
}
