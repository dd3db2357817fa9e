using UnityEngine;

/// <summary>
/// Displays the current build on screen so that we know what we're looking at in testing
/// </summary>
public class BuildDisplay : MonoBehaviour 
{
	void Start()
	{
		// only on dev versions
		if (!BuildInfo.IsDevelopment)
		{
			Destroy(gameObject);
			return;
		}
		
		// Build stays -1 when no valid file was read, so the label is left hidden.
		if (BuildInfo.Build < 0)
		{
			return;
		}
		
		GUIText gt = GetComponent<GUIText>();
		gt.enabled = true;
		gt.text = string.Format("Build {0}, {1}", BuildInfo.Build, BuildInfo.Branch);
	}
}
