// The host's part of a Unity player, and no more: it loads a scene (creates the objects and components a
// scene would hold), runs the frame loop, turns typed commands into touches and keys, and prints what the
// screen shows. Usage: dotnet run --project example -- <scene>   (commands on standard input)
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float Frame = 1f / 30f;

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "ring";
		if (Environment.GetEnvironmentVariable("RING_LOG") == "1") Debug.Writer = Console.Error;
		Screen.width = 640; Screen.height = 1136; Screen.dpi = 326;

		Host.BeginLoad();
		if (!Scenes.Load(scene, args.Skip(1).ToArray()))
		{
			Console.WriteLine("unknown scene: " + scene + " (ring, halloween, demo, test, kitchen <Script>)");
			return 2;
		}
		Host.EndLoad();
		Scenes.Loaded(args);
		Host.Step(Frame);
		Commands.Settle();
		Console.WriteLine("scene " + scene + " started");
		Scenes.Started(scene);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			if (words[0] == "quit") break;
			try
			{
				if (!Commands.Run(words)) Console.WriteLine("unknown command: " + words[0]);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			if (Host.RequestedLevel != null) { Console.WriteLine("level " + Host.RequestedLevel + " requested (the host has no other level)"); Host.RequestedLevel = null; }
			if (Application.Quitting) { Console.WriteLine("the app quit"); break; }
		}
		Host.SendQuit();
		Console.WriteLine("quit");
		return 0;
	}

	/// <summary>Runs frames for the given time (each frame also gives the game's background workers 1 ms).</summary>
	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += Frame)
		{
			Host.Step(Frame);
			System.Threading.Thread.Sleep(1);
		}
	}
}

