/*
 * Reports a flip that is immediately followed by a turn with a merge count of at least 2. It
 * returns that merge count, and the report holds only those two states.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class FlipMergeChecker : IMoveChecker
    {
		public CheckerReport _checkerReport;
		public string _pattern = "H";

		public FlipMergeChecker ()
		{
		}

		public string Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		public CheckerReport CheckerReport
		{
			get { return _checkerReport; }
			set { _checkerReport = value; }
		}

		//important point
		public int Check(List<RingState> _ringState)
        {
			if (_ringState.Count < 2) return 0;

			// Only the two newest states matter. For example, a FLIP followed by a TURN that
			// merged 3 times returns 3, while a merge count of 1 returns 0.
			if (_ringState[_ringState.Count - 2].UsedMove.ToString().StartsWith("FLIP") &&
			    _ringState[_ringState.Count - 1].UsedMove.ToString().StartsWith("TURN")) {

				int count = _ringState[_ringState.Count - 1].MergeCount;
				
				if (count < 2) return 0;
					
				List<RingState> list = new List<RingState>();
				list.Add(_ringState[_ringState.Count - 2]);
				list.Add(_ringState[_ringState.Count - 1]);
				
				this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
				return count;
			}
			return 0;
        }
    }
}
