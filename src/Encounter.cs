/*
 * Data for one encounter, a set of elements that each place an actor on a path at a given time,
 * with an option to mirror the path. It is built empty with a fresh ID or read from a MiniJSON
 * dictionary. ToJSON writes the same keys back so the data round-trips. The constants give the
 * folder path and the Resources path used to find encounter text files.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class Encounter {
	public const string EncounterPath = "Assets/Resources/encounters";
	public const string EncounterResourcePath = "encounters";
	public const string EncounterExtension = ".txt";

	/// <summary>
	/// path refers to an EnemyPath ID; pathFlipped asks for the mirrored version of that path.
	/// </summary>
	public class Element {
		public Guid path;
		public string actor;
		public float time;
		public bool pathFlipped;
	}

	public Guid ID;
	public float difficulty;
	public float frequency;
	public bool flippable = true;
	public List<Element> elements { get; set; }
	public string name { get; set; }

	public Encounter () {
		elements = new List<Element>();
		name = string.Empty;
		ID = Guid.NewGuid();
	}

	/// <summary>
	/// Missing keys leave defaults. ID becomes Guid.Empty, name null, difficulty 0, and flippable
	/// stays true; frequency alone falls back to 1.
	/// </summary>
	public Encounter (IDictionary json) {
		if (json.Contains("name")) {
			name = json["name"] as string;
		}

		if (json.Contains("ID")) {
			string IDString = json["ID"] as string;
			ID = new Guid(IDString);
		}

		if (json.Contains("difficulty")) {
			difficulty = (float) json["difficulty"];
		}

		if (json.Contains("frequency")) {
			frequency = (float) json["frequency"];
		} else {
			frequency = 1;
		}

		if (json.Contains("flippable")) {
			flippable = (bool) json["flippable"];
		}
		
		// Elements start empty, so an encounter without an "elements" key loads with no actors.
		elements = new List<Element>();
		if (json.Contains("elements")) {
			IList jsonElements = json["elements"] as IList;
			foreach (object jsonElement in jsonElements) {
				Element element = new Element();
				IDictionary elementDictionary = jsonElement as IDictionary;
				
				if (elementDictionary.Contains("path")) {
					string pathString = elementDictionary["path"] as string;
					element.path = new Guid(pathString);
				}
				
				if (elementDictionary.Contains("actor")) {
					element.actor = elementDictionary["actor"] as string;
				}
				
				if (elementDictionary.Contains("time")) {
					element.time = (float) elementDictionary["time"];
				}
				
				// The JSON key is "path-flipped", hyphenated, unlike the field name; ToJSON writes
				// the same spelling.
				if (elementDictionary.Contains("path-flipped")) {
					element.pathFlipped = (bool) elementDictionary["path-flipped"];
				}
				
				elements.Add(element);
			}
		}
	}

	/// <summary>
	/// Every field is written, including an empty ID, and IDs become strings so the JSON
	/// constructor can parse them back.
	/// </summary>
	public IDictionary ToJSON () {
		Dictionary<string, object> dict = new Dictionary<string, object>();
		
		dict["name"] = name;
		dict["ID"] = ID.ToString();
		dict["difficulty"] = difficulty;
		dict["frequency"] = frequency;
		dict["flippable"] = flippable;
		
		List<object> savedElements = new List<object>();
		
		foreach (Element element in elements) {
			Dictionary<string, object> savedElement = new Dictionary<string, object>();

			savedElement["path"] = element.path.ToString();
			savedElement["actor"] = element.actor;
			savedElement["time"] = element.time;
			savedElement["path-flipped"] = element.pathFlipped;

			savedElements.Add(savedElement);
		}
		
		dict["elements"] = savedElements;
		
		return dict;
	}
}
