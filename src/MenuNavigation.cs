using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Handles the navigation between menus
/// - keeps a track of a back history
/// </summary>
public class MenuNavigation : MonoBehaviour 
{
	private static MenuNavigation _instance;	
	
	private Dictionary<string, MenuController> menus;
	
	private Stack<MenuController> menuStack;
	
	/// <summary>
	/// Awake runs inside AddComponent, so _instance is set before this getter returns.
	/// </summary>
	private static MenuNavigation Instance
	{
		get 
		{
			if(_instance == null)
				new GameObject ("Menu Navigation", typeof(MenuNavigation));
			
			return _instance;
		}
	}
	
	void Awake()
	{
		// A second instance destroys itself, keeping the first registry.
		if (_instance != null) 
		{
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
		
		menus = new Dictionary<string, MenuController>();
		menuStack = new Stack<MenuController>();
	}
	
	public static void Register(MenuController menu)
	{
		// Dictionary.Add throws on a duplicate menu name.
		Instance.menus.Add(menu.name, menu);
	}
	
	/// <summary>
	/// Pushes without checking history, so visiting a menu twice stacks it twice.
	/// </summary>
	public static void GoTo(string name, Vector3 direction, float time = 1)
	{		
		// remove the current menu
		if (Instance.menuStack.Count > 0)
		{
			MenuController current = Instance.menuStack.Peek();
			if (current != null)
			{
				current.Hide((direction), time);
			}
		}
		
		// Throws KeyNotFoundException for an unregistered name.
		MenuController next = Instance.menus[name];
		
		next.Show(direction, time);
		
		Instance.menuStack.Push(next);
	}
	
	public static void GoTo(string name, float time = 1)
	{
		// default to animating down (like page navigation)
		GoTo(name, Vector3.down, time);
	}
	
	public static void GoBack(Vector3 direction, float time = 1)
	{
		// remove the current menu
		MenuController current = Instance.menuStack.Pop();
		// assumes previous is down
		current.Hide(direction, time);

		// Going back from the only menu leaves nothing shown.
		if (Instance.menuStack.Count > 0)
		{
			MenuController prev = Instance.menuStack.Peek();
		
			prev.Show(direction, time);
		}
	}
	
	public static void GoBack(float time = 1)
	{
		// flip it for going back in general
		GoBack(Vector3.up, time);
	}
	
	public static void ClearStack()
	{
		// Forgets history only; no menu is hidden or moved.
		Instance.menuStack.Clear();
	}
}
