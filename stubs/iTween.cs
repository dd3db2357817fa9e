// Stands in for the iTween tweening plug-in.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutBounce }
	public enum LoopType { pingPong }
	enum Kind { Move, Rotate, Scale, Punch, Shake }

	Kind kind;
	Vector3 from, to;
	Quaternion rFrom, rTo;
	float time = 1, elapsed, lastReal;
	EaseType ease;
	bool local, realTime, pingPong, done;
	string oncomplete;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, Kind.Move, Args("position", position, time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, Kind.Rotate, Args("rotation", rotation, time)); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Kind.Scale, Args("scale", scale, time)); }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Punch, Args("amount", amount, time)); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, Args("amount", amount, time)); }

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) if (!t.done) t.Kill();
	}

	public static int Count(GameObject target) {
		int n = 0;
		foreach (iTween t in target.GetComponents<iTween>()) if (!t.done) n++;
		return n;
	}

	static Hashtable Args(string key, Vector3 value, float time) {
		Hashtable args = new Hashtable();
		args[key] = value;
		args["time"] = time;
		return args;
	}

	static void Launch(GameObject target, Kind kind, Hashtable args) {
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.done || old.kind != kind) continue;
			if (kind >= Kind.Punch) old.Set(1);
			old.Kill();
		}
		Transform tr = target.transform;
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.local = args["islocal"] is bool l && l;
		tw.realTime = args["ignoretimescale"] is bool r && r;
		tw.pingPong = args["looptype"] is LoopType loop && loop == LoopType.pingPong;
		if (args["time"] != null) tw.time = System.Convert.ToSingle(args["time"]);
		// With no easetype the tween here runs linearly, since that is the enum's first value;
		// iTween's own default ease is easeOutExpo.
		if (args["easetype"] != null) tw.ease = (EaseType)args["easetype"];
		// Only the keys read here take effect; iTween also honours others, such as delay and
		// oncompletetarget, which this stub ignores.
		tw.oncomplete = args["oncomplete"] as string;
		tw.lastReal = Time.realtimeSinceStartup;
		switch (kind) {
			case Kind.Move: tw.from = tw.local ? tr.localPosition : tr.position; tw.to = (Vector3)args["position"]; break;
			case Kind.Rotate: tw.rFrom = tw.local ? tr.localRotation : tr.rotation; tw.rTo = Quaternion.Euler((Vector3)args["rotation"]); break;
			case Kind.Scale: tw.from = tr.localScale; tw.to = (Vector3)args["scale"]; break;
			case Kind.Punch: tw.from = tr.localPosition; tw.to = (Vector3)args["amount"]; break;
			case Kind.Shake: tw.rFrom = tr.localRotation; tw.to = (Vector3)args["amount"]; break;
		}
	}

	void Kill() {
		done = true;
		Destroy(this);
	}

	void Update() {
		if (done) return;
		float now = Time.realtimeSinceStartup;
		elapsed += realTime ? now - lastReal : Time.deltaTime;
		lastReal = now;
		float p = elapsed / time;
		if (pingPong) {
			p %= 2;
			Set(p > 1 ? 2 - p : p);
		} else if (p < 1) {
			Set(p);
		} else {
			Set(1);
			Kill();
			if (oncomplete != null) gameObject.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Set(float p) {
		Transform tr = transform;
		bool end = p >= 1;
		float e = Ease(p), decay = 1 - p, w = p * Mathf.PI * 8;
		switch (kind) {
			case Kind.Move:
				Vector3 pos = end ? to : from + (to - from) * e;
				if (local) tr.localPosition = pos; else tr.position = pos;
				break;
			case Kind.Rotate:
				Quaternion rot = end ? rTo : Quaternion.Slerp(rFrom, rTo, e);
				if (local) tr.localRotation = rot; else tr.rotation = rot;
				break;
			case Kind.Scale:
				tr.localScale = end ? to : from + (to - from) * e;
				break;
			case Kind.Punch:
				tr.localPosition = end ? from : from + to * (Mathf.Sin(p * Mathf.PI * 4) * decay);
				break;
			case Kind.Shake:
				// The shake here follows fixed sine waves that fade out, whereas iTween shakes by
				// random offsets each frame.
				tr.localRotation = end ? rFrom : rFrom * Quaternion.Euler(new Vector3(to.x * Mathf.Sin(w), to.y * Mathf.Sin(w + 2), to.z * Mathf.Sin(w + 4)) * decay);
				break;
		}
	}

	float Ease(float t) {
		switch (ease) {
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2 - t);
			case EaseType.easeInOutQuad: return t < .5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			case EaseType.easeOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + .984375f;
		}
		return t;
	}
}
