/*
 * Checks whether the newest state's merges, when there are at least 3, form one unbroken arc of
 * slots around the eight-slot ring, and reports that state if so. PreMergeIn chooses which half of
 * MergeSlot is examined, indexes 8–15 or 0–7, and each half is walked with wrap-around.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class MultipleMergeConsecChecker : IMoveChecker
    {
		public CheckerReport _checkerReport;
		public string _pattern = "E";

		public MultipleMergeConsecChecker ()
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
			if (count == 8) // every column merged: all consecutive (the searches below would not end)
			{
				this._checkerReport = new CheckerReport(this.GetType().Name, count, new List<RingState> { _ringState[_ringState.Count - 1] });
				return count;
			}

			// magnet slot check 마지막 Mergein인 Slot이 시작
			if (_ringState[_ringState.Count - 1].PreMergeIn)
			{
				int firstSlot = 8;
				// Walks backward from slot 8 to an unmerged slot, so the forward scan cannot start
				// partway through a run that wraps from 15 to 8.
				while (_ringState[_ringState.Count - 1].MergeSlot[firstSlot] > 0)
				{
					firstSlot = (firstSlot + 8 - 1) % 8 + 8;	// (8~15)
				}
				int i = firstSlot;

				// Scans at most eight slots forward to the first merged slot, counts the run from
				// there and compares it with count. Only that first run is measured, so any gap in
				// the merges returns 0.
				for (int j = 0; j < 8; j++)
				{
					if (_ringState[_ringState.Count - 1].MergeSlot[i] > 0) // merged
					{
						int k = (i + 1) % 8 + 8;
						int mergeSlotCount = 1;
						while (_ringState[_ringState.Count - 1].MergeSlot[k] > 0) // merged
						{
							k = (k + 1) % 8 + 8;
							mergeSlotCount++;
						}

						if (mergeSlotCount == count) //  마지막에 merging이 count 만큼 일어난 것이 연속되면 통과.
						{
							List<RingState> list = new List<RingState>();
							list.Add(_ringState[_ringState.Count - 1]);
							this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
							return count;
						}
						break;
					}
					i = (i + 1) % 8 + 8;
				}
				return 0;
			}
			else
			{
				int firstSlot = 0;
				// Does the same backward walk within 0–7 to reach a slot with no merge.
				while (_ringState[_ringState.Count - 1].MergeSlot[firstSlot] > 0)
				{
					firstSlot = (firstSlot + 8 - 1) % 8;	// (8-1)%8
				}
				int i = firstSlot;

				for (int j = 0; j < 8; j++)
				{
					if (_ringState[_ringState.Count - 1].MergeSlot[i] > 0) // merged
					{
						// For example, with count 3 and slots 1, 2 and 3 merged, the scan starts
						// at 0, finds slot 1, counts slots 1–3 and passes. With slots 1, 2 and 5
						// merged, the run is 2 and the method returns 0.
						int k = (i + 1) % 8;
						int mergeSlotCount = 1;

						while (_ringState[_ringState.Count - 1].MergeSlot[k] > 0) // merged
						{
							k = (k + 1) % 8;
							mergeSlotCount++;
						}
						if (mergeSlotCount == count) //  마지막에 merging이 count 만큼 일어난 것이 연속되면 통과.
						{
							List<RingState> list = new List<RingState>();
							list.Add(_ringState[_ringState.Count - 1]);
							this._checkerReport = new CheckerReport(this.GetType().Name, count, list);
							return count;
						}
						break;
					}
					i = (i + 1) % 8;
				}
				return 0;
			}
		}
    }
}
