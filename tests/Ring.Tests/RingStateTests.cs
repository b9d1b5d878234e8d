using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	/// <summary>The board rules as RingState computes them (worked examples of the gameplay notes).</summary>
	public class RingStateTests
	{
		// outer ring [0..7], inner ring [8..15]
		static readonly int[] Board = { 2, 4, 0, 0, 0, 0, 0, 8, /**/ 4, 2, 0, 8, 0, 0, 0, 0 };

		static RingState Move(RingMove move, bool preMergeIn = false, int[] board = null)
		{
			return new RingState((int[])(board ?? Board).Clone(), 0, 0, preMergeIn, true, move, 1f, 0);
		}

		[Fact]
		public void OuterTurnClockwiseMergesIntoTheOuterRing()
		{
			RingState s = Move(RingMove.TURN_CLOCKWISE_EXT);
			Assert.Equal(new[] { 8, 2, 4, 0, 0, 0, 0, 0, 4, 2, 0, 8, 0, 0, 0, 0 }, s.PreMergeState);
			Assert.Equal(new[] { 8, 4, 4, 0, 0, 0, 0, 0, 4, 0, 0, 8, 0, 0, 0, 0 }, s.PosState);
			Assert.Equal(1, s.MergeCount);
			Assert.Equal(4, s.MergeSlot[1]);
			Assert.True(s.PosMergeIn);
		}

		[Fact]
		public void MergeIntoTheInnerRingMarksTheInnerSlot()
		{
			RingState s = Move(RingMove.TURN_CLOCKWISE_EXT, true);
			Assert.Equal(new[] { 8, 0, 4, 0, 0, 0, 0, 0, 4, 4, 0, 8, 0, 0, 0, 0 }, s.PosState);
			Assert.Equal(4, s.MergeSlot[9]);
			Assert.Equal(0, s.MergeSlot[1]);
			Assert.False(s.PosMergeIn);
		}

		[Fact]
		public void OuterTurnAnticlockwiseMergesColumnZero()
		{
			RingState s = Move(RingMove.TURN_ANTICLOCKWISE_EXT);
			Assert.Equal(new[] { 8, 0, 0, 0, 0, 0, 8, 2, 0, 2, 0, 8, 0, 0, 0, 0 }, s.PosState);
			Assert.Equal(8, s.MergeNum);
		}

		[Fact]
		public void InnerTurnsMoveTheInnerRing()
		{
			Assert.Equal(new[] { 2, 8, 0, 0, 0, 0, 0, 8, 0, 0, 2, 0, 8, 0, 0, 0 }, Move(RingMove.TURN_CLOCKWISE_INT).PosState);
			Assert.Equal(new[] { 4, 4, 0, 0, 0, 0, 0, 8, 0, 0, 8, 0, 0, 0, 0, 4 }, Move(RingMove.TURN_ANTICLOCKWISE_INT).PosState);
		}

		[Fact]
		public void FlipSwapsTheThreeColumnsOfItsY()
		{
			RingState s = Move(RingMove.FLIP_UP);
			Assert.Equal(new[] { 4, 4, 0, 8, 0, 0, 0, 8, 2, 2, 0, 0, 0, 0, 0, 0 }, s.PosState);
			Assert.Equal(0, s.MergeCount);
			Assert.False(s.PosMergeIn);
		}

		[Fact]
		public void TheNewTileGoesIntoItsSlot()
		{
			RingState s = new RingState((int[])Board.Clone(), 12, 4, false, true, RingMove.FLIP_UP, 1f, 0);
			Assert.Equal(4, s.PosState[12]);
			Assert.Equal(0, s.PreAddState[12]);
		}
	}
}
