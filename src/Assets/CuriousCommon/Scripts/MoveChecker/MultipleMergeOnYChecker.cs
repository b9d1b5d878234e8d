/*
 * Decides whether the newest ring state in a move history shows a three-way merge whose merged
 * slots form one fixed spaced pattern, and records it if so. Check reads only the last list entry
 * and requires its MergeCount to be exactly 3. It then tests four rotations of the pattern on
 * either the outer slots 0–7 or, when PreMergeIn is set, the inner slots 8–15. A hit stores a
 * CheckerReport holding that single state and returns 3; every other path returns 0.
 */
using System.Collections.Generic;
using System.Linq;
using VelveNo.Curious.Ring;

namespace VelveNo.Curious.Ring.MoveChecker
{
    public class MultipleMergeOnYChecker : IMoveChecker
    {
        public CheckerReport _checkerReport;
        public string _pattern = "G";

        public MultipleMergeOnYChecker()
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

        /// <summary>
        /// Returns 0 for an empty list. On any miss, _checkerReport keeps whatever an earlier
        /// successful call stored.
        /// </summary>
        public int Check(List<RingState> _ringState)
        {
            if (_ringState.Count < 1)
            {
                return 0;
            }
            int bestUseMergeCount = _ringState[_ringState.Count - 1].MergeCount;
            if (bestUseMergeCount != 3)
            {
                return 0;
            }
            if(_ringState[_ringState.Count-1].PreMergeIn)
            {
                // i takes 0, 2, 4 and 6, so the slot triple is {i, i+3, i+5} mod 8. For i = 6 that
                // is slots 6, 1 and 3, or inner slots 14, 9 and 11. A slot counts as merged when
                // its MergeSlot value is above 0.
                for (int i = 0; i != 8; i += 2)
                {
                    int firstInnerCheckCollapserPos = i + 8;
                    int secondInnerCheckCollapserPos = (i + 3) % 8 + 8;
                    int thirdInnerCheckCollapserPos = (i + 5) % 8 + 8;
                    if (_ringState[_ringState.Count - 1].MergeSlot[firstInnerCheckCollapserPos] > 0 && _ringState[_ringState.Count - 1].MergeSlot[secondInnerCheckCollapserPos] > 0 && _ringState[_ringState.Count - 1].MergeSlot[thirdInnerCheckCollapserPos] > 0)
                    {
                        List<RingState> tmpState = new List<RingState>();
                        tmpState.Add(_ringState[_ringState.Count - 1]);
                        // Only the first matching rotation is reported, and the returned value
                        // equals bestUseMergeCount, which is 3 on this path.
                        _checkerReport = new CheckerReport(this.GetType().Name, bestUseMergeCount, tmpState);
                        return bestUseMergeCount;
                    }
                }
                return 0;
            }
            else
            {
                for (int i = 0; i != 8; i += 2)
                {
                    int firstCheckCollapserSlot = i;
                    int secondCheckCollapserSlot = (i + 3) % 8;
                    int thirdCheckCollapserSlot = (i + 5) % 8;
                    if (_ringState[_ringState.Count - 1].MergeSlot[firstCheckCollapserSlot] > 0 && _ringState[_ringState.Count - 1].MergeSlot[secondCheckCollapserSlot] > 0 && _ringState[_ringState.Count - 1].MergeSlot[thirdCheckCollapserSlot] > 0)
                    {
                        List<RingState> tmpState = new List<RingState>();
                        tmpState.Add(_ringState[_ringState.Count - 1]);
                        _checkerReport = new CheckerReport(this.GetType().Name, bestUseMergeCount, tmpState);
                        return bestUseMergeCount;
                    }
                }
            }
            return 0;
        }
    }
}
