// Stand-in for Unity 4's input and immediate GUI (UnityEngine): the host sets each frame's touches,
// keys and typed text; as on a phone, the mouse follows the first touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323
	}

	public static class Input
	{
		static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
		static readonly Queue<KeyCode[]> _keyFrames = new Queue<KeyCode[]>();
		static Touch[] _touches = new Touch[0];
		static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _held = new HashSet<KeyCode>();
		static Vector3 _mouse;

		/// <summary>Host API: the touches of the coming frames, one array a frame.</summary>
		public static void QueueTouches(params Touch[] touches) { _touchFrames.Enqueue(touches); }
		/// <summary>Host API: keys pressed (down and held) in the coming frame, one array a frame.</summary>
		public static void QueueKeys(params KeyCode[] keys) { _keyFrames.Enqueue(keys); }
		/// <summary>Host API: whether queued input is still to be played.</summary>
		public static bool Pending { get { return _touchFrames.Count > 0 || _keyFrames.Count > 0; } }

		internal static void Clear() { _touchFrames.Clear(); _keyFrames.Clear(); _touches = new Touch[0]; _down.Clear(); _held.Clear(); }

		internal static void BeginFrame()
		{
			_touches = _touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0];
			KeyCode[] keys = _keyFrames.Count > 0 ? _keyFrames.Dequeue() : new KeyCode[0];
			_down = new HashSet<KeyCode>(keys.Where(k => !_held.Contains(k)));
			_held = new HashSet<KeyCode>(keys);
			if (_touches.Length > 0) _mouse = _touches[0].position;
		}
		internal static void EndFrame() { }

		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static Vector3 mousePosition { get { return _mouse; } }

		static bool FirstTouchIs(params TouchPhase[] phases) { return _touches.Length > 0 && phases.Contains(_touches[0].phase); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && FirstTouchIs(TouchPhase.Began); }
		public static bool GetMouseButton(int button) { return button == 0 && FirstTouchIs(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && FirstTouchIs(TouchPhase.Ended, TouchPhase.Canceled); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
	}


	public class GUIStyleState { public Color textColor; }

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			fontSize = other.fontSize;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	/// <summary>Immediate-mode text fields: each call of a frame is one control, numbered from 0 in call order.</summary>
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		static readonly Dictionary<int, string> _typed = new Dictionary<int, string>();
		static readonly List<KeyValuePair<Rect, string>> _controls = new List<KeyValuePair<Rect, string>>();

		/// <summary>Host API: the text the player typed into control <paramref name="index"/> (taken at the next OnGUI).</summary>
		public static void Type(int index, string text) { _typed[index] = text; }
		/// <summary>Host API: the text controls drawn in the last frame, in call order.</summary>
		public static List<KeyValuePair<Rect, string>> Controls { get { return _controls.ToList(); } }

		internal static void Reset() { _typed.Clear(); _controls.Clear(); }
		internal static void BeginFrame() { _controls.Clear(); }

		static string Control(Rect position, string text)
		{
			int id = _controls.Count;
			string typed;
			if (_typed.TryGetValue(id, out typed)) { _typed.Remove(id); text = typed; }
			_controls.Add(new KeyValuePair<Rect, string>(position, text));
			return text;
		}
		public static string TextArea(Rect position, string text) { return Control(position, text); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Control(position, text); }
		public static string TextField(Rect position, string text) { return Control(position, text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Control(position, text); }
	}
}
