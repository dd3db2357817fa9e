using UnityEngine;

/// <summary>
/// Used to abstract aware touch and mouse input
/// </summary> 
public class InputAbstract
{
	/// <summary>
	/// Gets the touch input as an output in range 0 - 1
	/// </summary>
	public static Vector2? getTouch(bool instantaneous = false)
	{
		// Stays null when neither mouse nor touch is down.
		Vector2? output = null;
		
		// anything BUT mouse down, only less responsive not instant
		if (Input.GetMouseButton(0))
		{
			// return normalised mouse coords -> convert to normalised output
			output = (Vector2)Input.mousePosition;
			
			// Instantaneous mode reports only the frame the press began.
			if (instantaneous)
			{
				if (!Input.GetMouseButtonDown(0))
				{
					output = null;
				}
			}
		}
		
		// Checked after the mouse, so a touch overrides the mouse when both are present.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			// return normalised touch coords -> to normalised output
			output = touch.position;
			
			if (instantaneous)
			{
				if (touch.phase != TouchPhase.Began)
				{
					output = null;
				}
			}
		}
		
		// normalise the input
		if (output.HasValue)
		{
			Vector2 final = output.Value;
			
			// Both axes use the height, so y spans 0 to 1 but x spans 0 to width/height, e.g. up
			// to 1.78 at 1920x1080.
			final.x /= Screen.height;
			final.y /= Screen.height;
			
			output = final;
		}
	
		return output;
	}
}
