using System.Collections.Generic;

namespace VelveNo.Curious.Ring.MoveChecker
{
    /// <summary>
    /// Looks for one play pattern in the last states of a game.
    /// </summary>
    public interface IMoveChecker
    {
        string Pattern { get; set; }
        CheckerReport CheckerReport { get; set; }
        /// <returns>The pattern's count in the states (0: not found).</returns>
        int Check(List<RingState> _ringState);
    }
}
