using System.Linq;
using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	/// <summary>The number game played through the example's ring scene, as a player's touches reach it.</summary>
	public class PlayTests
	{

		static int[] Board()
		{
			return TestScene.Profile.ExternalIntArr.Concat(TestScene.Profile.InternalIntArr).Select(n => n < 0 ? 0 : n).ToArray();
		}


		[Fact]
		public void TurnMergeScoreNewTileThenFlip()
		{
			TestScene.Reset();
			Random.InitState(7);
			NumberRing board = TestScene.StartRing(p => TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 }));
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);

			TestScene.Do("turn cw");
			RingState turn = TestScene.Profile.RingState.Last();
			Assert.Equal(RingMove.TURN_CLOCKWISE_EXT, turn.UsedMove);
			Assert.Equal(1, turn.MergeCount);
			Assert.Equal("4", TestScene.Profile.Score);
			Assert.Equal("4", TestScene.Shown("NumberRing/Score"));
			int[] afterTurn = Board();
			Assert.Equal(4, afterTurn[1]);
			Assert.Equal(2, afterTurn.Count(n => n > 0));	// the merged 4 and a new tile
			Assert.Contains(afterTurn.Where((n, i) => i != 1), n => n == 2 || n == 4);

			// the same flip twice: each swaps the same three columns (column 1 holds the merged 4)
			for (int f = 0; f < 2; f++)
			{
				TestScene.Do("flip down");
				RingState flip = TestScene.Profile.RingState.Last();
				Assert.Equal(RingMove.FLIP_DOWN, flip.UsedMove);
				Assert.Equal(afterTurn, flip.PreMoveState);
				foreach (int c in new[] { 1, 4, 7 })
				{
					Assert.Equal(afterTurn[c], flip.PreMergeState[c + 8]);
					Assert.Equal(afterTurn[c + 8], flip.PreMergeState[c]);
				}
				Assert.Equal(flip.PreAddState.Count(n => n > 0) + 1, Board().Count(n => n > 0));
				Assert.Equal(flip.PosState, Board());	// the board itself flipped, as recorded
				afterTurn = Board();
			}
			Host.SendQuit();
		}

		[Fact]
		public void AFullBoardEndsTheGameKeepsItAndTheReportLeadsToANewRound()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing(p => TestScene.SavedBoard(p,
				TestScene.FullOuter, TestScene.FullInner, "100"));

			TestScene.Do("flip up");
			Assert.Equal(1, TestScene.Profile.PlayHistoryCount);
			RingPlayHistoryItemProxy item = (RingPlayHistoryItemProxy)TestScene.Profile.PlayHistory[0];
			Assert.Equal(1, item.OffFlipUp);
			Assert.Equal(1, item.TotalNumOfMove);
			Assert.Equal("100", item.Score);
			Assert.Contains(item.RingState, st => st.UsedMove == RingMove.FLIP_UP);

			TestScene.Do("wait 2");
			Assert.Equal(GameState.REPORT, board._gameState);
			TestScene.Do("tap cancel");
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			Assert.Equal(2, Board().Count(n => n > 0));
			Assert.Equal("0", TestScene.Shown("NumberRing/Score"));

			RingAppManager app = TestScene.Restart();
			Assert.Single(app.historyList);
			RingPlayHistoryItemProxy kept;
			Assert.True(app.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(0, out kept));
			Assert.Equal(1, kept.OffFlipUp);
			Host.SendQuit();
		}

		[Fact]
		public void TheBoardIsSavedAfterEveryMoveAndComesBackAfterARestart()
		{
			TestScene.Reset();
			TestScene.StartRing(p => TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 }));
			TestScene.Do("turn cw");
			int[] played = Board();
			var shown = Host.VisibleTexts().Where(t => t.Key.StartsWith("NumberRing/")).Select(t => t.Value).OrderBy(v => v).ToList();

			Host.SendQuit();
			TestScene.Reset(false);
			TestScene.StartRing();
			Assert.Equal(played, Board());
			Assert.Equal(shown, Host.VisibleTexts().Where(t => t.Key.StartsWith("NumberRing/")).Select(t => t.Value).OrderBy(v => v).ToList());
			Assert.Equal("4", TestScene.Shown("NumberRing/Score"));
			Host.SendQuit();
		}

		[Fact]
		public void ANewTileGoesToARingInProportionToItsFreeSlots()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing();
			board._dynExternalOrderList = new System.Collections.Generic.List<int> { 0, 1, 2, 3, 4, 5, 6 };
			board._dynInternalOrderList = new System.Collections.Generic.List<int> { 7 };
			System.Reflection.MethodInfo ring = typeof(RingBase).GetMethod("AddNumberHelper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			Random.InitState(3);
			int outer = Enumerable.Range(0, 400).Count(i => (int)ring.Invoke(board, null) == 0);
			Assert.InRange(outer, 320, 380);	// 7 of 8 free slots are outer
			Host.SendQuit();
		}

		[Fact]
		public void AutoPlayNextPlaysTheSuggestedMove()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing(p => TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 }));
			Assert.Equal(RingMove.TURN_CLOCKWISE_EXT, board._moveInspector.TargetMove.RingMove);
			TestScene.Do("tap AutoPlay_Next");
			Assert.Equal(RingMove.TURN_CLOCKWISE_EXT, TestScene.Profile.RingState.Last().UsedMove);
			Assert.Equal("4", TestScene.Profile.Score);

			TestScene.Do("tap AutoPlay_Play");
			TestScene.Do("tap AutoPlay_Stop");
			int moves = TestScene.Profile.RingState.Length;
			TestScene.Do("wait 3");
			Assert.False(board._isAutoPlayRun);
			Assert.Equal(moves, TestScene.Profile.RingState.Length);
			Host.SendQuit();
		}
	}
}
