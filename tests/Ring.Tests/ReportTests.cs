using System.Linq;
using SimpleJSON;
using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	/// <summary>The report screen (RingReport) after games played in the example's ring scene.</summary>
	public class ReportTests
	{

		/// <summary>A game whose one flip fills the board: game over, then the report opens.</summary>
		static NumberRing PlayOneFlipGame(bool keepData = false)
		{
			TestScene.Reset(!keepData);
			NumberRing board = TestScene.StartRing(p => TestScene.SavedBoard(p, TestScene.FullOuter, TestScene.FullInner, "100"));
			TestScene.Do("flip up");
			TestScene.Do("wait 2");
			return board;
		}

		[Fact]
		public void TheReportShowsTheRecordedGame()
		{
			NumberRing board = PlayOneFlipGame();
			Assert.Equal(GameState.REPORT, board._gameState);
			Assert.Equal("100", TestScene.Shown("Report/_score"));
			Assert.Equal("1", TestScene.Shown("Report/_totalMove"));
			Assert.Equal("0", TestScene.Shown("Report/_AveMerge"));
			// move counts: anticlockwise, clockwise, up, right, down, left
			Assert.Equal(new[] { "0", "0", "1", "0", "0", "0" }, Enumerable.Range(0, 6).Select(i => TestScene.Shown("Report/_moveCounts_" + i)).ToArray());
			Assert.Equal("1 / 1", TestScene.Shown("Report/historyIndex"));
			// risk response counts turns only: a flip-only game leaves every occupancy at 0
			Assert.All(Enumerable.Range(0, 15), i => Assert.Equal("0", TestScene.Shown("Report/TotalRiskResponse_" + i)));

			// the good/bad-time indicators stand over the middle of the bar with the shortest/longest time, the first bar too
			RingReport report = board._ringReport;
			Transform[] bars = report._goodTimeBadTimeRatioBar;
			report.GetRatioBarRT(bars, -4.25f, 2.47f, 0.25f, 3.4f, new[] { 4f, 1f, 2f, 2f, 2f, 2f, 2f, 2f });
			Assert.Equal(bars[0].localPosition.x + bars[0].localScale.x * 2.47f / 2, report._badIndicator.localPosition.x, 4);
			Assert.Equal(bars[1].localPosition.x + bars[1].localScale.x * 2.47f / 2, report._goodIndicator.localPosition.x, 4);
			Host.SendQuit();
		}

		[Fact]
		public void ToJsonParsesBackWithTheGame()
		{
			NumberRing board = PlayOneFlipGame();
			RingUserProfile profile = RingAppManager.Instance.SelectedUserProfile;
			RingPlayHistoryItemProxy item;
			Assert.True(profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(0, out item));

			JSONNode json = JSON.Parse("{" + board._ringReport.ToJSON() + "}");
			Assert.Equal("100", json["score"].Value);
			Assert.Equal(0, json["reportInternalIndex"].AsInt);
			Assert.Equal(1, json["flipUp"].AsInt);
			Assert.Equal(1, json["numOfMove"].AsInt);
			Assert.False(json["reportInternalSubmittedFlag"].AsBool);
			Assert.Equal(item.RingStateCount, json["states"].Count);
			Assert.Contains(Enumerable.Range(0, json["states"].Count), i => json["states"][i]["move"].Value == "FLIP_UP");
			foreach (string key in new[] { "profileID", "riskResponseRA", "delayGratificationIGI", "willingnessGTI", "hesitationMean", "reportTs", "gameDuration", "aveMergePerMove", "aveResponseTime", "firstMoveTs", "gameOverTs", "version", "ringGameSetting", "deviceInfo" })
				Assert.True(json[key].Value != "" || json[key].Count > 0, key);
			Assert.Equal(item.ReportJSON, board._ringReport.ToJSON());
			Host.SendQuit();
		}

		[Fact]
		public void PreviousAndNextPageBetweenTwoReports()
		{
			PlayOneFlipGame();
			Host.SendQuit();
			PlayOneFlipGame(true);
			Assert.Equal("2 / 2", TestScene.Shown("Report/historyIndex"));
			// the last game's risk orders: one game gives at most 1 for each of five ranges
			System.Func<string[]> riskOrders = () => Enumerable.Range(0, 3).SelectMany(i => new[] { TestScene.Shown("Report/_TextMeshRTOrder_" + i), TestScene.Shown("Report/_TextMeshNRTOrder_" + i) }).ToArray();
			string[] orders = riskOrders();
			Assert.All(orders, o => Assert.InRange(float.Parse(o, System.Globalization.CultureInfo.InvariantCulture), 0f, 5f));

			TestScene.Do("tap previous");
			Assert.Equal("1 / 2", TestScene.Shown("Report/historyIndex"));
			TestScene.Do("tap previous");
			Assert.Equal("1 / 2", TestScene.Shown("Report/historyIndex"));
			TestScene.Do("tap next");
			Assert.Equal("2 / 2", TestScene.Shown("Report/historyIndex"));
			TestScene.Do("swipe right");
			Assert.Equal("1 / 2", TestScene.Shown("Report/historyIndex"));
			TestScene.Do("swipe left");
			Assert.Equal("2 / 2", TestScene.Shown("Report/historyIndex"));
			Assert.Equal(orders, riskOrders());
			Host.SendQuit();
		}
	}
}
