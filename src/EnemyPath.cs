/*
 * An enemy path: an ID, a name and an ordered list of points. It loads from and saves to MiniJSON
 * dictionaries, storing each point as an object with x, y and z. The parameterless constructor
 * gives a fresh ID; the JSON constructor keeps the stored ID, or Guid.Empty if there is none.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class EnemyPath {
	
	public const string PathPath = "Assets/Resources/paths";
	public const string PathResourcePath = "paths";
	public const string PathExtension = ".txt";
	public Guid ID;
	/// <summary>
	/// Only the constructors replace the list, but callers can still change its contents.
	/// </summary>
	public List<Vector3> points { get; private set; }
	public string name { get; set; }
	

	public EnemyPath () {
		points = new List<Vector3>();
		name = string.Empty;
		ID = Guid.NewGuid();
	}

	public EnemyPath (IDictionary json) {
		if (json.Contains("name")) {
			name = json["name"] as string;
		}

		if (json.Contains("ID")) {
			string IDString = json["ID"] as string;
			ID = new Guid(IDString);
		}

		points = new List<Vector3>();
		if (json.Contains("points")) {
			// Unlike Encounter, this casts to List<object>, so "points" must arrive as that exact
			// list type.
			List<object> jsonPoints = json["points"] as List<object>;
			foreach (object jsonPoint in jsonPoints) {
				IDictionary point = jsonPoint as IDictionary;
				// A point missing any of x, y or z is dropped without a warning.
				if (point.Contains("x") && point.Contains("y") && point.Contains("z")) {
					float x = (float) point["x"];
					float y = (float) point["y"];
					float z = (float) point["z"];
					points.Add(new Vector3(x, y, z));
				}
			}
		}
	}

	public IDictionary ToJSON () {
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict["name"] = name;
		// An empty ID is left out, so saving a path that had no ID and loading it again gives
		// Guid.Empty once more.
		if (ID != Guid.Empty) {
			dict["ID"] = ID.ToString();
		}

		List<object> savedPoints = new List<object>();
		
		foreach (Vector3 point in points) {
			Dictionary<string, object> formattedPoint = new Dictionary<string, object>();
			formattedPoint.Add("x", point.x);
			formattedPoint.Add("y", point.y);
			formattedPoint.Add("z", point.z);
			
			savedPoints.Add(formattedPoint);
		}

		dict["points"] = savedPoints;

		return dict;
	}
}
