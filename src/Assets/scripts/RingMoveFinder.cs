/*
 * Scores candidate ring moves and picks one to play. TargetRingMove records MergeCount and
 * MergeNum for a RingState, or for a state built from a state plus a move, together with pairing
 * statistics for the outer ring, the inner ring and across the two rings. These statistics are the
 * highest repeated PosState value, how many equal pairs exist and the shortest circular distance
 * between pairs of that value. RingMoveFinder builds these records for single turns, single flips,
 * two turns in a row and a flip followed by a turn. It ranks them by merge count, merge number and
 * then the pairing statistics, breaking full ties with UnityEngine.Random. FindRingMove compares
 * three plans and returns one record whose RingMove is the first move to play.
 */
using VelveNo.Curious.Ring;
using UnityEngine;
using System;

[System.Serializable]
public class TargetRingMove
{
    public RingMove _ringMove;
    public int _MergeCount;
    public int _mergeNum;
    /// <summary>
    /// Distances default to 5, one more than the largest circular distance of 4 on an
    /// eight-position ring, so 5 means no matching pair was found.
    /// </summary>
    public int _ooDistance, _iiDistance, _ioDistance;
    /// <summary>
    /// Each Num holds the largest PosState value that appears in an equal pair. The default
    /// constructor sets it to -1, but GetOO, GetII and GetIO leave 0 when no pair qualifies.
    /// </summary>
    public int _ooNum, _iiNum, _ioNum;
    /// <summary>
    /// Each Count counts every qualifying equal pair, whatever its value, not only the pairs of the
    /// Num value.
    /// </summary>
    public int _ooCount, _iiCount, _ioCount;

    public TargetRingMove()
    {
        _ringMove = RingMove.NONE;
        _MergeCount = -1;
        _mergeNum = -1;
        _ooDistance = 5;
        _iiDistance = 5;
        _ioDistance = 5;
        _ooNum = -1;
        _iiNum = -1;
        _ioNum = -1;
        _ooCount = -1;
        _iiCount = -1;
        _ioCount = -1;
    }

    /// <summary>
    /// Copies every field through the properties. FindRingMove relies on this to adjust MergeCount
    /// and MergeNum on a copy without changing the records held in the arrays returned by the other
    /// finder methods.
    /// </summary>
    public TargetRingMove(TargetRingMove targetRingMove)
    {
        _ringMove = targetRingMove.RingMove;
        _MergeCount = targetRingMove.MergeCount;
        _mergeNum = targetRingMove.MergeNum;
        _ooDistance = targetRingMove.OODistance;
        _iiDistance = targetRingMove.IIDistance;
        _ioDistance = targetRingMove.IODistance;
        _ooNum = targetRingMove.OONum;
        _iiNum = targetRingMove.IINum;
        _ioNum = targetRingMove.IONum;
        _ooCount = targetRingMove.OOCount;
        _iiCount = targetRingMove.IICount;
        _ioCount = targetRingMove.IOCount;
    }

    /// <summary>
    /// Scores a state as it stands and takes the move stored in UsedMove. The Num and Count fields
    /// are not assigned here directly; GetOO, GetII and GetIO set them as a side effect while
    /// returning the distances, so all three calls are needed for those fields to be filled.
    /// </summary>
    public TargetRingMove(RingState ringState)
    {
        _ringMove = ringState.UsedMove;
        _MergeCount = ringState.MergeCount;
        _mergeNum = ringState.MergeNum;
        _ooDistance = GetOO(ringState);
        _iiDistance = GetII(ringState);
        _ioDistance = GetIO(ringState);
    }

    /// <summary>
    /// convert ringState to ringMove applied status
    /// </summary>
    /// <param name="ringState"></param>
    /// <param name="ringMove"></param>
    public TargetRingMove(RingState ringState, RingMove ringMove)
    {
        _ringMove = ringMove;
        // All statistics come from tmpState, the RingState built from ringState and ringMove.
        // RingMove stores the move itself so callers can tell which move produced the scores.
        RingState tmpState = new RingState(ringState, ringMove);
        _MergeCount = tmpState.MergeCount;
        _mergeNum = tmpState.MergeNum;
        _ooDistance = GetOO(tmpState);
        _iiDistance = GetII(tmpState);
        _ioDistance = GetIO(tmpState);
    }

    public RingMove RingMove
    {
        get { return _ringMove; }
        set { _ringMove = value; }
    }

    public int MergeCount
    {
        get { return _MergeCount; }
        set { _MergeCount = value; }
    }

    public int MergeNum
    {
        get { return _mergeNum; }
        set { _mergeNum = value; }
    }

    public int OODistance
    {
        get { return _ooDistance; }
        set { _ooDistance = value; }
    }

    public int IIDistance
    {
        get { return _iiDistance; }
        set { _iiDistance = value; }
    }

    public int IODistance
    {
        get { return _ioDistance; }
        set { _ioDistance = value; }
    }

    public int OONum
    {
        get { return _ooNum; }
        set { _ooNum = value; }
    }

    public int IINum
    {
        get { return _iiNum; }
        set { _iiNum = value; }
    }

    public int IONum
    {
        get { return _ioNum; }
        set { _ioNum = value; }
    }

    public int OOCount
    {
        get { return _ooCount; }
        set { _ooCount = value; }
    }

    public int IICount
    {
        get { return _iiCount; }
        set { _iiCount = value; }
    }

    public int IOCount
    {
        get { return _ioCount; }
        set { _ioCount = value; }
    }

    /// <summary>
    /// Visits each unordered pair of outer positions 0–7 exactly once, which is 28 pairs. A pair
    /// qualifies when its two values are equal and neither is 0 nor -1, and each qualifying pair
    /// raises the count. A higher value replaces the tracked number and resets the distance to that
    /// pair's distance, while an equal value keeps the smaller distance. Returns 5 when no pair
    /// qualifies.
    /// </summary>
    public int GetOO(RingState ringState)
    {
        int tmpOOCount = 0;
        int tmpOONum = 0;
        int tmpOODistance = 5;
        for (int i = 0; i < 7; i++)
        {
            for (int j = i + 1; j < 8; j++)
            {
                if (ringState.PosState[i] == ringState.PosState[j] && ringState.PosState[i] != 0 && ringState.PosState[i] != -1)
                {
                    if (tmpOONum < ringState.PosState[i])
                    {
                        tmpOONum = ringState.PosState[i];
                        // 4 - | |i-j| - 4 | gives the shorter way round an eight-position ring.
                        // Positions 0 and 7 give 4 - |7-4| = 1, and positions 1 and 5 give 4 - 0 =
                        // 4. Because i < j, the result here is always between 1 and 4.
                        tmpOODistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    else if (tmpOONum == ringState.PosState[i] && 4 - Mathf.Abs(Mathf.Abs(i - j) - 4) < tmpOODistance)
                    {
                        tmpOODistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    tmpOOCount++;
                }
            }
        }
        // Writes to this instance's fields as well as returning the distance, so calling the
        // method on an existing record overwrites its OONum and OOCount.
        _ooNum = tmpOONum;
        _ooCount = tmpOOCount;
        return tmpOODistance;
    }

    /// <summary>
    /// Runs the same scan as GetOO over the inner positions, read at PosState index + 8. Because i
    /// and j stay within 0–7, the distance formula is unchanged.
    /// </summary>
    public int GetII(RingState ringState)
    {
        int tmpIICount = 0;
        int tmpIINum = 0;
        int tmpIIDistance = 5;
        for (int i = 0; i < 7; i++)
        {
            for (int j = i + 1; j < 8; j++)
            {
                if (ringState.PosState[i + 8] == ringState.PosState[j + 8] && ringState.PosState[i + 8] != 0 && ringState.PosState[i + 8] != -1)
                {
                    if (tmpIINum < ringState.PosState[i + 8])
                    {
                        tmpIINum = ringState.PosState[i + 8];
                        tmpIIDistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    else if (tmpIINum == ringState.PosState[i + 8] && 4 - Mathf.Abs(Mathf.Abs(i - j) - 4) < tmpIIDistance)
                    {
                        tmpIIDistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    tmpIICount++;
                }
            }
        }
        _iiNum = tmpIINum;
        _iiCount = tmpIICount;
        return tmpIIDistance;
    }

    /// <summary>
    /// Compares every outer position i with every inner position j, 64 ordered pairs in all.
    /// Positions are matched by their index within each ring, so distance 0 is possible here. For
    /// example, outer 2 and inner 2 give 0, and outer 0 and inner 6 give 4 - |6-4| = 2. Returns 5,
    /// with _ioNum left at 0, when nothing matches.
    /// </summary>
    public int GetIO(RingState ringState)
    {
        int tmpIOCount = 0;
        int tmpIONum = 0;
        int tmpIODistance = 5;
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (ringState.PosState[i] == ringState.PosState[j + 8] && ringState.PosState[i] != 0 && ringState.PosState[i] != -1)
                {
                    if (tmpIONum < ringState.PosState[i])
                    {
                        tmpIONum = ringState.PosState[i];
                        tmpIODistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    else if (tmpIONum == ringState.PosState[i] && 4 - Mathf.Abs(Mathf.Abs(i - j) - 4) < tmpIODistance)
                    {
                        tmpIODistance = 4 - Mathf.Abs(Mathf.Abs(i - j) - 4);
                    }
                    tmpIOCount++;
                }
            }
        }
        _ioNum = tmpIONum;
        _ioCount = tmpIOCount;
        return tmpIODistance;
    }
}

public class RingMoveFinder
{
    public RingMoveFinder()
    {

    }

    /// <summary>
    /// Compares the two turns allowed by TurnExt. A higher MergeCount wins, then a higher MergeNum,
    /// then a smaller IODistance. If both turns merge nothing and leave no inner/outer pair, the
    /// choice falls through to FindRingMoveF, so the returned record may hold a flip instead of a
    /// turn.
    /// </summary>
    public TargetRingMove FindRingMoveT(RingState ringState)
    {
        // TurnExt selects which pair of turn moves is scored; the other pair of turns is never
        // considered.
        TargetRingMove tmpRingMove0 = new TargetRingMove(ringState, ringState.TurnExt ? RingMove.TURN_ANTICLOCKWISE_EXT : RingMove.TURN_ANTICLOCKWISE_INT);
        TargetRingMove tmpRingMove1 = new TargetRingMove(ringState, ringState.TurnExt ? RingMove.TURN_CLOCKWISE_EXT : RingMove.TURN_CLOCKWISE_INT);
        if (tmpRingMove0.MergeCount > tmpRingMove1.MergeCount)
        {
            return tmpRingMove0;
        }
        else if (tmpRingMove0.MergeCount < tmpRingMove1.MergeCount)
        {
            return tmpRingMove1;
        }
        else if (tmpRingMove0.MergeNum > tmpRingMove1.MergeNum)
        {
            return tmpRingMove0;
        }
        else if (tmpRingMove0.MergeNum < tmpRingMove1.MergeNum)
        {
            return tmpRingMove1;
        }
        else if (tmpRingMove0.IODistance < tmpRingMove1.IODistance)
        {
            return tmpRingMove0;
        }
        else if (tmpRingMove0.IODistance > tmpRingMove1.IODistance)
        {
            return tmpRingMove1;
        }
        else if (tmpRingMove0.MergeCount == 0)
        {
            if (tmpRingMove0.IODistance == 5)
            {
                return FindRingMoveF(ringState);
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound, so it yields 0 or 1
                // with equal chance.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    return tmpRingMove0;
                }
                else
                {
                    return tmpRingMove1;
                }
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                return tmpRingMove0;
            }
            else
            {
                return tmpRingMove1;
            }
        }
    }

    /// <summary>
    /// Scores the four flips and keeps the one with the highest IONum, then the smallest
    /// IODistance. When IONum and IODistance tie, a larger IOCount takes the pick; otherwise a coin
    /// flip decides. The starting values (num 0, distance 5, count 0, index 0) equal a flip with no
    /// inner/outer pair, so flips that score that way compete only through coin flips. Merge counts
    /// are not compared here.
    /// </summary>
    public TargetRingMove FindRingMoveF(RingState ringState)
    {
        TargetRingMove[] ftargetRingMoves = new TargetRingMove[4];
        ftargetRingMoves[0] = new TargetRingMove(ringState, RingMove.FLIP_UP);
        ftargetRingMoves[1] = new TargetRingMove(ringState, RingMove.FLIP_RIGHT);
        ftargetRingMoves[2] = new TargetRingMove(ringState, RingMove.FLIP_DOWN);
        ftargetRingMoves[3] = new TargetRingMove(ringState, RingMove.FLIP_LEFT);
        int bestFtargetIONum = 0;
        int bestFtargetIODistance = 5;
        int bestFtargetIOCount = 0;
        int bestFtargetIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            if (bestFtargetIONum < ftargetRingMoves[i].IONum)
            {
                bestFtargetIONum = ftargetRingMoves[i].IONum;
                bestFtargetIODistance = ftargetRingMoves[i].IODistance;
                bestFtargetIOCount = ftargetRingMoves[i].IOCount;
                bestFtargetIndex = i;
            }
            else if (bestFtargetIONum == ftargetRingMoves[i].IONum)
            {
                if (ftargetRingMoves[i].IODistance < bestFtargetIODistance)
                {
                    bestFtargetIODistance = ftargetRingMoves[i].IODistance;
                    bestFtargetIOCount = ftargetRingMoves[i].IOCount;
                    bestFtargetIndex = i;
                }
                else if (bestFtargetIODistance == ftargetRingMoves[i].IODistance)
                {
                    if (bestFtargetIOCount < ftargetRingMoves[i].IOCount)
                    {
                        bestFtargetIOCount = ftargetRingMoves[i].IOCount;
                        bestFtargetIndex = i;
                    }
                    else if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        bestFtargetIndex = i;
                    }
                }
            }
        }
        return ftargetRingMoves[bestFtargetIndex];
    }

    /// <summary>
    /// return two turn in ringState that best move
    /// </summary>
    /// <param name="ringState"></param>
    /// <returns></returns>
    public TargetRingMove[] FindRingMoveTT(RingState ringState)
    {
        // Plans two turns in the same direction. tmpRingMove0 and tmpRingMove1 score the first
        // turn from ringState. tRingMove0 and tRingMove1 score a second turn of the same kind
        // applied to TurnedStates()[0] and [1], pairing index 0 with the anticlockwise move and
        // index 1 with the clockwise one.
        TargetRingMove[] tTargets = new TargetRingMove[2];
        TargetRingMove tmpRingMove0 = new TargetRingMove(ringState, ringState.TurnExt ? RingMove.TURN_ANTICLOCKWISE_EXT : RingMove.TURN_ANTICLOCKWISE_INT);
        TargetRingMove tmpRingMove1 = new TargetRingMove(ringState, ringState.TurnExt ? RingMove.TURN_CLOCKWISE_EXT : RingMove.TURN_CLOCKWISE_INT);
        RingState[] tmpRingStates = ringState.TurnedStates();
        TargetRingMove tRingMove0 = new TargetRingMove(tmpRingStates[0], ringState.TurnExt ? RingMove.TURN_ANTICLOCKWISE_EXT : RingMove.TURN_ANTICLOCKWISE_INT);
        TargetRingMove tRingMove1 = new TargetRingMove(tmpRingStates[1], ringState.TurnExt ? RingMove.TURN_CLOCKWISE_EXT : RingMove.TURN_CLOCKWISE_INT);
        // The direction is chosen only from the second-turn records: MergeCount, then MergeNum,
        // then IODistance, then a coin flip. Element 0 is always the first turn and element 1 the
        // second turn of that direction. Unlike FindRingMoveT, there is no fallback to flips.
        if (tRingMove0.MergeCount > tRingMove1.MergeCount)
        {
            tTargets[0] = tmpRingMove0;
            tTargets[1] = tRingMove0;
        }
        else if (tRingMove0.MergeCount < tRingMove1.MergeCount)
        {
            tTargets[0] = tmpRingMove1;
            tTargets[1] = tRingMove1;
        }
        else if (tRingMove0.MergeNum > tRingMove1.MergeNum)
        {
            tTargets[0] = tmpRingMove0;
            tTargets[1] = tRingMove0;
        }
        else if (tRingMove0.MergeNum < tRingMove1.MergeNum)
        {
            tTargets[0] = tmpRingMove1;
            tTargets[1] = tRingMove1;
        }
        else if (tRingMove0.IODistance < tRingMove1.IODistance)
        {
            tTargets[0] = tmpRingMove0;
            tTargets[1] = tRingMove0;
        }
        else if (tRingMove0.IODistance > tRingMove1.IODistance)
        {
            tTargets[0] = tmpRingMove1;
            tTargets[1] = tRingMove1;
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                tTargets[0] = tmpRingMove0;
                tTargets[1] = tRingMove0;
            }
            else
            {
                tTargets[0] = tmpRingMove1;
                tTargets[1] = tRingMove1;
            }
        }
        return tTargets;
    }

    /// <summary>
    /// Plans a flip followed by the best turn. For each of the four FlippedStates, FindRingMoveT
    /// picks a turn, and index i of that result is paired with fTarget[i]. The FlippedStates order
    /// therefore has to match FLIP_UP, FLIP_RIGHT, FLIP_DOWN, FLIP_LEFT. Returns {flip, follow-up};
    /// because FindRingMoveT can fall back to FindRingMoveF, element 1 may itself be a flip.
    /// </summary>
    public TargetRingMove[] FindRingMoveFT(RingState ringState)
    {
        TargetRingMove[] ftTargets = new TargetRingMove[2];
        RingState[] tmpRingStates = ringState.FlippedStates();
        TargetRingMove[] ftRingMove = new TargetRingMove[4];
        ftRingMove[0] = FindRingMoveT(tmpRingStates[0]);
        ftRingMove[1] = FindRingMoveT(tmpRingStates[1]);
        ftRingMove[2] = FindRingMoveT(tmpRingStates[2]);
        ftRingMove[3] = FindRingMoveT(tmpRingStates[3]);
        TargetRingMove[] fTarget = new TargetRingMove[4];
        fTarget[0] = new TargetRingMove(ringState, RingMove.FLIP_UP);
        fTarget[1] = new TargetRingMove(ringState, RingMove.FLIP_RIGHT);
        fTarget[2] = new TargetRingMove(ringState, RingMove.FLIP_DOWN);
        fTarget[3] = new TargetRingMove(ringState, RingMove.FLIP_LEFT);
        // Ranking uses only the follow-up records. The order is MergeCount descending, MergeNum
        // descending, IONum descending, IODistance ascending, IOCount descending, and a coin flip
        // only on an exact tie. bestMergeCount starts at -1, so the first flip whose follow-up has
        // a MergeCount of 0 or more is taken.
        int bestMergeCount = -1, bestMergeNum = -1, bestIONum = 0;
        int bestIODistance = 5, bestIOCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (bestMergeCount < ftRingMove[i].MergeCount)
            {
                bestMergeCount = ftRingMove[i].MergeCount;
                bestMergeNum = ftRingMove[i].MergeNum;
                bestIONum = ftRingMove[i].IONum;
                bestIODistance = ftRingMove[i].IODistance;
                bestIOCount = ftRingMove[i].IOCount;
                ftTargets[0] = fTarget[i];
                ftTargets[1] = ftRingMove[i];
            }
            else if (bestMergeCount == ftRingMove[i].MergeCount)
            {
                if (bestMergeNum < ftRingMove[i].MergeNum)
                {
                    bestMergeNum = ftRingMove[i].MergeNum;
                    bestIONum = ftRingMove[i].IONum;
                    bestIODistance = ftRingMove[i].IODistance;
                    bestIOCount = ftRingMove[i].IOCount;
                    ftTargets[0] = fTarget[i];
                    ftTargets[1] = ftRingMove[i];
                }
                else if (bestMergeNum == ftRingMove[i].MergeNum)
                {
                    if (bestIONum < ftRingMove[i].IONum)
                    {
                        bestIONum = ftRingMove[i].IONum;
                        bestIODistance = ftRingMove[i].IODistance;
                        bestIOCount = ftRingMove[i].IOCount;
                        ftTargets[0] = fTarget[i];
                        ftTargets[1] = ftRingMove[i];
                    }
                    else if (bestIONum == ftRingMove[i].IONum)
                    {
                        if (ftRingMove[i].IODistance < bestIODistance)
                        {
                            bestIODistance = ftRingMove[i].IODistance;
                            bestIOCount = ftRingMove[i].IOCount;
                            ftTargets[0] = fTarget[i];
                            ftTargets[1] = ftRingMove[i];
                        }
                        else if (ftRingMove[i].IODistance == bestIODistance)
                        {
                            if (bestIOCount < ftRingMove[i].IOCount)
                            {
                                bestIOCount = ftRingMove[i].IOCount;
                                ftTargets[0] = fTarget[i];
                                ftTargets[1] = ftRingMove[i];
                            }
                            else if (bestIOCount == ftRingMove[i].IOCount && UnityEngine.Random.Range(0, 2) == 1)
                            {
                                ftTargets[0] = fTarget[i];
                                ftTargets[1] = ftRingMove[i];
                            }
                        }
                    }
                }
            }
        }
        return ftTargets;
    }

    /// <summary>
    /// find best ring move
    /// </summary>
    /// <param name="ringState"></param>
    /// <returns></returns>
    public TargetRingMove FindRingMove(RingState ringState)
    {
        // The single-turn plan and the two-turn plan are ranked separately and draw their own
        // random tie-breaks, so their first turns can differ.
        TargetRingMove tRingMove = FindRingMoveT(ringState);
        TargetRingMove[] ttRingMove = FindRingMoveTT(ringState);
        TargetRingMove[] ftRingMove = FindRingMoveFT(ringState);
        // Works on copies so that the adjustments below do not change the records inside
        // ttRingMove and ftRingMove.
        TargetRingMove mtRingMove = new TargetRingMove(tRingMove);
        TargetRingMove mttRingMove = new TargetRingMove(ttRingMove[0]);
        TargetRingMove mftRingMove = new TargetRingMove(ftRingMove[0]);
        // A two-step plan is credited with the merges of both steps minus 2. For example, a first
        // step of 1 and a second step of 3 give 1 + 3 - 2 = 2. MergeNum takes the larger of the
        // two steps, while IONum, IODistance and IOCount stay those of the first step.
        mttRingMove.MergeCount += ttRingMove[1].MergeCount - 2;
        mttRingMove.MergeNum = Mathf.Max(mttRingMove.MergeNum, ttRingMove[1].MergeNum);
        mftRingMove.MergeCount += ftRingMove[1].MergeCount - 2;
        mftRingMove.MergeNum = Mathf.Max(mftRingMove.MergeNum, ftRingMove[1].MergeNum);
        TargetRingMove[] mRingMove = new TargetRingMove[3];
        mRingMove[0] = mtRingMove;
        mRingMove[1] = mttRingMove;
        mRingMove[2] = mftRingMove;

        // Uses the same cascade as FindRingMoveFT over the three plans, which are ordered single
        // turn, two turns, then flip followed by turn.
        int bestMergeCount = -1, bestMergeNum = -1, bestIONum = 0;
        int bestIODistance = 5, bestIOCount = 0;
        int bestIndex = 0;

        for (int i = 0; i < 3; i++)
        {
            if (bestMergeCount < mRingMove[i].MergeCount)
            {
                bestMergeCount = mRingMove[i].MergeCount;
                bestMergeNum = mRingMove[i].MergeNum;
                bestIONum = mRingMove[i].IONum;
                bestIODistance = mRingMove[i].IODistance;
                bestIOCount = mRingMove[i].IOCount;
                bestIndex = i;
            }
            else if (bestMergeCount == mRingMove[i].MergeCount)
            {
                if (bestMergeNum < mRingMove[i].MergeNum)
                {
                    bestMergeNum = mRingMove[i].MergeNum;
                    bestIONum = mRingMove[i].IONum;
                    bestIODistance = mRingMove[i].IODistance;
                    bestIOCount = mRingMove[i].IOCount;
                    bestIndex = i;
                }
                else if (bestMergeNum == mRingMove[i].MergeNum)
                {
                    if (bestIONum < mRingMove[i].IONum)
                    {
                        bestIONum = mRingMove[i].IONum;
                        bestIODistance = mRingMove[i].IODistance;
                        bestIOCount = mRingMove[i].IOCount;
                        bestIndex = i;
                    }
                    else if (bestIONum == mRingMove[i].IONum)
                    {
                        if (mRingMove[i].IODistance < bestIODistance)
                        {
                            bestIODistance = mRingMove[i].IODistance;
                            bestIOCount = mRingMove[i].IOCount;
                            bestIndex = i;
                        }
                        else if (mRingMove[i].IODistance == bestIODistance)
                        {
                            if (bestIOCount < mRingMove[i].IOCount)
                            {
                                bestIOCount = mRingMove[i].IOCount;
                                bestIndex = i;
                            }
                            else if (bestIOCount == mRingMove[i].IOCount && UnityEngine.Random.Range(0, 2) == 1)
                            {
                                bestIndex = i;
                            }
                        }
                    }
                }
            }
        }
        // The returned record's RingMove is the first move of the chosen plan. The second step of
        // a two-step plan is not carried in it.
        return mRingMove[bestIndex];
    }
}
