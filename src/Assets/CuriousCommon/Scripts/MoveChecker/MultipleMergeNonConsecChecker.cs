/*
 * Reports the newest state when it merged exactly 4 times and those merges fall on alternating
 * slots of the chosen half, either all four even positions or all four odd ones. PreMergeIn
 * selects indexes 8–15 instead of 0–7.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class MultipleMergeNonConsecChecker : IMoveChecker
    {
		public CheckerReport _checkerReport;
		public string _pattern = "F";

		public MultipleMergeNonConsecChecker ()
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
			// Requiring exactly 4 leaves only the two alternating layouts to test, so 3 or 5
			// merges return 0 here.
			if (count != 4) return 0;

			// Check if every other slot is merged (magnet / object)
			if (_ringState[_ringState.Count - 1].PreMergeIn) {
				int slot1 = 8;
				int slot2 = 10;
				int slot3 = 12;
				int slot4 = 14;
				int slot5 = 9;
				int slot6 = 11;
				int slot7 = 13;
				int slot8 = 15;

				// && binds tighter than ||, so this reads as (8, 10, 12 and 14 all merged) or (9,
				// 11, 13 and 15 all merged).
				if ((_ringState[_ringState.Count - 1].MergeSlot[slot1] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot2] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot3] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot4] > 0) 
				 || 
				(_ringState[_ringState.Count - 1].MergeSlot[slot5] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot6] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot7] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot8] > 0)) {

					List<RingState> list = new List<RingState>();
					list.Add(_ringState[_ringState.Count - 1]);
					this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
					return count;
				}
				else {
					return 0;
				}
			}
			else {
				int slot1 = 0;
				int slot2 = 2;
				int slot3 = 4;
				int slot4 = 6;
				int slot5 = 1;
				int slot6 = 3;
				int slot7 = 5;
				int slot8 = 7;

				// Applies the same test to the object half: either 0, 2, 4 and 6 are all merged,
				// or 1, 3, 5 and 7 are. For example, merges at 1, 3, 5 and 7 pass.
				if ((_ringState[_ringState.Count - 1].MergeSlot[slot1] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot2] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot3] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot4] > 0) 
				 || 
				(_ringState[_ringState.Count - 1].MergeSlot[slot5] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot6] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot7] > 0) && 
				(_ringState[_ringState.Count - 1].MergeSlot[slot8] > 0)) {
					List<RingState> list = new List<RingState>();
					list.Add(_ringState[_ringState.Count - 1]);
					this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
					
					return count;
				}
				else {
					return 0;
				}
			}

        }
    }
}
