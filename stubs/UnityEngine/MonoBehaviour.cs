// Stand-in for Unity 4's MonoBehaviour (UnityEngine): the message lifecycle and coroutines, run by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Drops the type argument, so adding a component here never adds the required one with it,
	/// unlike Unity, which adds it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	/// <summary>Resumes at the end of the frame it was yielded in.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _methodName;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _waitUntil;
		internal int _frame;
		internal bool _done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;
		internal List<Coroutine> _coroutines = new List<Coroutine>();
		internal void ClearCoroutines() { _coroutines = new List<Coroutine>(); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return StartCoroutine(e, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { _owner = this, _methodName = methodName };
			c._stack.Push(routine);
			_coroutines.Add(c);
			Host.Resume(c);
			return c;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in _coroutines.ToArray()) if (c._methodName == methodName) Host.StopRoutine(c);
		}
	}
}
