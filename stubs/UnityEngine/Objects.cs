// Stand-in for Unity 4's object model (UnityEngine): Object, GameObject, Component, Transform.
// Plain values only: nothing is rendered. The scene is the list of live GameObjects (Host).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool _destroyed;
		internal bool _keepOnLoad;
		internal object MemberwiseCloneForHost() { return MemberwiseClone(); }

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a._destroyed, bNull = (object)b == null || b._destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// Ignores the delay t: the object is queued for destruction at once, unlike Unity, which
		/// waits t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Host.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			if (target is Component) target = ((Component)target).gameObject;
			if ((object)target != null) target._keepOnLoad = true;
		}

		/// <summary>Deep copy of a GameObject tree with copies of its components (active in the scene).</summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Host.CloneTree(((GameObject)original).transform, null).gameObject;
			if (original is Transform) return Host.CloneTree((Transform)original, null);
			if (original is Component)
			{
				Component c = (Component)original;
				Transform copy = Host.CloneTree(c.transform, null);
				return copy.gameObject.GetComponent(c.GetType());
			}
			return (Object)original.MemberwiseClone();
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		bool _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Host.Register(this);
			AddComponent<Transform>();
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		internal bool _isPrefab;
		public bool activeInHierarchy
		{
			get { return !_destroyed && !_isPrefab && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Host.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			c.name = name;
			_components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		/// <summary>As in a scene: a component the scene does not hold comes back blank (added on demand).</summary>
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component found = _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
			// Unlike Unity, which returns null for a missing component, a request here with
			// BlankOnDemand set adds one. An abstract Collider or Renderer request becomes a
			// BoxCollider or MeshRenderer, and Component, Behaviour and interfaces still give
			// null.
			if (found != null || type.IsAbstract || !Host.BlankOnDemand) return found;
			if (type == typeof(Collider)) type = typeof(BoxCollider);
			if (type == typeof(Renderer)) type = typeof(MeshRenderer);
			if (type.IsAbstract || type.IsInterface || type == typeof(Component) || type == typeof(Behaviour)) return null;
			Component blank = AddComponent(type);
			blank._blank = true;
			return blank;
		}
		/// <summary>The components the object holds (no blanks).</summary>
		public T[] GetComponents<T>() where T : Component { return _components.OfType<T>().Where(c => !c._destroyed).ToArray(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject Find(string name)
		{
			return Host.GameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		/// <summary>A blank object with the tag when the scene holds none.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject g = Host.GameObjects().FirstOrDefault(x => x.activeInHierarchy && x.tag == tag);
			if (g == null && Host.BlankOnDemand) { g = new GameObject(tag); g.tag = tag; }
			return g;
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>().mesh = Mesh.Primitive(type);
			g.AddComponent<MeshRenderer>();
			// Every primitive gets a BoxCollider here. Unity gives a sphere a SphereCollider, a
			// capsule or cylinder a CapsuleCollider, and a plane or quad a MeshCollider.
			BoxCollider box = g.AddComponent<BoxCollider>();
			if (type == PrimitiveType.Quad || type == PrimitiveType.Plane) box.size = new Vector3(1, 1, 0);
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _blank;
		/// <summary>Called on a copy made by Instantiate, to give it its own collections.</summary>
		internal virtual void Cloned() { }
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public override string name { get { return _gameObject == null ? base.name : _gameObject.name; } set { if (_gameObject == null) base.name = value; else _gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Camera camera { get { return _gameObject.camera; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Vector3 _localEuler;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}
		/// <summary>
		/// Keeps localPosition, so the world position moves with the new parent. Unity's parent
		/// setter and SetParent(p) keep the world position instead.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
		}
		public int childCount { get { return _children.Count; } }
		/// <summary>The child at the index; as in a scene, blank children up to it when the scene has fewer.</summary>
		public Transform GetChild(int index)
		{
			while (Host.BlankOnDemand && index >= _children.Count && index >= 0) new GameObject("child_" + _children.Count).transform.SetParent(this);
			// Unity throws for an index past the last child; with BlankOnDemand off this list
			// index throws too.
			return _children[index];
		}

		/// <summary>The child of that name; as in a scene, a blank child when there is none.</summary>
		public Transform FindChild(string n)
		{
			Transform t = Find(n);
			if (t == null && Host.BlankOnDemand)
			{
				t = new GameObject(n).transform;
				t.SetParent(this);
			}
			return t;
		}
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t._children.FirstOrDefault(c => c.name == part && !c._destroyed);
				if (t == null) return null;
			}
			return t;
		}
		internal IEnumerable<Transform> Descendants(bool self)
		{
			if (self) yield return this;
			foreach (Transform c in _children.ToArray())
				foreach (Transform d in c.Descendants(true)) yield return d;
		}

		/// <summary>Euler angles read back in [0,360) as Unity does.</summary>
		public Vector3 localEulerAngles
		{
			get { return new Vector3(Mathf.Repeat(_localEuler.x, 360f), Mathf.Repeat(_localEuler.y, 360f), Mathf.Repeat(_localEuler.z, 360f)); }
			set { _localEuler = value; }
		}
		public Vector3 eulerAngles
		{
			get { Vector3 e = _parent == null ? _localEuler : _parent.eulerAngles + _localEuler; return new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f)); }
			set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		// Rotations are taken about z (the game is flat, seen by an orthographic camera down z).
		static Vector3 RotateZ(Vector3 v, float degrees)
		{
			float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
		public Vector3 TransformPoint(Vector3 local)
		{
			// Applies only the z angle, so x or y rotations on a parent never move a child's world
			// position, unlike Unity's full rotation.
			return position + RotateZ(Vector3.Scale(lossyScale, local), eulerAngles.z);
		}
		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 v = RotateZ(world - position, -eulerAngles.z), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
	}
}
