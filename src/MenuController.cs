using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for all menu controllers.
/// Sets up common methods for moving in and out of frame
/// and enables the menu navigation
/// </summary>
public abstract class MenuController : MonoBehaviour 
{
	
	float travelDistance;

	/// <summary>
	/// Registers under the GameObject name, which must be unique among menus.
	/// </summary>
	public void Start() 
	{	
		Vector2 size = UICamera.getSize();
		travelDistance = size.y;
		
		MenuNavigation.Register(this);
		
		// move off screen to the left
		transform.position = Vector3.left * travelDistance;
		
		Debug.Log ("Start: " + name);
	}

	private void Move(Vector3 start, Vector3 end, float time = 1)
	{
		// Stops any running tween and snaps to the start point so moves never overlap.
		iTween.Stop(gameObject);
		
		transform.position = start;
		
		Hashtable hash = new Hashtable();
		
		hash["position"] = end;
		hash["time"] = time;
		hash["easetype"] = iTween.EaseType.easeInOutQuad;
		
		iTween.MoveTo(gameObject, hash);
	}
	
	public void Hide(Vector3 direction, float time = 1)
	{	
		// Always starts from the centre, even if the menu was still moving.
		Move(Vector3.zero, direction * travelDistance, time);
		
		// stop updating
		enabled = false;
	}
	
	public void Show(Vector3 direction, float time = 1)
	{
		// update your position
		enabled = true;
		
		// Enters from the opposite side: with direction down it starts one height above and the
		// menu leaving goes one height below.
		Move(direction * -travelDistance, Vector3.zero, time);
	}
	
	/// <summary>
	/// Called by name through SendMessage from ButtonController.
	/// </summary>
	public abstract void OnButtonPress(string name);
}
