using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ring.Tests
{
	/// <summary>A fresh process, as far as the game goes: an empty scene, no singletons, a data folder.</summary>
	public static class TestScene
	{
		public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "ring-tests-" + System.Environment.ProcessId);

		public static void Reset(bool clearData = true)
		{
			// the game's background workers run as in the player, outside the test runner's context
			System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			Application.persistentDataPath = DataPath;
			if (clearData && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
			Directory.CreateDirectory(DataPath);
			Host.Reset();
			Messenger.Cleanup();
			typeof(RingAppManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>Starts the app as the ring scene does: RingAppManager wakes, then the first frame runs Start.</summary>
		public static RingAppManager StartApp()
		{
			Host.BeginLoad();
			new GameObject("RingAppManager").AddComponent<RingAppManager>();
			Host.EndLoad();
			Host.Step(1f / 30f);
			return RingAppManager.Instance;
		}

		/// <summary>The app quits; a new process starts on the same data folder.</summary>
		public static RingAppManager Restart()
		{
			Host.SendQuit();
			Reset(false);
			return StartApp();
		}
	}
}
