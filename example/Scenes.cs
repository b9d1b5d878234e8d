// The scenes the example can load: the objects and components each Unity scene would hold.
using System;
using UnityEngine;
using VelveNo.Curious.Ring;

public static class Scenes
{
	public static bool Load(string name, string[] args)
	{
		switch (name)
		{
			case "ring": Ring(); return true;
		}
		return false;
	}

	public static void Started(string name)
	{
		RingAppManager app = RingAppManager.Instance;
		if (app != null)
		{
			Console.WriteLine(string.Format("profile {0}: highest score {1}, play history {2}, data folder {3}",
				app.SelectedUserProfileIndex, app.SelectedUserProfile.HighestScore, app.historyList.Count, Application.persistentDataPath));
		}
	}

	public static bool Command(string[] words)
	{
		return false;
	}

	static GameObject Object(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent);
		return g;
	}

	static void Ring()
	{
		Object("RingAppManager").AddComponent<RingAppManager>();
	}
}
