// Replacement for the community Task coroutine wrapper (outside code no registry serves): runs a
// coroutine on a hidden MonoBehaviour so it can be started and stopped from any class.
using System.Collections;
using UnityEngine;

public class Task
{
	class TaskRunner : MonoBehaviour { }

	static TaskRunner _runner;
	readonly IEnumerator _coroutine;
	bool _running, _stopped;

	public bool Running { get { return _running; } }

	public Task(IEnumerator c, bool autoStart = true)
	{
		_coroutine = c;
		if (autoStart) Start();
	}

	public void Start()
	{
		if (_runner == null)
		{
			GameObject go = new GameObject("TaskManager");
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<TaskRunner>();
		}
		_running = true;
		_runner.StartCoroutine(Wrapper());
	}

	public void Stop()
	{
		_stopped = true;
		_running = false;
	}

	IEnumerator Wrapper()
	{
		while (_running && !_stopped)
		{
			if (_coroutine != null && _coroutine.MoveNext()) yield return _coroutine.Current;
			else _running = false;
		}
	}
}
