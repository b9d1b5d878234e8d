/*
 * Reports the newest state alone when it merged 3 or more times in one move, returning that merge
 * count. Otherwise it returns 0 and leaves the previous report in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class MultipleMergeChecker : IMoveChecker
    {
		public CheckerReport _checkerReport;
		public string _pattern = "D";

		public MultipleMergeChecker ()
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
			if (_ringState.Count < 1) return 0;
			int count = _ringState[_ringState.Count - 1].MergeCount;

			if (count < 3) return 0;
			List<RingState> list = new List<RingState>();
			list.Add(_ringState[_ringState.Count - 1]);
			this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
			return count;
        }
    }
}
