/*
 * Plays the ring board through TestScene commands ("turn cw", "flip up", "tap name", "wait 2") and
 * checks the saved profile, the board's state fields and the shown texts. The tests cover a
 * two-player battle, the end of a battle and the start of a new one, and the tutorial's fixed
 * order of allowed moves.
 */
using System.Linq;
using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	public class BattleTutorialTests
	{


		[Fact]
		public void InABattleTheMoverScoresAndTheTurnPasses()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing(p =>
			{
				// The first array holds a 2 at index 0 and the second a 2 at index 1. The test
				// expects one clockwise turn to score 2 + 2 = 4 for player one.
				TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 });
				p.IsMultiplayer = true;
				p.PlayerOneTurn = true;
			});
			// Kept so the later check can compare against the mirrored y after the turn passes.
			Vector3 playerOneArea = board._inputDetector.localPosition;

			TestScene.Do("turn cw");
			Assert.Equal(4, TestScene.Profile.PlayerOneScore);
			Assert.Equal(0, TestScene.Profile.PlayerTwoScore);
			Assert.False(TestScene.Profile.PlayerOneTurn);
			// Both score labels change: the mover's shows +4 and the other player's shows -4.
			Assert.Equal("+4", TestScene.Shown("NumberRing/_scoreSetTwo/Player_1/Score"));
			Assert.Equal("-4", TestScene.Shown("NumberRing/_scoreSetTwo/Player_2/Score"));
			Assert.Equal(-playerOneArea.y, board._inputDetector.localPosition.y);	// the input area moves to the other player

			TestScene.Do("turn acw");	// player 2's drag on their own half
			Assert.Equal(RingMove.TURN_ANTICLOCKWISE_EXT, TestScene.Profile.RingState.Last().UsedMove);
			Assert.True(TestScene.Profile.PlayerOneTurn);
			Host.SendQuit();
		}

		[Fact]
		public void ABattleEndsAndANewOneCanStart()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing(p =>
			{
				TestScene.SavedBoard(p, TestScene.FullOuter, TestScene.FullInner);
				p.IsMultiplayer = true;
			});
			TestScene.Do("flip up");
			TestScene.Do("wait 2");
			Assert.Equal(GameState.END, board._gameState);
			TestScene.Do("tap GameOverNewGameDetect");
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			Assert.True(board.IsMultiplayer);
			// After the new game starts, exactly two nonzero numbers must be left across both
			// arrays.
			Assert.Equal(2, TestScene.Profile.ExternalIntArr.Concat(TestScene.Profile.InternalIntArr).Count(n => n > 0));
			Host.SendQuit();
		}

		[Fact]
		public void TheTutorialRefusesOtherMovesAndAdvancesOnTheAllowedOne()
		{
			TestScene.Reset();
			NumberRing board = TestScene.StartRing();
			Assert.Equal(GameState.TUTORIAL, board._gameState);
			Assert.Equal(TutorialNumber.ONE, board._tutorialNumber);
			// Snapshot of both rings, so the check after the refused moves proves they changed
			// nothing.
			int[] before = board._dynExternalIntList.Concat(board._dynInternalIntList).ToArray();

			TestScene.Do("turn cw");
			TestScene.Do("flip down");
			Assert.Equal(TutorialNumber.ONE, board._tutorialNumber);
			Assert.Equal(before, board._dynExternalIntList.Concat(board._dynInternalIntList).ToArray());

			// Only the moves in this order advance the tutorial: anticlockwise to TWO, clockwise
			// to THREE, then down and right flips to END.
			TestScene.Do("turn acw");
			Assert.Equal(TutorialNumber.TWO, board._tutorialNumber);
			TestScene.Do("turn cw");
			Assert.Equal(TutorialNumber.THREE, board._tutorialNumber);
			TestScene.Do("flip down");
			TestScene.Do("flip right");
			Assert.Equal(TutorialNumber.END, board._tutorialNumber);
			TestScene.Do("tap TutorialEndPlane");
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			Assert.True(board.isTutorialShown);
			Host.SendQuit();
		}
	}
}
