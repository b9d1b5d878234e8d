using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	public class DelayGratificationTests
	{
		[Fact]
		public void AMoveReachingTheBestTwoStepMergesCountsAsDelayedGratification()
		{
			// outer 2 and 4 one slot before inner 2 and 4: the clockwise turn merges both (the best one step),
			// nothing merges after it, and no other first move leads to more than one merge in two steps
			int[] board = { 2, 0, 4, 0, 0, 0, 0, 0, /**/ 0, 2, 0, 4, 0, 0, 0, 0 };
			RingDelayGratification dg = new RingDelayGratification();
			dg.CalculateDGScore(new RingState(board, 0, 0, false, true, RingMove.TURN_CLOCKWISE_EXT, 1f, 0));
			Assert.Equal(1f, dg.sumOfIG);
			Assert.Equal(1f, dg.sumOfDG);
			Assert.Equal(1f, dg._weightedGratificationLabel[2]);
			Assert.Equal(0f, dg.sumOfUN);
		}
	}
}
