/*
 * Runs the same search as the anticlockwise checker, but for moves starting with TURN_CLOCKWISE, a
 * prefix that anticlockwise move names do not share. A run of at least 3 is reported, with the
 * count capped at 19.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class ConsecutiveMergeCTurnChecker : IMoveChecker
    {
		public CheckerReport _checkerReport;
		public string _pattern = "B_2";

		public ConsecutiveMergeCTurnChecker ()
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

		public int Check(List<RingState> _ringState)
        {
			var index = _ringState.Count - 1;
			var count = 0;
			int minLength = 3;

			if (_ringState.Count <= minLength) return 0;
			if (_ringState[index].MergeCount == 0) return 0;

			while (index > 0 
				&& _ringState[index].UsedMove.ToString().StartsWith("TURN_CLOCKWISE") 
				&& _ringState[index - 1].MergeCount > 0)
			{
				index--;
				count++;
			}

			if (count > 19) {
				count = 19;
			}

			if (count < minLength) return 0;

			List<RingState> list = new List<RingState>();
			// Takes the count + 1 newest states: the run plus the merging state before it. Since
			// count ≤ Count − 1, no extra bound is needed.
			for (int i = 0; i <= count; i++) {
				list.Add(_ringState[_ringState.Count - i - 1]);
			}
			this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
			return count;
        }
    }
}
