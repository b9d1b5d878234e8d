// Stand-in for the Flurry analytics agent (an outside service that cannot be had here): it logs what it
// was asked and keeps the events in memory; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Libs
{
	public class FlurryAgent
	{
		public readonly List<string> Events = new List<string>();
		public bool InSession { get; private set; }

		void Record(string what)
		{
			lock (Events) Events.Add(what);
			Debug.Log("FlurryAgent (stand-in): " + what);
		}

		public void StartSession() { InSession = true; Record("StartSession"); }
		public void EndSession() { InSession = false; Record("EndSession"); }
		public void EndTimedEvent(string eventName) { Record("EndTimedEvent " + eventName); }
		public void LogEvent(string eventName) { Record("LogEvent " + eventName); }
		public void LogEvent(string eventName, bool timed) { Record("LogEvent " + eventName + (timed ? " (timed)" : "")); }
		public void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
		{
			List<string> p = new List<string>();
			if (parameters != null) foreach (KeyValuePair<string, string> kv in parameters) p.Add(kv.Key + "=" + kv.Value);
			Record("LogEvent " + eventName + " {" + string.Join(", ", p) + "}" + (timed ? " (timed)" : ""));
		}
	}
}
