using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's message bus: a send reaches every subscriber at once, static ones first, in subscription order.
/// Plain subscriptions belong to the scene; static ones survive level loads.
/// </summary>
public class MessagePasser : MonoBehaviour
{
	public delegate void MessageHandler(string message, Hashtable args);
	
	static MessagePasser _instance;
	static MessagePasser _staticInstance;
	
	static MessagePasser Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("MessagePasser").AddComponent<MessagePasser>();
			
			return _instance;
		}
	}
	
	static MessagePasser StaticInstance
	{
		get
		{
			if (_staticInstance == null)
			{
				GameObject go = new GameObject("MessagePasser-Static");
				DontDestroyOnLoad(go);
				_staticInstance = go.AddComponent<MessagePasser>();
			}
			
			return _staticInstance;
		}
	}
	
	Dictionary<string, List<MessageHandler>> subscribers = new Dictionary<string, List<MessageHandler>>();
	
	void Add(string message, MessageHandler handler)
	{
		if (!subscribers.ContainsKey(message))
			subscribers.Add(message, new List<MessageHandler>());
		
		subscribers[message].Add(handler);
	}
	
	public static void subscribe(string message, MessageHandler handler)
	{
		Instance.Add(message, handler);
	}
	
	public static void subscribeStatic(string message, MessageHandler handler)
	{
		StaticInstance.Add(message, handler);
	}
	
	public static void unsubscribe(string message, MessageHandler handler)
	{
		foreach (MessagePasser passer in new MessagePasser[] { _staticInstance, _instance })
			if (passer != null && passer.subscribers.ContainsKey(message))
				passer.subscribers[message].Remove(handler);
	}
	
	public static void send(string message, Hashtable args)
	{
		// Copied first, so handlers may subscribe or unsubscribe while it is delivered.
		List<MessageHandler> handlers = new List<MessageHandler>();
		
		foreach (MessagePasser passer in new MessagePasser[] { _staticInstance, _instance })
			if (passer != null && passer.subscribers.ContainsKey(message))
				handlers.AddRange(passer.subscribers[message]);
		
		foreach (MessageHandler handler in handlers)
			handler(message, args);
	}
}
