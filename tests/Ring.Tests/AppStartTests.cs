/*
 * Tests that saved user data survives an app restart: a profile with its play history, a rewritten
 * history item, a compressed report JSON, and an auto-save whose completion is posted back to the
 * starting thread. Each test begins with TestScene.Reset and StartApp and ends with Host.SendQuit.
 * Restart is the point where anything not written to disk would be lost.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	public class AppStartTests
	{
		/// <summary>
		/// Builds an item marked dirty and complete with a fixed move count of 12. After a restart,
		/// that count shows the item's fields came back from disk and were not left at defaults.
		/// </summary>
		static RingPlayHistoryItemProxy NewHistoryItem(string score, string reportJson)
		{
			RingPlayHistoryItemProxy item = new RingPlayHistoryItemProxy();
			item.Score = score;
			item.TotalNumOfMove = 12;
			item.ReportJSON = reportJson;
			item.IsDirty = true;
			item.IsComplete = true;
			return item;
		}

		[Fact]
		public void AppStartLoadsTheSavedProfileWithItsHistory()
		{
			TestScene.Reset();
			RingAppManager app = TestScene.StartApp();
			Assert.Empty(app.historyList);
			// The profile is read through a clone cast back to RingUserProfile, so the count is
			// checked on a copy rather than on the live object.
			Assert.Equal(0, ((RingUserProfile)((System.ICloneable)app.SelectedUserProfile).Clone()).PlayHistoryCount);	// no history yet
			string guid = app.SelectedUserProfile.GUID;
			Assert.False(string.IsNullOrEmpty(guid));

			app.SelectedUserProfile.HighestScore = "256";
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("256", ""));
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("64", ""));
			app.DataMgr.SaveCompleteCurrentUser();

			// After the restart the score, both items in order and the same GUID must come back.
			// Index 1 must be the "64" item.
			app = TestScene.Restart();
			Assert.Equal("256", app.SelectedUserProfile.HighestScore);
			Assert.Equal(2, app.historyList.Count);
			Assert.Equal(guid, app.SelectedUserProfile.GUID);
			RingPlayHistoryItemProxy second;
			Assert.True(app.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(1, out second));
			Assert.Equal("64", second.Score);
			Assert.Equal(12, second.TotalNumOfMove);
			Host.SendQuit();
		}

		[Fact]
		public void ARewrittenItemReplacesItsFileAndADuplicateOfIt()
		{
			TestScene.Reset();
			RingAppManager app = TestScene.StartApp();
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("64", ""));
			app.DataMgr.SaveCompleteCurrentUser();
			string dir = Path.Combine(TestScene.DataPath, "history1", "000");
			// Single throws unless the save wrote exactly one file into that folder. The copy then
			// gives the next save a stale file to deal with.
			File.Copy(Directory.GetFiles(dir).Single(), Path.Combine(dir, "000unn"));	// a second file for index 0

			((RingPlayHistoryItemProxy)app.SelectedUserProfile.PlayHistory[0]).Score = "128";
			app.DataMgr.SaveCompleteCurrentUser();
			// Only one file starting with "000" may remain, so the second save removed both the
			// old file and its copy.
			Assert.Single(Directory.GetFiles(dir, "000*"));

			app = TestScene.Restart();
			RingPlayHistoryItemProxy loaded;
			Assert.True(app.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(0, out loaded));
			Assert.Equal("128", loaded.Score);
			loaded.HistoryItem = null;	// unloaded: the proxy answers from its own fields again
			Assert.Equal(loaded._score, loaded.Score);
			Host.SendQuit();
		}

		/// <summary>A game thread's context: what is posted to it waits until the thread runs it.</summary>
		sealed class GameThreadContext : SynchronizationContext
		{
			/// <summary>
			/// Only Post is overridden. A posted callback is queued here and runs only when the
			/// test takes it and calls it, just as a game loop would.
			/// </summary>
			public readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> Posted = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
			public override void Post(SendOrPostCallback d, object state) { Posted.Add(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
		}

		[Fact]
		public void TheAutoSaveWaitsOnItsWorkerNotOnTheThreadThatStartedIt()
		{
			TestScene.Reset();
			TestScene.StartApp();
			GameThreadContext game = new GameThreadContext();
			SynchronizationContext.SetSynchronizationContext(game);
			RingBgSaver saver = new RingBgSaver(1000);
			try
			{
				saver.StartAutoSave();
				KeyValuePair<SendOrPostCallback, object> completed;
				// Waits up to 5000 ms for the saver to post its completion, then checks that the
				// file it wrote exists.
				Assert.True(game.Posted.TryTake(out completed, 5000), "the save completes");
				Assert.True(File.Exists(Path.Combine(TestScene.DataPath, "dat1")));
				System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
				// The posted callback is run on the test thread and must return within 500 ms. A
				// callback that blocked on the save work would fail this check.
				completed.Key(completed.Value);
				Assert.True(watch.ElapsedMilliseconds < 500, "the game thread waited " + watch.ElapsedMilliseconds + " ms");
			}
			finally
			{
				// Stops the saver and clears the context even when an assertion fails, so later
				// tests on this thread post nothing into this queue.
				saver.StopAutoSave();
				SynchronizationContext.SetSynchronizationContext(null);
			}
			Host.SendQuit();
		}

		[Fact]
		public void ReportJsonIsStoredCompressedAndComesBackEqual()
		{
			TestScene.Reset();
			RingAppManager app = TestScene.StartApp();
			// The run of 2000 'x' characters makes the text very repetitive, so a compressed file
			// must come out smaller than the JSON.
			string json = "\"profileID\":\"7\",\"score\":\"128\",\"states\":[" + new string('x', 2000) + "]";
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("128", json));
			app.DataMgr.SaveCompleteCurrentUser();

			RingPlayHistoryItemProxy saved = (RingPlayHistoryItemProxy)app.SelectedUserProfile.PlayHistory[0];
			Assert.Equal(json, saved.ReportJSON);
			Assert.False(saved.IsDirty);
			string[] files = System.IO.Directory.GetFiles(System.IO.Path.Combine(TestScene.DataPath, "history1", "000"));
			Assert.Single(files);
			Assert.True(new System.IO.FileInfo(files[0]).Length < json.Length, "the history file holds the JSON compressed");

			app = TestScene.Restart();
			RingPlayHistoryItemProxy loaded;
			Assert.True(app.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(0, out loaded));
			Assert.Equal(json, loaded.ReportJSON);
			// After ReportJSON has been read back equal, the loaded proxy must report its JSON as
			// not compressed.
			Assert.False(loaded.IsJsonCompressed);
			Host.SendQuit();
		}
	}
}
