// Stand-in for the Unity engine: maths types.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public float sqrMagnitude { get { return x * x + y * y; } }
	public static Vector2 one { get { return new Vector2(1, 1); } }
	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 down { get { return new Vector3(0, -1, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 back { get { return new Vector3(0, 0, -1); } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
	public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
}

public struct Vector4 {
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized; float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
		return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
	}
	public static Quaternion Euler(float x, float y, float z) { return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward); }
	public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
	public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
	/// <summary>
	/// A zero forward vector gives identity here without the warning Unity logs for it.
	/// </summary>
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f.sqrMagnitude == 0) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r.sqrMagnitude == 0) r = (Vector3.right - f * Vector3.Dot(Vector3.right, f)).normalized;
		Vector3 u = Vector3.Cross(f, r);
		float t = r.x + u.y + f.z, s;
		if (t > 0) { s = Mathf.Sqrt(t + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
		if (r.x > u.y && r.x > f.z) { s = Mathf.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
		if (u.y > f.z) { s = Mathf.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
		s = Mathf.Sqrt(1 + f.z - r.x - u.y) * 2; return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
	}
	static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
	static Quaternion Normalize(Quaternion q) { float m = Mathf.Sqrt(Dot(q, q)); return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float k = Dot(a, b) < 0 ? -t : t;
		return Normalize(new Quaternion(a.x * (1 - t) + b.x * k, a.y * (1 - t) + b.y * k, a.z * (1 - t) + b.z * k, a.w * (1 - t) + b.w * k));
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float d = Dot(a, b), sign = 1;
		if (d < 0) { d = -d; sign = -1; }
		if (d > 0.9995f) return Lerp(a, b, t);
		float th = (float)Math.Acos(d), sa = Mathf.Sin((1 - t) * th) / Mathf.Sin(th), sb = sign * Mathf.Sin(t * th) / Mathf.Sin(th);
		return Normalize(new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb));
	}
	public Vector3 eulerAngles { get {
		float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
		float cx = Mathf.Sqrt(m02 * m02 + m22 * m22), ex = Mathf.Atan2(-m12, cx), ey, ez;
		if (cx > 1e-4f) { ey = Mathf.Atan2(m02, m22); ez = Mathf.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)); }
		else { ey = Mathf.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)); ez = 0; }
		return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
	} }
	static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
}

public static class Mathf {
	public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
	public static float Abs(float f) { return Math.Abs(f); }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static float Clamp(float f, float min, float max) { return f < min ? min : f > max ? max : f; }
	public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Tan(float f) { return (float)Math.Tan(f); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	public static int RoundToInt(float f) { return (int)Math.Round(f); }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = t * t * (3 - 2 * t); return from + (to - from) * t; }
	public static float PingPong(float t, float length) { t %= length * 2; if (t < 0) t += length * 2; return length - Abs(t - length); }
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
	public static Color white { get { return new Color(1, 1, 1); } }
	public static Color red { get { return new Color(1, 0, 0); } }
	public static Color green { get { return new Color(0, 1, 0); } }
	public static Color cyan { get { return new Color(0, 1, 1); } }
	public static Color magenta { get { return new Color(1, 0, 1); } }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size { get { return extents * 2; } }
	public Vector3 min { get { return center - extents; } }
	public Vector3 max { get { return center + extents; } }
	public bool Contains(Vector3 p) {
		Vector3 lo = min, hi = max;
		return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
	}
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	public Vector3 GetPoint(float distance) { return origin + direction * distance; }
}

public struct Plane {
	public Vector3 normal;
	public float distance;
	public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
	public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }
	public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(normal, p) + distance; }
}

public struct Keyframe {
	public float time, value;
	public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

public class AnimationCurve {
	Keyframe[] k;
	public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
	public Keyframe[] keys {
		get { return (Keyframe[])k.Clone(); }
		set { k = (Keyframe[])value.Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); }
	}
	/// <summary>
	/// Evaluate draws straight lines between neighbouring keys and holds the first and last values
	/// outside them, while Unity blends each segment with the keys' tangents, so values between
	/// keys differ; for example, keys (0,0) and (2,4) give 2 at t = 1 here.
	/// </summary>
	public float Evaluate(float t) {
		if (k.Length == 0) return 0;
		if (t <= k[0].time) return k[0].value;
		for (int i = 1; i < k.Length; i++)
			if (t < k[i].time) return k[i - 1].value + (k[i].value - k[i - 1].value) * (t - k[i - 1].time) / (k[i].time - k[i - 1].time);
		return k[k.Length - 1].value;
	}
}

/// <summary>
/// Draws come from System.Random, so a given seed yields other numbers than Unity's own generator
/// would. InitState is internal here, unlike Unity's public one.
/// </summary>
public static class Random {
	static System.Random r = new System.Random();
	internal static void InitState(int seed) { r = new System.Random(seed); }
	public static float value { get { return r.Next() / (float)(int.MaxValue - 1); } }
	public static int Range(int min, int max) { return min < max ? r.Next(min, max) : min; }
	public static float Range(float min, float max) { return min + (max - min) * value; }
	public static Vector3 insideUnitSphere { get {
		Vector3 v;
		do v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1); while (v.sqrMagnitude > 1);
		return v;
	} }
	public static Vector2 insideUnitCircle { get {
		Vector2 v;
		do v = new Vector2(value * 2 - 1, value * 2 - 1); while (v.sqrMagnitude > 1);
		return v;
	} }
}

}
