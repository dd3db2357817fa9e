using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Offers the point where a press begins to the subscribers, highest priority first (equal ones in
/// subscription order), until one takes it. Disabled subscribers are asked too.
/// </summary>
public class TapDetector : MonoBehaviour
{
	public delegate bool TapHandler(Vector2 location);
	
	static TapDetector _instance;
	public static TapDetector Instance
	{
		get
		{
			if (_instance == null)
				new GameObject("TapDetector", typeof(TapDetector));
			
			return _instance;
		}
	}
	
	List<KeyValuePair<int, TapHandler>> subscribers;
	
	void Awake()
	{
		_instance = this;
		
		subscribers = new List<KeyValuePair<int, TapHandler>>();
	}
	
	public static void Subscribe(TapHandler handler, int priority)
	{
		List<KeyValuePair<int, TapHandler>> subs = Instance.subscribers;
		
		int index = subs.FindIndex(s => s.Key < priority);
		subs.Insert(index < 0 ? subs.Count : index, new KeyValuePair<int, TapHandler>(priority, handler));
	}
	
	public static void Unsubscribe(TapHandler handler)
	{
		Instance.subscribers.RemoveAll(s => s.Value == handler);
	}
	
	void Update()
	{
		Vector2? touch = InputAbstract.getTouch(true);
		
		if (!touch.HasValue)
			return;
		
		// A copy, so handlers may unsubscribe while asked.
		foreach (KeyValuePair<int, TapHandler> s in subscribers.ToArray())
		{
			if (s.Value(touch.Value))
				return;
		}
	}
}
