// Stand-in for the Unity engine: objects, game objects, components, transforms, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool isAsset;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { if (obj != null) World.pendingDestroy.Add(obj); }
		/// <summary>
		/// Any object or component marks the root of its hierarchy persistent here, while Unity
		/// only keeps root objects alive and warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}
		public static Object Instantiate(Object original) { return World.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, position, rotation); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { T o = (T)Activator.CreateInstance(typeof(T), true); o.isAsset = true; return o; }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool persistent;
		[NonSerialized] internal bool active = true;
		public Transform transform { get; private set; }
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			World.Register(this);
			transform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform?.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) World.WakeTree(this);
			else if (was && !activeInHierarchy) World.SleepTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.isAsset = isAsset;
			components.Add(c);
			if (!isAsset) World.components.Add(c);
			if (World.CanWake(this)) World.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!World.Send(this, method, value, false) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void BroadcastMessage(string method, SendMessageOptions options)
		{
			if (!World.Send(this, method, null, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver on " + name);
		}

		/// <summary>
		/// The name is compared whole, while Unity also accepts a slash-separated path down to a
		/// child. Here such a path matches only an object whose own name holds the slashes.
		/// </summary>
		public static GameObject Find(string name)
		{
			return World.objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		/// <summary>
		/// A plain string comparison, so a tag that is not defined just gives false here, while
		/// Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, null, options); }
		public void BroadcastMessage(string method, SendMessageOptions options) { gameObject.BroadcastMessage(method, options); }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal virtual void OnWake() { }
		internal virtual void Tick() { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool started;
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && !destroyed && gameObject.activeInHierarchy) World.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
		internal bool Running { get { return _enabled && awoken && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)World.Method(GetType(), methodName).Invoke(this, null)); }
		public void StopAllCoroutines() { World.coroutines.ForEach(c => { if (c.owner == this) c.done = true; }); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int frame;
		internal float waitUntil;
		internal bool done;
	}
	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public class Transform : Component
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = pos; rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}

	public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The bounds are dropped, while Unity keeps them in the attribute's min and max fields.
	/// </summary>
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The required type is not stored, and AddComponent here never adds it, while Unity adds the
	/// required component along with the script.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
