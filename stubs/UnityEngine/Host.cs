// Stand-in for the Unity engine: the world, the frame loop, scenes, Instantiate, and the host side that the start and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;
		public static string ResourcesFolder;
		public static bool QuitRequested { get; internal set; }

		/// <summary>A fresh world; Random starts from the seed, so a run can be played again.</summary>
		public static void Reset(int seed = 0)
		{
			foreach (GameObject go in World.objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
			World.objects.Clear(); World.components.Clear(); World.coroutines.Clear();
			World.pendingDestroy.Clear(); World.toWake.Clear(); World.scenes.Clear(); World.resources.Clear(); World.layers.Clear();
			World.pendingLevel = null; World.frame = 0; World.fixedClock = 0; World.triggerPairs.Clear(); World.collisionPairs.Clear(); Physics.ignored.Clear();
			Time.timeScale = 1; Time.time = 0; Time.realtimeSinceStartup = 0; Time.deltaTime = 0;
			PlayerPrefs.values.Clear(); Input.Reset(); QuitRequested = false; Random.InitState(seed);
		}
		public static void SetScreen(int width, int height) { UnityEngine.Screen.width = width; UnityEngine.Screen.height = height; }
		public static void NameLayer(int index, string name) { World.layers[index] = name; }
		public static void RegisterScene(string name, Action build) { World.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterResource(string folder, Object asset)
		{
			if (!World.resources.ContainsKey(folder)) World.resources[folder] = new List<Object>();
			World.resources[folder].Add(asset);
		}
		public static GameObject Prefab(Func<GameObject> make)
		{
			World.assetMode++;
			try { return make(); } finally { World.assetMode--; }
		}

		public static void Frame() { World.Frame(); }
		public static void Wait(float seconds) { for (float t = 0; t < seconds - 0.001f; t += FrameTime) World.Frame(); }
		public static void Press(Vector2 pixel) { Input.held = true; Input.mousePosition = pixel; }
		public static void Move(Vector2 pixel) { Input.mousePosition = pixel; }
		public static void Release() { Input.held = false; }
		public static void Key(KeyCode key) { Input.keys.Add(key); }

		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			List<Camera> cams = World.Live<Camera>().Where(c => c.Running).OrderBy(c => c.depth).ToList();
			foreach (Component c in World.components.ToArray())
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
				string text = null;
				if (c is Renderer && ((Renderer)c).enabled)
				{
					TextMesh tm = c.GetComponent<TextMesh>();
					text = tm != null ? "\"" + tm.text + "\"" : c.GetType().Name;
				}
				else if (c is GUIText && ((GUIText)c).Running) text = "\"" + ((GUIText)c).text + "\"";
				else if (c is ParticleSystem && ((ParticleSystem)c).enableEmission && ((ParticleSystem)c).IsAlive(false)) text = "particles";
				if (text == null) continue;
				Vector3 p;
				if (c is GUIText) p = new Vector3(c.transform.position.x * UnityEngine.Screen.width, c.transform.position.y * UnityEngine.Screen.height, 1);
				else
				{
					Camera cam = cams.LastOrDefault(k => (k.cullingMask & (1 << c.gameObject.layer)) != 0);
					if (cam == null) continue;
					p = cam.WorldToScreenPoint(c.transform.position);
				}
				bool off = p.z < 0 || p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height;
				sb.AppendLine(Path(c.transform) + " " + text + (p.z < 0 ? "" : " @ " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y)) + (off ? " off-screen" : ""));
			}
			foreach (AudioSource s in World.Live<AudioSource>())
				if (s.isPlaying && s.gameObject.activeInHierarchy) sb.AppendLine("sound " + s.clip.name + " (" + s.name + ") volume " + s.volume.ToString("0.00"));
			return sb.ToString();
		}
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
	}

	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<GameObject> toWake = new List<GameObject>();
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
		internal static Dictionary<int, string> layers = new Dictionary<int, string>();
		internal static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(), collisionPairs = new HashSet<(Collider, Collider)>();
		internal static string pendingLevel;
		internal static int frame, assetMode, holdWake;
		internal static bool loading, inEndOfFrame;
		internal static double fixedClock;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<T> Live<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

		internal static void Register(GameObject go)
		{
			if (assetMode > 0) { go.isAsset = true; return; }
			objects.Add(go);
			if (loading) toWake.Add(go);
		}
		internal static bool CanWake(GameObject go) { return !go.isAsset && !loading && holdWake == 0 && go.activeInHierarchy; }

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			c.OnWake();
			if (c is MonoBehaviour) Call(c, "Awake", null);
			if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Call(c, "OnEnable", null);
		}
		internal static void WakeTree(GameObject go)
		{
			if (!CanWake(go)) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!c.awoken) Wake(c);
				else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}
		internal static void SleepTree(GameObject go)
		{
			foreach (Component c in go.components)
			{
				if (c is Behaviour && ((Behaviour)c).enabled && c.awoken) Call(c, "OnDisable", null);
				coroutines.ForEach(k => { if (k.owner == c) k.done = true; });
			}
			foreach (Transform child in go.transform.children) if (child.gameObject.active) SleepTree(child.gameObject);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}
		internal static bool Call(Component c, string name, object arg, bool hasArg = false)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg || arg != null ? Convert(arg, ps[0].ParameterType) : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		static object Convert(object arg, Type to)
		{
			if (arg == null || to.IsInstanceOfType(arg)) return arg;
			return System.Convert.ChangeType(arg, to);
		}
		internal static bool Send(GameObject go, string name, object arg, bool children)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) found |= Call(c, name, arg, arg != null);
			if (children) foreach (Transform t in go.transform.children.ToArray()) found |= Send(t.gameObject, name, arg, true);
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext()) { co.done = true; return; }
			object y = co.waitFor = co.routine.Current;
			co.frame = y is WaitForEndOfFrame && !inEndOfFrame ? frame : frame + 1;
			if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
		}
		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && ready(co)) Step(co);
			coroutines.RemoveAll(c => c.done);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			holdWake++;
			GameObject root = Shell(source, null, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			holdWake--;
			root.name = source.name + "(Clone)";
			if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
			if (CanWake(root)) WakeTree(root);
			return original is GameObject ? root : (Object)map[original];
		}
		static GameObject Shell(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) if (!child.destroyed) Shell(child.gameObject, go.transform, map);
			return go;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!f.IsPublic && t.Assembly != typeof(World).Assembly) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (from is Transform) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out object mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array src = (Array)v, dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			if (v is IList && t.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) dst.Add(CopyValue(o, map));
				return dst;
			}
			if (t.IsSerializable && t.Assembly != typeof(World).Assembly)
			{
				object dst = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (!f.IsNotSerialized) f.SetValue(dst, CopyValue(f.GetValue(v), map));
				return dst;
			}
			return v;
		}

		static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.destroyed = true;
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				Transform p = go.transform._parent;
				if (p != null) p.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is Transform && !c.gameObject.destroyed) { DestroyNow(c.gameObject); return; }
				// Only OnDisable runs on destruction; OnDestroy is never called here, whereas
				// Unity calls it on each MonoBehaviour of an object that had been active.
				if (c is Behaviour && ((Behaviour)c).Running) Call(c, "OnDisable", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
				coroutines.ForEach(k => { if (k.owner == c) k.done = true; });
			}
			else o.destroyed = true;
		}

		internal static void Frame()
		{
			frame++;
			// Every frame lasts exactly Host.FrameTime (0.02 s) times timeScale, not a measured
			// time as in Unity; since fixedDeltaTime is also 0.02, timeScale 1 gives exactly one
			// FixedUpdate step per frame and timeScale 0.5 gives one step every second frame.
			Time.deltaTime = Host.FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Advances by the fixed, unscaled frame time instead of the wall clock that Unity
			// reads.
			Time.realtimeSinceStartup += Host.FrameTime;
			Input.BeginFrame();
			if (Input.GetMouseButtonDown(0)) Physics.MouseDown(Input.mousePosition);
			RunStarts();
			fixedClock += Time.deltaTime;
			float dt = Time.deltaTime;
			while (fixedClock >= Time.fixedDeltaTime - 1e-6)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				Each("FixedUpdate");
				Physics.Step();
			}
			Time.deltaTime = dt;
			RunStarts();
			// No LateUpdate pass exists here; Unity calls LateUpdate after Update and after the
			// coroutines that wait one frame.
			Each("Update");
			Resume(c => c.waitFor == null ? c.frame <= frame : c.waitFor is WaitForSeconds && Time.time >= c.waitUntil - 1e-5f);
			foreach (Component c in components.ToArray()) if (!c.destroyed && c.awoken && c.gameObject.activeInHierarchy) c.Tick();
			inEndOfFrame = true;
			Resume(c => c.waitFor is WaitForEndOfFrame && c.frame <= frame);
			inEndOfFrame = false;
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingLevel != null) LoadLevel();
			Input.EndFrame();
		}
		static void RunStarts()
		{
			foreach (Component c in components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.started || !b.Running) continue;
				b.started = true;
				if (b is MonoBehaviour) Guarded(b, "Start");
			}
		}
		static void Each(string method)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.started && b.Running && Method(b.GetType(), method) != null) Guarded(b, method);
			}
		}
		// Like the engine: an exception in a frame callback is logged and the frame goes on.
		static void Guarded(Behaviour b, string method)
		{
			try { Call(b, method, null); }
			catch (Exception e) { Debug.LogError(e.GetType().Name + " in " + b.GetType().Name + "." + method + ": " + e.Message); }
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			int index = scenes.FindIndex(s => s.Key == name);
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.persistent) DestroyNow(go);
			GameObject[] survivors = objects.ToArray();
			loading = true;
			try { scenes[index].Value(); } finally { loading = false; }
			GameObject[] built = toWake.ToArray();
			toWake.Clear();
			foreach (GameObject go in built) if (!go.destroyed && go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (GameObject go in survivors) if (!go.destroyed) Send(go, "OnLevelWasLoaded", index, false);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer; Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name)
		{
			if (!World.scenes.Exists(s => s.Key == name)) { Debug.LogError("Level '" + name + "' is not registered"); return; }
			World.pendingLevel = name;
		}
		/// <summary>
		/// Only raises Host.QuitRequested, and frames keep running; a Unity player build closes.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }
	}
	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 s with no setter; Unity starts at the same value but lets scripts change
		/// it.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Stays 1280 by 720 until Host.SetScreen changes it, rather than the real window or device
		/// size that Unity reports.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began }
	public struct Touch { public Vector2 position; public TouchPhase phase; }

	public static class Input
	{
		internal static bool held, wasHeld, down;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Always zero, so no touch ever arrives and input comes only through the mouse state set
		/// by Host.Press, Move and Release; Unity reports real touches on touch devices.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
		/// <summary>
		/// Only button 0 exists; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		/// <summary>
		/// True only during the next Host.Frame after Host.Key queues the key, because BeginFrame
		/// moves the queue into frameKeys and empties it, and EndFrame clears frameKeys; Unity's
		/// GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }
		internal static void BeginFrame() { down = held && !wasHeld; wasHeld = held; frameKeys = new HashSet<KeyCode>(keys); keys.Clear(); }
		internal static void EndFrame() { frameKeys.Clear(); }
		internal static void Reset() { held = wasHeld = down = false; keys.Clear(); frameKeys.Clear(); mousePosition = Vector3.zero; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { foreach (var p in World.layers) if (p.Value == name) return p.Key; return -1; }
		public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n); return m; }
	}

	public class TextAsset : Object { public string text { get; internal set; } }

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object Load(string path)
		{
			int slash = path.LastIndexOf('/');
			string folder = slash < 0 ? "" : path.Substring(0, slash), name = path.Substring(slash + 1);
			return LoadAll(folder).FirstOrDefault(o => o.name == name);
		}
		public static Object[] LoadAll(string path, Type type) { return LoadAll(path).Where(type.IsInstanceOfType).ToArray(); }
		public static Object[] LoadAll(string path)
		{
			List<Object> found = new List<Object>();
			if (World.resources.ContainsKey(path)) found.AddRange(World.resources[path]);
			string dir = System.IO.Path.Combine(Folder(), path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
					found.Add(new TextAsset { name = System.IO.Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file), isAsset = true });
			return found.ToArray();
		}
		static string Folder()
		{
			if (Host.ResourcesFolder != null) return Host.ResourcesFolder;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(System.IO.Path.Combine(d.FullName, "Assets", "Resources")))
						return Host.ResourcesFolder = System.IO.Path.Combine(d.FullName, "Assets", "Resources");
			return Host.ResourcesFolder = "Assets/Resources";
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, emptied by Host.Reset, and holding only ints; Unity's PlayerPrefs
		/// persist across runs and also store floats and strings.
		/// </summary>
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) { return values.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Both draw calls do nothing here; in Unity they draw into the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
	}

	public static class Gizmos
	{
		public static Color color { set { } }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
