// The example's commands: each becomes the touches or keys a player would make, then frames run until
// the board waits for input again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using VelveNo.Curious.Ring;

public static class Commands
{
	public static bool Run(string[] words)
	{
		switch (words[0])
		{
			case "show":
				foreach (KeyValuePair<string, string> t in Host.VisibleTexts()) Console.WriteLine(t.Key + " = " + t.Value.Replace("\n", "\\n"));
				if (Scenes.Board is HalloweenRing)
					foreach (Animator a in Host.FindAll<Animator>().Where(a => a.Triggers.Count > 0 && a.gameObject.activeInHierarchy))
						Console.WriteLine(Host.PathOf(a.transform) + " animator = " + a.Triggers.Last());
				List<KeyValuePair<Rect, string>> controls = GUI.Controls;
				for (int i = 0; i < controls.Count; i++) Console.WriteLine("text field " + i + " " + controls[i].Key + " = " + controls[i].Value);
				return true;
			case "wait":
				Program.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				return true;
			case "pause":
				Host.SendPause(true);
				Program.Wait(Program.Frame);
				return true;
			case "resume":
				Host.SendPause(false);
				Program.Wait(Program.Frame);
				return true;
			case "log":
				string[] lines = Debug.Lines;
				foreach (string l in lines.Skip(Math.Max(0, lines.Length - (words.Length > 1 ? int.Parse(words[1]) : 20)))) Console.WriteLine(l);
				return true;
			case "state":
				if (Scenes.Board != null) Console.WriteLine("board: " + Scenes.Board._gameState + ", input " + Scenes.Board._inputState + ", tutorial " + Scenes.Board._tutorialState + ", timeScale " + Time.timeScale + " merge/flip end " + Scenes.Board._mergeEnd + "/" + Scenes.Board._flipEnd);
				if (Scenes.Board != null && Scenes.Board.audio.clip != null) Console.WriteLine("music: " + Scenes.Board.audio.clip.name + (Scenes.Board.audio.isPlaying ? " (playing)" : ""));
				return true;
			case "key":
				Input.QueueKeys(words.Skip(1).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray());
				break;
			case "inspect":
				foreach (System.Reflection.FieldInfo f in Scenes.Kitchen.GetType().GetFields()) Console.WriteLine(f.Name + " = " + f.GetValue(Scenes.Kitchen));
				return true;
			case "trigger":
				Host.Call(Scenes.Kitchen, "OnTriggerEnter2D", Host.FindAll<Collider2D>().First(c => c.name == words[1]));
				break;
			case "click":
			case "tap":
				Vector3 p = ScreenPointOf(words[1]);
				Input.QueueTouches(Touch(TouchPhase.Began, p));
				Input.QueueTouches(Touch(TouchPhase.Ended, p));
				break;
			case "type":
				GUI.Type(int.Parse(words[1]), string.Join(" ", words.Skip(2)).Replace("\\n", "\n"));
				break;
			case "swipe":
				Swipe(words[1] == "left" ? -1 : 1);
				break;
			case "drag":
				Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "turn":
				Turn(words[1] == "cw" ? -1 : 1, words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 40f);
				break;
			case "flip":
				Flip(words[1]);
				break;
			default:
				return false;
		}
		Settle();
		return true;
	}

	static Touch Touch(TouchPhase phase, Vector3 p) { return new Touch { phase = phase, position = p, fingerId = 0, tapCount = 1 }; }

	/// <summary>The screen point of an active target with a collider, seen by an enabled camera that hits it.</summary>
	static Vector3 ScreenPointOf(string name)
	{
		Collider target = Host.FindAll<Collider>().FirstOrDefault(c => c.name == name && c.enabled && c.gameObject.activeInHierarchy);
		if (target == null) throw new Exception("no active target " + name);
		string covered = null;
		foreach (Camera cam in Host.ActiveCameras().OrderByDescending(c => c.tag == "MainCamera"))
		{
			// the target's centre, or the nearest point of it on the screen's edge
			Vector3 centre = cam.WorldToScreenPoint(target.transform.position);
			Vector3 p = new Vector3(Mathf.Clamp(centre.x, 1, Screen.width - 1), Mathf.Clamp(centre.y, 1, Screen.height - 1), 0);
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(p), out hit) && hit.collider == target) return p;
			if (hit.collider != null && centre.x == p.x && centre.y == p.y) covered = Host.PathOf(hit.collider.transform);
		}
		throw new Exception(name + (covered != null ? " is covered by " + covered : " is not on screen"));
	}

	/// <summary>A quick horizontal swipe across the middle of the screen.</summary>
	static void Swipe(int direction)
	{
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		for (int i = 0; i <= 4; i++)
			Input.QueueTouches(Touch(i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved, centre + new Vector3(direction * 60f * i, 0, 0)));
	}

	/// <summary>Drags a slider's knob to a percentage of its track (0 to 100).</summary>
	static void Drag(string slider, float percent)
	{
		Amidakuji_Component_slider s = Host.FindAll<Amidakuji_Component_slider>().First(x => x.name == slider && x.gameObject.activeInHierarchy);
		Camera cam = Host.ActiveCameras().First(c => c.name == "MenuCamera");
		Vector3 from = cam.WorldToScreenPoint(s._knob.position);
		Vector3 to = cam.WorldToScreenPoint(s.transform.TransformPoint(new Vector3((percent / 100f - 0.5f) * s._length, 0, 0)));
		Input.QueueTouches(Touch(TouchPhase.Began, from));
		Input.QueueTouches(Touch(TouchPhase.Moved, (from + to) * 0.5f));
		Input.QueueTouches(Touch(TouchPhase.Ended, to));
	}

	/// <summary>A drag along the outer ring: -1 clockwise, +1 anticlockwise, by the given degrees in steps of 10.</summary>
	static void Turn(int direction, float degrees)
	{
		// the arc starts over the input area (in a battle it is the half of the player whose turn it is)
		Vector3 centre = Camera.main.WorldToScreenPoint(Scenes.Board._externalRing.position);
		Vector3 area = Camera.main.WorldToScreenPoint(Scenes.Board._inputDetector.position) - centre;
		float unit = Camera.main.WorldToScreenPoint(Scenes.Board._externalRing.position + new Vector3(1, 0, 0)).x - centre.x;
		float radius = Mathf.Max(area.magnitude, 2.5f * unit);
		float start = area.magnitude < unit ? 90f : Mathf.Atan2(area.y, area.x) * Mathf.Rad2Deg;
		Func<float, Vector3> at = deg => centre + new Vector3(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad), 0) * radius;
		Input.QueueTouches(Touch(TouchPhase.Began, at(start)));
		for (float d = Mathf.Min(10f, degrees); d <= degrees; d += 10f) Input.QueueTouches(Touch(TouchPhase.Moved, at(start + direction * d)));
		Input.QueueTouches(Touch(TouchPhase.Ended, at(start + direction * degrees)));
	}

	/// <summary>Press the centre, hold outside it towards the direction (up, down, left, right), release there;
	/// "centre" releases where it was pressed.</summary>
	static void Flip(string direction)
	{
		float deg = direction == "up" ? 90 : direction == "down" ? -90 : direction == "left" ? 180 : 0;
		Vector3 centre = Camera.main.WorldToScreenPoint(Scenes.Board._externalRing.position);
		Vector3 outside = centre + new Vector3(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad), 0) * (direction == "centre" ? 0f : 100f);
		Input.QueueTouches(Touch(TouchPhase.Began, centre));
		Input.QueueTouches(Touch(TouchPhase.Moved, centre));	// the finger is still on the centre the frame after it pressed
		for (int i = 0; i < 3; i++) Input.QueueTouches(Touch(TouchPhase.Moved, outside));
		Input.QueueTouches(Touch(TouchPhase.Ended, outside));
	}

	static bool Idle()
	{
		RingBase b = Scenes.Board;
		if (b == null) return true;
		switch (b._gameState)
		{
			case GameState.WAIT_FOR_INPUT: return b._inputState == InputState.NoInput;
			case GameState.PAUSE: return b._pauseMenu._menuCamera.enabled;	// not while the menu loads the report
			case GameState.END: case GameState.REPORT: case GameState.ACHIEVEMENT: case GameState.WIN: return true;
			case GameState.TUTORIAL: return b._tutorialState == TutorialState.TUTORIAL_WAIT_FOR_INPUT;
		}
		return false;
	}

	/// <summary>Plays the queued input, then runs frames until the board has waited for input for a few frames (10 s at most).</summary>
	public static void Settle()
	{
		while (Input.Pending) Host.Step(Program.Frame);
		int idle = 0;
		for (float t = 0; t < 30f && idle < 5; t += Program.Frame)
		{
			Host.Step(Program.Frame);
			idle = Idle() ? idle + 1 : 0;
		}
	}
}
