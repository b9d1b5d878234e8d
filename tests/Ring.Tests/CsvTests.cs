using System.IO;
using System.Linq;
using TALVEFEN.Ring;
using UnityEngine;
using Xunit;

namespace Ring.Tests
{
	public class CsvTests
	{
		[Fact]
		public void TheLastGameExportHasARowPerStateWithItsMovesAndCounts()
		{
			TestScene.Reset();
			TestScene.StartRing(p => TestScene.SavedBoard(p,
				TestScene.FullOuter, TestScene.FullInner, "100"));
			TestScene.Do("flip up");
			TestScene.Do("wait 2");
			RingPlayHistoryItemProxy item = (RingPlayHistoryItemProxy)RingAppManager.Instance.SelectedUserProfile.PlayHistory[0];

			TestScene.Do("key M");
			string file = Directory.GetFiles(TestScene.DataPath, "lastHistory_*.csv").Single();
			RingCsvClient[] rows = CsvFiles.CsvFile.Read<RingCsvClient>(file).ToArray();
			Assert.Equal(item.RingStateCount, rows.Length);
			Assert.Equal(item.RingState.Select(s => s.UsedMove.ToString()), rows.Select(r => r.Move));
			Assert.Equal("1", rows[0].UCount);
			Assert.Equal("0", rows[0].ACount);
			Host.SendQuit();
		}

		[Fact]
		public void ExportingTheLastGameAgainGivesTheSameRows()
		{
			TestScene.Reset();
			// a turn merging two columns (16s, 32s), then flips (a flip never merges here) until the board is full
			TestScene.StartRing(p => TestScene.SavedBoard(p,
				new[] { 16, 32, 2048, 4096, 8192, 16384, 32768, 65536 }, new[] { 8, 16, 32, 64, 128, 256, 512, 1024 }));
			TestScene.Do("turn cw");
			Assert.Equal(2, TestScene.Profile.RingState.Last().MergeCount);
			TestScene.Do("flip up");
			TestScene.Do("flip up");
			TestScene.Do("wait 2");
			Assert.Equal(1, TestScene.Profile.PlayHistoryCount);

			System.Func<string[]> export = () =>
			{
				TestScene.Do("key M");
				string file = Directory.GetFiles(TestScene.DataPath, "lastHistory_*.csv").Single();
				string[] lines = File.ReadAllLines(file);
				File.Delete(file);
				return lines;
			};
			string[] first = export();
			Assert.Equal(first, export());
			Host.SendQuit();
		}

		[Fact]
		public void EachConditionGetsItsAverageWithTheMove()
		{
			TestScene.Reset();
			RingCsv csv = new GameObject("Csv").AddComponent<RingCsv>();
			Host.Step(1f / 30f);
			float[] rts = new float[7];
			int[] counts = new int[7];
			csv.GetStatistics(new VelveNo.Curious.Ring.RingState(new int[16], 0, 0, false, true, RingMove.TURN_CLOCKWISE_EXT, 1.5f, 0), rts, counts);
			Assert.Equal(1.5f, rts[5]);	// time of day
			Assert.Equal(1.5f, rts[6]);	// day of week
		}
	}
}
