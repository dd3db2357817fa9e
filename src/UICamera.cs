/*
 * Records the last awakened UICamera and reports its visible orthographic area; size 5 at
 * 1920x1080 gives about 17.8 by 10.
 */
using UnityEngine;

public class UICamera : MonoBehaviour 
{
	private static UICamera instance;

	private void Awake()
	{
		instance = this;
	}

	public static Vector2 getSize()
	{
		float orthoHeight = instance.camera.orthographicSize * 2;
		float aspect = (float)Screen.width / (float)Screen.height;

		return new Vector2(aspect*orthoHeight, orthoHeight);
	}
}
