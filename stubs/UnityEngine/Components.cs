// Stand-in for Unity 4's built-in components (UnityEngine). Nothing is drawn, played or simulated:
// texts, colours, triggers and volumes are plain values the host can read. Camera and Physics do the
// orthographic screen/world mapping and box raycasts that input depends on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
	}

	public class Texture : Object { public int width, height; }

	public class Texture2D : Texture
	{
		Color[] _pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
		public void Apply() { }
		/// <summary>Takes the bytes EncodeToPNG gave (the stand-in's RGBA dump) back into the pixels.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			_pixels = new Color[data.Length / 4];
			for (int i = 0; i < _pixels.Length; i++)
				_pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
			return true;
		}
		/// <summary>A blank capture: the stand-in renders nothing, so the pixels read are the cleared screen.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>The pixels as an uncompressed RGBA dump (not a PNG: there is no encoder here).</summary>
		public byte[] EncodeToPNG()
		{
			byte[] b = new byte[_pixels.Length * 4];
			for (int i = 0; i < _pixels.Length; i++)
			{
				b[i * 4] = (byte)(_pixels[i].r * 255); b[i * 4 + 1] = (byte)(_pixels[i].g * 255);
				b[i * 4 + 2] = (byte)(_pixels[i].b * 255); b[i * 4 + 3] = (byte)(_pixels[i].a * 255);
			}
			return b;
		}
	}

	public class Renderer : Component
	{
		Material _material;
		public bool enabled = true;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
		/// <summary>The world box of the object's mesh (MeshFilter), or of a unit quad.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = gameObject.GetComponents<MeshFilter>().FirstOrDefault();
				Vector3[] v = filter != null ? filter.mesh.vertices : Mesh.Primitive(PrimitiveType.Quad).vertices;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				foreach (Vector3 local in v)
				{
					Vector3 w = transform.TransformPoint(local);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		internal static Mesh Primitive(PrimitiveType type)
		{
			Mesh m = new Mesh { name = type.ToString() };
			m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
			return m;
		}
	}
	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh { get { return _mesh ?? (_mesh = Mesh.Primitive(PrimitiveType.Quad)); } set { _mesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Host.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); }
		}
		float aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(o, Vector3.forward);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
	}

	/// <summary>A box; a blank one (added on demand) has no size, so it is never hit.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			if (_blank) return false;
			Vector3 local = transform.InverseTransformPoint(ray.origin);
			Vector3 d = local - center;
			if (!(Math.Abs(d.x) <= size.x / 2f && Math.Abs(d.y) <= size.y / 2f)) return false;
			distance = transform.TransformPoint(center).z - ray.origin.z;
			return distance >= -size.z * Math.Abs(transform.lossyScale.z) / 2f;
		}
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public enum ForceMode2D { Force, Impulse }
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		/// <summary>A force acting for one physics step of 1/50 s.</summary>
		public void AddForce(Vector2 force) { velocity = velocity + force * (0.02f / mass); }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		/// <summary>The nearest active, enabled collider whose world box the ray passes through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Host.FindAll<Collider>())
			{
				float d;
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.Hit(ray, out d) || d > distance || d >= best) continue;
				best = d;
				hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
			}
			return hit.collider != null;
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>Host API: the triggers set so far, in order (the stand-in plays no animation).</summary>
		public List<string> Triggers = new List<string>();
		internal override void Cloned() { Triggers = new List<string>(Triggers); }
		public float speed = 1f;
		public void SetTrigger(string name) { Triggers.Add(name); }
		public void Play(string stateName) { Triggers.Add(stateName); }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool ignoreListenerVolume;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1f;
	}

	/// <summary>Downloads with System.Net (http) or reads a file:// address, at once.</summary>
	public class WWW
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public WWW(string url)
		{
			this.url = url;
			try
			{
				Uri u = new Uri(url);
				if (u.IsFile) bytes = System.IO.File.ReadAllBytes(u.LocalPath);
				else using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
					bytes = client.GetByteArrayAsync(u).GetAwaiter().GetResult();
			}
			catch (Exception e) { error = e.Message; }
		}
	}
}
