// Stand-in for the Unity engine: audio (blank clips with a length) and the Animator with a tiny host-given controller.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake = true;
		bool playing, paused, oneShot;
		float time;
		public bool isPlaying { get { return playing && !paused; } }
		internal override void OnWake() { if (playOnAwake && enabled) Play(); }
		public void Play()
		{
			if (clip == null) return;
			if (paused) { paused = false; return; }
			playing = true; time = 0;
		}
		public void Stop() { playing = paused = false; }
		public void Pause() { if (playing) paused = true; }
		internal override void Tick()
		{
			if (!isPlaying || !enabled) return;
			time += Host.FrameTime;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else
			{
				playing = false;
				if (oneShot) Destroy(gameObject);
			}
		}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.oneShot = true;
			source.Play();
		}
	}

	public class RuntimeAnimatorController : Object
	{
		internal class Node { public string layer, name, next; public float length; public bool loop; public List<(float time, string method, object arg)> events = new List<(float, string, object)>(); }
		internal List<Node> states = new List<Node>();
		internal List<(string from, string to, string parameter, bool value)> switches = new List<(string, string, string, bool)>();
		public RuntimeAnimatorController(string name) { this.name = name; }
		public RuntimeAnimatorController State(string layer, string name, float length, bool loop = true, string next = null)
		{
			states.Add(new Node { layer = layer, name = name, length = length, loop = loop, next = next });
			return this;
		}
		public RuntimeAnimatorController Switch(string from, string to, string parameter, bool value = true) { switches.Add((from, to, parameter, value)); return this; }
		public RuntimeAnimatorController Event(string state, float time, string method, object arg = null) { Find(state).events.Add((time, method, arg)); return this; }
		internal Node Find(string name) { return states.First(s => s.name == name || s.layer + "." + s.name == name); }
		internal string[] Layers { get { return states.Select(s => s.layer).Distinct().ToArray(); } }
	}

	public struct AnimatorStateInfo
	{
		internal string fullName, shortName;
		public bool IsName(string name) { return name == fullName || name == shortName; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		RuntimeAnimatorController.Node[] current;
		float[] times;

		RuntimeAnimatorController controller { get { return runtimeAnimatorController; } }
		public int layerCount { get { return controller == null ? 0 : controller.Layers.Length; } }
		public static int StringToHash(string name) { int h = 17; foreach (char c in name) h = h * 31 + c; return h; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
		/// <summary>
		/// The weight is ignored, so every layer runs at full effect; Unity blends each layer by
		/// its weight.
		/// </summary>
		public void SetLayerWeight(int layer, float weight) { }

		void Ensure()
		{
			if (current != null || controller == null) return;
			string[] layers = controller.Layers;
			// Each layer starts in the first state declared for it, where Unity starts in the
			// layer's default state.
			current = layers.Select(l => controller.states.First(s => s.layer == l)).ToArray();
			times = new float[layers.Length];
		}
		public void Play(string state, int layer, float normalizedTime)
		{
			Ensure();
			if (current == null || layer >= current.Length) return;
			current[layer] = controller.Find(state);
			times[layer] = normalizedTime * current[layer].length;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			Ensure();
			if (current == null) return new AnimatorStateInfo();
			return new AnimatorStateInfo { fullName = current[layer].layer + "." + current[layer].name, shortName = current[layer].name };
		}

		internal override void Tick()
		{
			Ensure();
			if (current == null || !enabled) return;
			for (int l = 0; l < current.Length; l++)
			{
				RuntimeAnimatorController.Node state = current[l];
				// A switch whose bool matches takes over at once and restarts the state at time
				// zero, while Unity transitions may wait for an exit time and blend over a
				// duration.
				var sw = controller.switches.FirstOrDefault(s => (s.from == null || s.from == state.name) && s.to != state.name
					&& controller.Find(s.to).layer == state.layer && GetBool(s.parameter) == s.value);
				if (sw.to != null) { current[l] = controller.Find(sw.to); times[l] = 0; continue; }
				float before = times[l], after = before + Time.deltaTime * speed;
				times[l] = after;
				foreach (var e in state.events.ToArray())
					if (e.time >= before && e.time < after && current[l] == state && !destroyed) gameObject.SendMessage(e.method, e.arg);
				if (after < state.length || current[l] != state) continue;
				if (state.loop) times[l] = after - state.length;
				else if (state.next != null) { current[l] = controller.Find(state.next); times[l] = 0; }
				else times[l] = state.length;
			}
		}
	}
}
