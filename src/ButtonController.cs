using UnityEngine;

/// <summary>
/// Custom button controller that reports back to the main controller
/// </summary>
public class ButtonController : MonoBehaviour 
{	
	GameObject menuRoot;
	
	Sprite sprite;
		
	Transform trans;
		
	void Start() 
	{
		trans = transform;
		
		// Ends with menuRoot set to the topmost ancestor, which receives OnButtonPress with this
		// object's name.
		for (Transform t = transform; t != null; t = t.parent)
			menuRoot = t.gameObject;
		
		TapDetector.Subscribe(OnTap, 0);
		
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		sprite = sr.sprite;
	}
		
	bool OnTap(Vector2 location)
	{
		// convert normalised location into world space
		Vector2 size = UICamera.getSize();
		// Scale height-normalised input into UI units, then move the origin to the centre: with
		// size (16, 10), a tap at (0.8, 0.5) becomes (0, 0).
		Vector3 worldLocation = location * size.y;
		
		worldLocation.x -= size.x /2;
		worldLocation.y -= size.y /2;
		
		// Relative to the button, matching the sprite's local bounds; rotation and scale are not
		// applied.
		worldLocation -= trans.position;
		
		if(sprite.bounds.Contains(worldLocation))
		{
			menuRoot.SendMessage("OnButtonPress", name);
			return true;
		}
		
		return false;
	}
}
