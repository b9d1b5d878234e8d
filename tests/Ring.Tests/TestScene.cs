using System.IO;
using System.Linq;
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
			Host.SendQuit();
			// the game's background workers run as in the player, outside the test runner's context
			System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			Application.persistentDataPath = DataPath;
			// the last scene's background saver may still be finishing a write: try again
			for (int i = 0; clearData && Directory.Exists(DataPath); i++)
			{
				try { Directory.Delete(DataPath, true); }
				catch (IOException) when (i < 20) { System.Threading.Thread.Sleep(50); }
			}
			Directory.CreateDirectory(DataPath);
			Host.Reset();
			Messenger.Cleanup();
			foreach (System.Type app in new[] { typeof(RingAppManager), typeof(DemoAppManager), typeof(TestAppManager) })
				app.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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

		/// <summary>Loads one of the example's scenes and runs its first frame.</summary>
		public static void Load(string scene, params string[] args)
		{
			Host.BeginLoad();
			Scenes.Load(scene, args);
			Host.EndLoad();
			Host.Step(1f / 30f);
		}

		/// <summary>The example's ring scene, woken; <paramref name="prepare"/> may set the loaded profile (a saved game) before the first frame.</summary>
		public static NumberRing StartRing(System.Action<TALVEFEN.Ring.RingUserProfile> prepare = null)
		{
			return (NumberRing)StartBoard("ring", prepare);
		}

		public static RingBase StartBoard(string scene, System.Action<TALVEFEN.Ring.RingUserProfile> prepare)
		{
			Host.BeginLoad();
			Scenes.Load(scene, new string[0]);
			Host.EndLoad();
			if (prepare != null) prepare(RingAppManager.Instance.SelectedUserProfile);
			Host.Step(1f / 30f);
			Commands.Settle();
			return Scenes.Board;
		}

		/// <summary>A full board on which no column holds equal numbers, before or after any flip: a flip ends the game.</summary>
		public static readonly int[] FullOuter = { 2, 4, 8, 16, 32, 64, 128, 256 };
		public static readonly int[] FullInner = { 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536 };

		/// <summary>A saved game on the profile, no move made yet (a new profile's first move time stays unset): the rings' numbers (0: empty), the outer ring turning, tutorial seen.</summary>
		public static void SavedBoard(TALVEFEN.Ring.RingUserProfile profile, int[] outer, int[] inner, string score = "0")
		{
			int[] board = new int[16];
			outer.CopyTo(board, 0);
			inner.CopyTo(board, 8);
			profile.RingState = new[] { new VelveNo.Curious.Ring.RingState(board, 0, 0, false, true, RingMove.NONE, 0f, 0) };
			profile.TurnExternal = true;
			profile.HelpShown = true;
			profile.StartGameTimestamp = "2026-12-01 10:00:00.00000";
			profile.IsGameOver = false;
			profile.Score = score;
			profile.ExternalIntArr = System.Array.ConvertAll(outer, n => n == 0 ? -1 : n);
			profile.InternalIntArr = System.Array.ConvertAll(inner, n => n == 0 ? -1 : n);
			profile.ExternalOrderArr = Free(outer);
			profile.ExternalOrderArrCount = profile.ExternalOrderArr.Length;
			profile.InternalOrderArr = Free(inner);
			profile.InternalOrderArrCount = profile.InternalOrderArr.Length;
		}

		static int[] Free(int[] ring)
		{
			System.Collections.Generic.List<int> free = new System.Collections.Generic.List<int>();
			for (int i = 0; i < ring.Length; i++) if (ring[i] == 0) free.Add(i);
			return free.ToArray();
		}

		/// <summary>The selected player profile of the running app.</summary>
		public static TALVEFEN.Ring.RingUserProfile Profile { get { return RingAppManager.Instance.SelectedUserProfile; } }

		/// <summary>The text the screen shows at an object path (null when none).</summary>
		public static string Shown(string path)
		{
			return Host.VisibleTexts().Where(t => t.Key == path).Select(t => t.Value).FirstOrDefault();
		}

		/// <summary>Runs an example command (turn cw, flip up, tap Name ...).</summary>
		public static void Do(string command) { Commands.Run(command.Split(' ')); }

		/// <summary>The app quits; a new process starts on the same data folder.</summary>
		public static RingAppManager Restart()
		{
			Host.SendQuit();
			Reset(false);
			return StartApp();
		}
	}
}
