// Stand-in only (not a Unity API): the host's side of the engine stand-in. The example program and the
// tests use it to load a scene, run frames, feed input and read what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static List<Component> _loading;
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		/// <summary>Frames run so far.</summary>
		public static int Frame { get; private set; }
		/// <summary>FindChild/GetComponent/FindGameObjectWithTag give blanks when the scene has none (as a scene would hold them).</summary>
		public static bool BlankOnDemand = true;
		/// <summary>How many blank entries a null array of scene objects gets.</summary>
		public static int BlankArrayLength = 24;
		/// <summary>Set by Application.LoadLevel; the host decides what to load.</summary>
		public static string RequestedLevel;

		internal static IEnumerable<GameObject> GameObjects() { return _objects.Where(g => !g._destroyed && !IsPrefab(g.transform)).ToArray(); }
		static bool IsPrefab(Transform t) { return t != null && (t.gameObject._isPrefab || IsPrefab(t.parent)); }

		/// <summary>Makes an object tree a prefab: an asset outside the scene that Instantiate copies into it.</summary>
		public static T Prefab<T>(T root) where T : Component { root.gameObject._isPrefab = true; return root; }
		internal static IEnumerable<Component> Components() { return GameObjects().SelectMany(g => g._components.ToArray()).Where(c => !c._destroyed); }
		public static IEnumerable<T> FindAll<T>() where T : Component { return Components().OfType<T>(); }

		internal static void Register(GameObject g) { _objects.Add(g); }

		// ---- scene loading -------------------------------------------------------------------------

		/// <summary>Starts a scene: until EndLoad, added components wait for their fields and Awake.</summary>
		public static void BeginLoad() { _loading = new List<Component>(); }

		/// <summary>Fills serialized fields as the scene would, then wakes the components in order.</summary>
		public static void EndLoad()
		{
			List<Component> loaded = _loading;
			for (int i = 0; i < loaded.Count; i++) FillSerializedFields(loaded[i]);
			_loading = null;
			foreach (MonoBehaviour b in loaded.OfType<MonoBehaviour>()) Awake(b);
		}

		/// <summary>Destroys every object not kept with DontDestroyOnLoad (and not under one).</summary>
		public static void UnloadScene()
		{
			foreach (GameObject g in GameObjects().Where(g => g.transform.parent == null && !g._keepOnLoad)) DestroyNow(g);
			RequestedLevel = null;
		}

		/// <summary>Removes everything (a new process, as far as the scene goes).</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObjects().Where(g => g.transform.parent == null)) DestroyNow(g, false);
			_objects.Clear(); _behaviours.Clear(); _destroyQueue.Clear();
			Time.Reset(); Input.Clear(); GUI.Reset();
			Application.Quitting = false; RequestedLevel = null;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour) _behaviours.Add((MonoBehaviour)c);
			if (_loading != null) { _loading.Add(c); return; }
			FillSerializedFields(c);
			if (c is MonoBehaviour) Awake((MonoBehaviour)c);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b._awoken || b._destroyed || !b.gameObject.activeInHierarchy) return;
			b._awoken = true;
			Call(b, "Awake");
			if (b.enabled) Call(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject g)
		{
			foreach (Transform t in g.transform.Descendants(true))
				foreach (MonoBehaviour b in t.gameObject._components.OfType<MonoBehaviour>().ToArray())
				{
					if (g.activeInHierarchy) { if (!b._awoken) Awake(b); else if (b.enabled) Call(b, "OnEnable"); }
					else
					{
						foreach (Coroutine c in b._coroutines.ToArray()) StopRoutine(c);
						if (b._awoken && b.enabled) Call(b, "OnDisable");
					}
				}
		}

		static bool IsSceneObjectType(Type t) { return typeof(Object).IsAssignableFrom(t); }

		/// <summary>What a scene gives a MonoBehaviour's serialized fields that were left null.</summary>
		internal static void FillSerializedFields(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			FillObject(c, c.GetType(), c.gameObject, 0);
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		static void FillObject(object target, Type type, GameObject owner, int depth)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				object current = f.GetValue(target);
				if (current != null)
				{
					// a serializable value set in code still gets its own nested fields from the scene
					Type t = current.GetType();
					if (t.IsClass && t.IsSerializable && t != typeof(string) && !t.IsArray && !IsSceneObjectType(t) && !(current is System.Collections.IList))
						FillObject(current, t, owner, depth + 1);
					continue;
				}
				object v = SceneValue(f.FieldType, f.Name, owner, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object SceneValue(Type t, string name, GameObject owner, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				int n = IsSceneObjectType(e) ? BlankArrayLength : 0;
				Array a = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++) a.SetValue(SceneValue(e, name + "_" + i, owner, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (IsSceneObjectType(t)) return Blank(t, name, owner);
			if (t.IsClass && t.IsSerializable && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
			{
				object o = Activator.CreateInstance(t);
				FillObject(o, t, owner, depth + 1);
				return o;
			}
			return null;
		}

		/// <summary>A blank placeholder: a child object named after the field, or the scene's instance of a script type.</summary>
		static Object Blank(Type t, string name, GameObject owner)
		{
			if (t.IsAbstract && t != typeof(Renderer) && t != typeof(Collider)) return null;
			if (typeof(MonoBehaviour).IsAssignableFrom(t))
			{
				Component existing = Components().FirstOrDefault(x => t.IsInstanceOfType(x));
				if (existing != null) return existing;
			}
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = owner.transform.Find(name) != null ? owner.transform.Find(name).gameObject : new GameObject(name);
				if (g.transform.parent == null && g != owner) g.transform.SetParent(owner.transform);
				if (t == typeof(GameObject)) return g;
				Component blank = g.GetComponent(t);
				if (blank != null) blank._blank = true;
				return blank;
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor == null) return null;
			Object o = (Object)ctor.Invoke(null);
			o.name = name;
			return o;
		}

		// ---- frames --------------------------------------------------------------------------------

		/// <summary>Runs one frame of deltaTime seconds: Start, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
		public static void Step(float deltaTime)
		{
			Frame++;
			Time.Advance(deltaTime);
			Input.BeginFrame();
			foreach (MonoBehaviour b in Live())
				if (!b._started && b.enabled) { b._started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Live()) if (b._started && b.enabled) Call(b, "Update");
			foreach (MonoBehaviour b in Live())
				foreach (Coroutine c in b._coroutines.ToArray()) if (Ready(c)) Resume(c);
			foreach (MonoBehaviour b in Live()) if (b._started && b.enabled) Call(b, "LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Live()) if (b._started && b.enabled) Call(b, "OnGUI");
			foreach (MonoBehaviour b in Live())
				foreach (Coroutine c in b._coroutines.ToArray()) if (c._waitFor is WaitForEndOfFrame && !c._done) Resume(c);
			ProcessDestroyQueue();
			Input.EndFrame();
		}

		/// <summary>Runs frames of the given step until the time has passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-6f; t += deltaTime) Step(deltaTime);
		}

		/// <summary>The scripts running at the start of a phase (one activated during it waits for the next frame).</summary>
		static MonoBehaviour[] Live()
		{
			return _behaviours.Where(b => !b._destroyed && b._awoken && b.gameObject.activeInHierarchy).ToArray();
		}

		/// <summary>OnApplicationPause(paused) to every script, as the device sends it.</summary>
		public static void SendPause(bool paused) { foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", paused); }

		/// <summary>OnApplicationQuit to every script, then the scene goes away.</summary>
		public static void SendQuit()
		{
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationQuit");
			foreach (GameObject g in GameObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
		}

		// ---- coroutines ----------------------------------------------------------------------------

		static bool Ready(Coroutine c)
		{
			object w = c._waitFor;
			if (c._done || c._frame == Frame || w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c._waitUntil;
			if (w is Coroutine) return ((Coroutine)w)._done;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		internal static void Resume(Coroutine c)
		{
			while (c._stack.Count > 0)
			{
				IEnumerator e = c._stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); StopRoutine(c); return; }
				if (c._done) return;
				if (!more) { c._stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c._stack.Push((IEnumerator)y); continue; }
				c._waitFor = y;
				c._frame = Frame;
				if (y is WaitForSeconds) c._waitUntil = Time.time + ((WaitForSeconds)y)._seconds;
				return;
			}
			StopRoutine(c);
		}

		internal static void StopRoutine(Coroutine c)
		{
			c._done = true;
			c._owner._coroutines.Remove(c);
		}

		// ---- messages ------------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo m;
			lock (_methods)
			{
				if (_methods.TryGetValue(key, out m)) return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				_methods[key] = m;
			}
			return m;
		}

		/// <summary>Sends a message as Unity does (any visibility); an IEnumerator result runs as a coroutine.</summary>
		public static void Call(MonoBehaviour b, string message, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return;
			object r;
			try { r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return; }
			if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
		}

		// ---- destroy / instantiate -----------------------------------------------------------------

		internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }

		static void ProcessDestroyQueue()
		{
			Object[] queue = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			foreach (Object o in queue) DestroyNow(o);
		}

		internal static void DestroyNow(Object o) { DestroyNow(o, true); }
		static void DestroyNow(Object o, bool notify)
		{
			if (o._destroyed) return;
			if (o is Transform) o = ((Transform)o).gameObject;
			if (o is GameObject)
			{
				GameObject g = (GameObject)o;
				foreach (Transform child in g.transform._children.ToArray()) DestroyNow(child.gameObject, notify);
				foreach (Component c in g._components.Skip(1).ToArray()) DestroyNow(c, notify);
				g._destroyed = g.transform._destroyed = true;
				g.transform.SetParent(null);
				_objects.Remove(g);
				return;
			}
			if (o is MonoBehaviour)
			{
				MonoBehaviour b = (MonoBehaviour)o;
				if (notify && b._awoken) Call(b, "OnDestroy");
				foreach (Coroutine c in b._coroutines.ToArray()) StopRoutine(c);
				_behaviours.Remove(b);
			}
			o._destroyed = true;
			if (o is Component && !(o is Transform)) ((Component)o).gameObject._components.Remove((Component)o);
		}

		internal static Transform CloneTree(Transform source, Transform parent)
		{
			bool outer = _loading == null;
			if (outer) BeginLoad();
			Transform copy = CopyTree(source, parent);
			if (outer) EndLoad();
			return copy;
		}

		static Transform CopyTree(Transform source, Transform parent)
		{
			GameObject src = source.gameObject;
			GameObject g = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			g.tag = src.tag; g.layer = src.layer;
			if (!src.activeSelf) g.SetActive(false);
			Transform t = g.transform;
			t.localPosition = source.localPosition; t.localScale = source.localScale; t.localEulerAngles = source.localEulerAngles;
			if (parent != null) t.SetParent(parent);
			foreach (Component c in src._components.Skip(1).ToArray())
			{
				Component copy = (Component)c.MemberwiseCloneForHost();
				copy._gameObject = g;
				copy.Cloned();
				if (copy is MonoBehaviour) { MonoBehaviour b = (MonoBehaviour)copy; b._awoken = b._started = false; b.ClearCoroutines(); }
				g._components.Add(copy);
				ComponentAdded(copy);
			}
			foreach (Transform child in source._children.ToArray()) CopyTree(child, t);
			return t;
		}

		// ---- what the screen shows -----------------------------------------------------------------

		/// <summary>The object's path from its root, as the example prints it.</summary>
		public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		/// <summary>Each active TextMesh in view of an enabled camera that is not fully transparent, as (path, text).</summary>
		public static List<KeyValuePair<string, string>> VisibleTexts()
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			Camera[] cameras = ActiveCameras().ToArray();
			foreach (TextMesh tm in FindAll<TextMesh>())
			{
				if (!tm.gameObject.activeInHierarchy || tm.color.a <= 0f || string.IsNullOrEmpty(tm.text)) continue;
				if (!cameras.Any(c => InView(c, tm.transform.position))) continue;
				Renderer r = tm.gameObject._components.OfType<Renderer>().FirstOrDefault();
				if (r != null && !r.enabled) continue;
				list.Add(new KeyValuePair<string, string>(PathOf(tm.transform), tm.text));
			}
			return list;
		}

		static bool InView(Camera c, Vector3 world)
		{
			Vector3 p = c.WorldToScreenPoint(world);
			return p.z >= 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
		}

		/// <summary>The active, enabled cameras.</summary>
		public static IEnumerable<Camera> ActiveCameras() { return FindAll<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy); }
	}
}
