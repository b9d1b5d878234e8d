using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	public class AppStartTests
	{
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
			string guid = app.SelectedUserProfile.GUID;
			Assert.False(string.IsNullOrEmpty(guid));

			app.SelectedUserProfile.HighestScore = "256";
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("256", ""));
			app.SelectedUserProfile.AddPlayHistoryItem(NewHistoryItem("64", ""));
			app.DataMgr.SaveCompleteCurrentUser();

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
		public void ReportJsonIsStoredCompressedAndComesBackEqual()
		{
			TestScene.Reset();
			RingAppManager app = TestScene.StartApp();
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
			Assert.False(loaded.IsJsonCompressed);
			Host.SendQuit();
		}
	}
}
