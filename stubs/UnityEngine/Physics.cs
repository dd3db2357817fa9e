// Stand-in for the Unity engine: plain physics (colliders, rigidbodies, raycasts, triggers, first contacts; no solver).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Gives the hit collider's own transform, while Unity gives the transform of its attached
		/// rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return collider.transform; } }
	}
	public struct ContactPoint { public Vector3 point, normal; }
	public class Collision { public ContactPoint[] contacts; public Collider collider; }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 ClosestPoint(Vector3 p);
		internal abstract float Bound { get; }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
				internal float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.destroyed; } }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!Live) return false;
			if ((ClosestPoint(ray.origin) - ray.origin).sqrMagnitude < 1e-10f) return false;
			Vector3 toCenter = WorldCenter - ray.origin;
			float along = Vector3.Dot(toCenter, ray.direction);
			if ((toCenter - ray.direction * along).sqrMagnitude > Bound * Bound || along < -Bound) return false;
			float t = 0;
			Vector3 last = ray.origin;
			for (int i = 0; i < 200 && t <= maxDistance; i++)
			{
				Vector3 p = ray.origin + ray.direction * t;
				float d = (ClosestPoint(p) - p).magnitude;
				if (d < 1e-4f)
				{
					hit = new RaycastHit { point = p, distance = t, collider = this, normal = (last - ClosestPoint(last)).normalized };
					return true;
				}
				last = p;
				t += d;
			}
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Bound { get { return radius * MaxScale; } }
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter, d = p - c;
			float r = radius * MaxScale;
			return d.magnitude <= r ? p : c + d.normalized * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override float Bound { get { return Vector3.Scale(size, transform.lossyScale).magnitude * 0.5f; } }
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center, e = size * 0.5f;
			l = new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
			return transform.TransformPoint(l + center);
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override float Bound { get { return Mathf.Max(height * 0.5f, radius) * MaxScale; } }
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float r = radius * MaxScale, half = Mathf.Max(0, height * 0.5f - radius);
			Vector3 a = transform.TransformPoint(center - axis * half), b = transform.TransformPoint(center + axis * half), ab = b - a;
			float t = ab.sqrMagnitude < 1e-8f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
			Vector3 s = a + ab * t, d = p - s;
			return d.magnitude <= r ? p : s + d.normalized * r;
		}
	}

	public class Collider2D : Behaviour
	{
		internal bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			if (!Running || Mathf.Abs(ray.direction.z) < 1e-6f) return false;
			distance = (transform.position.z - ray.origin.z) / ray.direction.z;
			if (distance < 0) return false;
			Vector3 local = ray.GetPoint(distance) - transform.position;
			return Contains(new Vector2(local.x, local.y));
		}
		internal virtual bool Contains(Vector2 local) { return false; }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size = Vector2.one;
		internal override bool Contains(Vector2 local)
		{
			Vector3 s = transform.lossyScale;
			return Mathf.Abs(local.x - center.x * s.x) <= size.x * Mathf.Abs(s.x) / 2 && Mathf.Abs(local.y - center.y * s.y) <= size.y * Mathf.Abs(s.y) / 2;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Moves the transform at once, while Unity applies the move during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
		/// <summary>
		/// Divides by mass, while Unity scales torque by the body's inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque / mass; }
	}

	/// <summary>
	/// Only holds values: no joint constraint ever acts on the connected body here.
	/// </summary>
	public class CharacterJoint : Component
	{
		public Vector3 anchor, connectedAnchor, axis, swingAxis;
		public Rigidbody connectedBody;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		public static void IgnoreLayerCollision(int layer1, int layer2) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }

		static IEnumerable<Collider> Colliders(int mask) { return World.Live<Collider>().Where(c => c.Live && (mask & (1 << c.gameObject.layer)) != 0); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Colliders(layerMask))
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			return any;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		static bool Overlap(Collider a, Collider b)
		{
			float reach = a.Bound + b.Bound;
			if ((a.WorldCenter - b.WorldCenter).sqrMagnitude > reach * reach) return false;
			Vector3 p = a.WorldCenter, q = p;
			for (int i = 0; i < 12; i++) { q = b.ClosestPoint(p); p = a.ClosestPoint(q); }
			return (p - q).sqrMagnitude < 1e-6f;
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody r in World.Live<Rigidbody>())
			{
				if (r.isKinematic || !r.gameObject.activeInHierarchy) continue;
				if (r.useGravity) r.velocity += gravity * dt;
				r.position += r.velocity * dt;
				if (r.angularVelocity.sqrMagnitude > 0) r.rotation = Quaternion.Euler(r.angularVelocity * Mathf.Rad2Deg * dt) * r.rotation;
			}
			Collider[] all = Colliders(-1).ToArray();
			Dictionary<Collider, Rigidbody> bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
			HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();
			foreach (Collider a in all)
			{
				Rigidbody body = bodies[a];
				if (body == null) continue;
				foreach (Collider b in all)
				{
					if (bodies[b] == body || !(a.isTrigger || b.isTrigger || !body.isKinematic) || ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || !Overlap(a, b)) continue;
					// Only Enter messages are sent. The Stay and Exit messages Unity also sends
					// never occur here.
					if (a.isTrigger || b.isTrigger)
					{
						triggers.Add((a, b));
						if (World.triggerPairs.Contains((a, b))) continue;
						World.Send(b.gameObject, "OnTriggerEnter", a, false);
						if (a.gameObject != b.gameObject) World.Send(a.gameObject, "OnTriggerEnter", b, false);
					}
					else
					{
						contacts.Add((a, b));
						if (World.collisionPairs.Contains((a, b))) continue;
						Vector3 point = b.ClosestPoint(a.transform.position), normal = (a.transform.position - point).normalized;
						if (normal.sqrMagnitude < 0.5f) normal = -body.velocity.normalized;
						ContactPoint contact = new ContactPoint { point = point, normal = normal };
						// There is only one contact point. The message goes only to objects whose
						// collider has a non-kinematic rigidbody, while Unity also sends
						// OnCollisionEnter to the other object and can report several contacts.
						World.Send(body.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { contact }, collider = b }, false);
					}
				}
			}
			World.triggerPairs = triggers;
			World.collisionPairs = contacts;
		}

		internal static void MouseDown(Vector3 pixel)
		{
			foreach (Camera cam in World.Live<Camera>().Where(c => c.Running).OrderByDescending(c => c.depth))
			{
				Ray ray = cam.ScreenPointToRay(pixel);
				Component best = null;
				float bestDistance = float.MaxValue;
				foreach (Collider c in Colliders(cam.cullingMask))
					if (c.Raycast(ray, out RaycastHit h, cam.farClipPlane) && h.distance < bestDistance) { best = c; bestDistance = h.distance; }
				foreach (Collider2D c in World.Live<Collider2D>())
					if ((cam.cullingMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out float d) && d < bestDistance) { best = c; bestDistance = d; }
				if (best != null) { World.Send(best.gameObject, "OnMouseDown", null, false); return; }
			}
		}
	}
}
