// Stand-in for the Unity engine: cameras, renderers, materials, sprites, text and particles (what is drawn is listed by Host.Screen).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5, depth, farClipPlane = 1000;
		public bool orthographic;
		public int cullingMask = -1;

		public static Camera main { get { return World.Live<Camera>().FirstOrDefault(c => c.Running && c.CompareTag("MainCamera")); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		public Ray ScreenPointToRay(Vector3 pixel)
		{
			float x = pixel.x / Screen.width * 2 - 1, y = pixel.y / Screen.height * 2 - 1;
			Quaternion rot = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + rot * new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0), rot * Vector3.forward);
			return new Ray(transform.position, rot * new Vector3(x * HalfHeight(1) * aspect, y * HalfHeight(1), 1));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3((l.x / (h * aspect) + 1) / 2, (l.y / h + 1) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	/// <summary>
	/// Always gives a new shader in this stub, even for a name no shader has; Unity's Shader.Find
	/// gives null when it finds none.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; } }
	public class GUISkin : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material(Shader shader) { this.shader = shader; name = shader.name; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
		/// <summary>
		/// Ignores both arguments in this stub, whereas Unity stores the vector as the named
		/// property of the material.
		/// </summary>
		public void SetVector(string property, Vector4 value) { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
			return new Sprite { rect = rect, bounds = new Bounds(center, size), name = texture.name };
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool instanced;
		public Material material
		{
			get { if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; } return sharedMaterial; }
		}
		/// <summary>
		/// Gives a zero-size box at the object's position in this stub; Unity's renderers bound the
		/// geometry they draw.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale, size = sprite.bounds.size, c = sprite.bounds.center;
				return new Bounds(transform.position + Vector3.Scale(s, c), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	public class TextMesh : Component { public string text = ""; }
	public class GUIText : Behaviour { public string text = ""; }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, playOnAwake = true, loop = true;
		public float duration = 1, startLifetime = 1;
		float aliveUntil = float.MinValue;
		internal override void OnWake() { if (playOnAwake) Play(false); }
		public void Play(bool withChildren)
		{
			aliveUntil = loop ? float.MaxValue : Time.time + duration + startLifetime;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { aliveUntil = Mathf.Min(aliveUntil, Time.time + startLifetime); }
		public bool IsAlive(bool withChildren)
		{
			return Time.time < aliveUntil || (withChildren && Children().Any(p => p.IsAlive(false)));
		}
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}
}
