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
	}
}
