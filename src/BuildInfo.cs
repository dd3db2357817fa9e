using UnityEngine;

using MiniJSON;

using System.Collections.Generic;

/// <summary>
/// Build information holder
/// To be loaded from a JSON file
/// By default sets the build to "unknown"
/// </summary>
public class BuildInfo : MonoBehaviour 
{
	/// <summary>
	/// Resources path without extension.
	/// </summary>
	public const string BuildInfoFile = "buildinfo";
	
	// the current branch 
	public static string Branch { get; protected set; }	
	// the current build
	public static int Build { get; protected set; }
	
	// various utilities
	public static bool IsDevelopment { get { return Branch == "Unknown" || Branch == "development"; } }
	public static bool IsDemo { get { return Branch == "demo"; } }
	public static bool IsRelease { get { return Branch == "release"; } }
	public static bool IsMaster 	{ get { return Branch == "master"; } }
	
	/// <summary>
	/// Defaults are set first, so any early return leaves "Unknown" and -1.
	/// </summary>
	public void Awake()
	{
		bool valid = true;
		
		Branch = "Unknown";
		Build = -1;
		
		// Parse into locals and publish only if both fields pass, so a half-valid file never mixes
		// with the defaults.
		string newBranch = Branch;
		int newBuild = Build;
		
		// Returns null when no text asset of that name is in a Resources folder.
		TextAsset textFile = Resources.Load<TextAsset>(BuildInfoFile);
		
		if (textFile == null)
		{
			Debug.LogError("BuildInfo - could not find build file: " + BuildInfoFile);
			return;
		}
		
		string json = textFile.text;
		
		Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(json);
		
		if (data == null)
		{
			Debug.LogError("BuildInfo - could not parse build file: " + BuildInfoFile);
			return;
		}
		
		// check key data existing
		if (!data.ContainsKey("branch"))
		{
			valid = false;
			Debug.LogError("BuildInfo - Could not find branch info in JSON");
		}
		// check key data type
		else if (data["branch"] is string)
		{
			newBranch = data["branch"] as string;
		}
		else
		{
			Debug.LogError("BuildInfo - branch info isn't a string");
			valid = false;
		}
		// check key data existing
		if (!data.ContainsKey("build"))
		{
			valid = false;
			Debug.LogError("BuildInfo - Could not find build number in JSON");
		}
		// check key data type
		else if (data["build"] is float)
		{
			// do a conversion, keep it integer.
			newBuild = Mathf.FloorToInt((float)data["build"]);	
		}
		else
		{
			// Only a boxed float passes the check above; any other numeric type the parser
			// produced ends here, and its type is logged.
			Debug.Log (data["build"].GetType().ToString());
			Debug.LogError("Buildinfo - build info isn't a number");
			valid = false;
		}
		
		// A float build is floored, e.g. 12.7 becomes 12.
		if (valid)
		{
			Debug.Log("Build Information: " + newBranch + " build: " + newBuild);
			Build = newBuild;
			Branch = newBranch;
		}
		else
		{
			Debug.LogError("Buildinfo - invalid build file");	
		}
	}
}
