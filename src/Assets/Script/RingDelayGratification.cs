/*
 * Labels each recorded move as non-optimal, one-step optimal or two-step optimal by how many
 * merges it allows, and tallies those labels per move direction. The profile overload walks each
 * play history, the history overload walks its ring states, and the ring-state overload does the
 * search and bumps the shared counters. Counters only grow between calls, so Reset must run before
 * a fresh set of data is scored. The ratio fields are written only when a history is scored with
 * withResult true, and they then reflect everything tallied since the last Reset.
 */
using TALVEFEN.Ring;
using VelveNo.Curious.Ring;
using System;
using UnityEngine;

public class RingDelayGratification
{
    /// <summary>
    /// Running counts of used moves labelled non-optimal, one-step optimal and two-step optimal. A
    /// move that is both one- and two-step optimal adds to both sumOfIG and sumOfDG, so these count
    /// labels rather than moves.
    /// </summary>
    public float sumOfUN = 0;
    public float sumOfIG = 0;
    public float sumOfDG = 0;
    /// <summary>
    /// Subsets of sumOfIG and sumOfDG whose label came from a tie at a best merge count of zero.
    /// </summary>
    public float sumOfIGExcluded = 0;
    public float sumOfDGExcluded = 0;

    /// <summary>
    /// Each label's share of all tallied labels, set only by CalculateDGScore with withResult true;
    /// the prime forms divide by the total with excluded labels removed. Reset leaves these as they
    /// are.
    /// </summary>
    public float DGI;
    public float IGI;
    public float UNI;

    public float DGIprime;
    public float IGIprime;
    public float UNIprime;

    /// <summary>
    /// Index 0, 1 and 2 hold the non-optimal, one-step and two-step tallies. The weighted array
    /// adds 1 divided by the number of candidates sharing the used move's label, so a pick among
    /// fewer equal choices weighs more. The per-letter arrays split plain counts by direction, and
    /// both turn variants of a direction share one array.
    /// </summary>
    public float[] _weightedGratificationLabel = new float[3];
    public float[] _nonweightedGratificationLabelA = new float[3];
    public float[] _nonweightedGratificationLabelC = new float[3];
    public float[] _nonweightedGratificationLabelU = new float[3];
    public float[] _nonweightedGratificationLabelR = new float[3];
    public float[] _nonweightedGratificationLabelD = new float[3];
    public float[] _nonweightedGratificationLabelL = new float[3];
    /// <summary>
    /// Same layout, counting only labels earned when the best merge count was zero; index 0 is
    /// never written.
    /// </summary>
    public float[] _excludedGratificationLabelA = new float[3];
    public float[] _excludedGratificationLabelC = new float[3];
    public float[] _excludedGratificationLabelU = new float[3];
    public float[] _excludedGratificationLabelR = new float[3];
    public float[] _excludedGratificationLabelD = new float[3];
    public float[] _excludedGratificationLabelL = new float[3];

    /// <summary>
    /// The getters return the live arrays, so a caller that writes into them changes the tallies.
    /// </summary>
    public float[] WeightedGratificationLabel
    {
        get { return _weightedGratificationLabel; }
    }

    public float[] NonweightedGratificationLabelA
    {
        get { return _nonweightedGratificationLabelA; }
    }

    public float[] NonweightedGratificationLabelC
    {
        get { return _nonweightedGratificationLabelC; }
    }

    public float[] NonweightedGratificationLabelU
    {
        get { return _nonweightedGratificationLabelU; }
    }

    public float[] NonweightedGratificationLabelR
    {
        get { return _nonweightedGratificationLabelR; }
    }

    public float[] NonweightedGratificationLabelD
    {
        get { return _nonweightedGratificationLabelD; }
    }

    public float[] NonweightedGratificationLabelL
    {
        get { return _nonweightedGratificationLabelL; }
    }

    public float[] ExcludedGratificationLabelA
    {
        get { return _excludedGratificationLabelA; }
    }

    public float[] ExcludedGratificationLabelC
    {
        get { return _excludedGratificationLabelC; }
    }

    public float[] ExcludedGratificationLabelU
    {
        get { return _excludedGratificationLabelU; }
    }

    public float[] ExcludedGratificationLabelR
    {
        get { return _excludedGratificationLabelR; }
    }

    public float[] ExcludedGratificationLabelD
    {
        get { return _excludedGratificationLabelD; }
    }

    public float[] ExcludedGratificationLabelL
    {
        get { return _excludedGratificationLabelL; }
    }

    /// <summary>
    /// Scores every ring state of every history but never computes the ratio fields; each history
    /// entry must be castable to RingPlayHistoryItemProxy.
    /// </summary>
    public void CalculateDGScore(RingUserProfile profile)
    {
        for (int n = 0, cnt = profile.PlayHistoryCount; n < cnt; ++n)
        {
            CalculateDGScore((RingPlayHistoryItemProxy)profile.PlayHistory[n], false);
        }
    }

    /// <summary>
    /// Calculate the DG score
    /// </summary>
    public void CalculateDGScore(RingPlayHistoryItemProxy playHistory, bool withResult)
    {
        for (int n = 0, cnt = playHistory.RingStateCount; n < cnt; ++n)
        {
            CalculateDGScore(playHistory.RingState[n]);
        }
        if (withResult)
        {
            // This is the total of all labels, excluded ones included; the second sum drops the
            // excluded labels. Example: UN 2, IG 5, DG 3, IGExcluded 1 and DGExcluded 1 give
            // totals 10 and 8, so IGI 0.5, IGIprime 4/8 = 0.5, DGI 0.3, DGIprime 2/8 = 0.25, UNI
            // 0.2, UNIprime 0.25.
            float sumOfNonExcludedUN = this.sumOfUN + this.sumOfIG + this.sumOfDG;
            float sumOfNonExcludedIG = this.sumOfUN + this.sumOfIG - this.sumOfIGExcluded + this.sumOfDG - this.sumOfDGExcluded;
            // A zero total yields 0 instead of NaN. UNIprime keeps the full sumOfUN in its
            // numerator because non-optimal labels are never excluded.
            this.IGI = (sumOfNonExcludedUN == 0) ? 0 : (this.sumOfIG / sumOfNonExcludedUN);
            this.IGIprime = (sumOfNonExcludedIG == 0) ? 0 : ((this.sumOfIG - this.sumOfIGExcluded) / sumOfNonExcludedIG);
            this.DGI = (sumOfNonExcludedUN == 0) ? 0 : (this.sumOfDG / sumOfNonExcludedUN);
            this.DGIprime = (sumOfNonExcludedIG == 0) ? 0 : ((this.sumOfDG - this.sumOfDGExcluded) / sumOfNonExcludedIG);
            this.UNI = (sumOfNonExcludedUN == 0) ? 0 : (this.sumOfUN / sumOfNonExcludedUN);
            this.UNIprime = (sumOfNonExcludedIG == 0) ? 0 : (this.sumOfUN / sumOfNonExcludedIG);
        }
    }

    /// <summary>
    /// Scores the move recorded in one ring state by rebuilding its alternatives from the state
    /// before it. PreMovedStates must supply at least six states, because indexes 0 to 5 are read
    /// directly; each state's UsedMove names the candidate move that produced it.
    /// </summary>
    public void CalculateDGScore(RingState ringState)
    {
        var dgRingMoves = new DGRingMove[6];
        var preMovedStates = ringState.PreMovedStates();

        // Best single-move merge count over all candidates. It starts at 0, so when nothing
        // merges, all candidates at 0 tie and become one-step optimal.
        int maxMergeCount = 0;
        for (int n = 0; n < preMovedStates.Length; ++n)
        {
            if (preMovedStates[n].MergeCount > maxMergeCount)
            {
                maxMergeCount = preMovedStates[n].MergeCount;
            }
        }

        // Each candidate starts NON_OPTIMAL, and those matching the best count are relabelled. The
        // tie count later sets the weight, so two ties give each 0.5.
        int numberOfOneStepGratification = 0;
        for (int n = 0; n < dgRingMoves.Length; ++n)
        {
            dgRingMoves[n] = new DGRingMove(preMovedStates[n].UsedMove, OptimalLabel.NON_OPTIMAL);
            if (preMovedStates[n].MergeCount == maxMergeCount)
            {
                numberOfOneStepGratification++;
                dgRingMoves[n].Label = OptimalLabel.ONE_STEP_OPTIMAL;
            }
        }

        // Expands each of the six candidates by a second move into slot 6*n + k, so slots 0-5
        // follow candidate 0, slots 6-11 follow candidate 1, and so on. The two turns use the EXT
        // or INT variant according to the current state's TurnExt flag, while the four flips are
        // the same either way.
        var allTakeOneMoreSteps = new RingState[36];
        for (int n = 0; n < 6; ++n)
        {
            if (ringState.TurnExt)
            {
                allTakeOneMoreSteps[0 + 6 * n] = new RingState(preMovedStates[n], RingMove.TURN_ANTICLOCKWISE_EXT);
                allTakeOneMoreSteps[1 + 6 * n] = new RingState(preMovedStates[n], RingMove.TURN_CLOCKWISE_EXT);
            }
            else
            {
                allTakeOneMoreSteps[0 + 6 * n] = new RingState(preMovedStates[n], RingMove.TURN_ANTICLOCKWISE_INT);
                allTakeOneMoreSteps[1 + 6 * n] = new RingState(preMovedStates[n], RingMove.TURN_CLOCKWISE_INT);
            }
            allTakeOneMoreSteps[2 + 6 * n] = new RingState(preMovedStates[n], RingMove.FLIP_UP);
            allTakeOneMoreSteps[3 + 6 * n] = new RingState(preMovedStates[n], RingMove.FLIP_RIGHT);
            allTakeOneMoreSteps[4 + 6 * n] = new RingState(preMovedStates[n], RingMove.FLIP_DOWN);
            allTakeOneMoreSteps[5 + 6 * n] = new RingState(preMovedStates[n], RingMove.FLIP_LEFT);
        }

        // A path scores its first move's merges plus its second move's merges. n / 6 maps a slot
        // back to its first move, so slot 14 belongs to candidate 2; counts of 1 and 2 score 3.
        int maxMergeCountTwoStep = 0;
        for (int n = 0; n < allTakeOneMoreSteps.Length; ++n)
        {
            if (preMovedStates[n / 6].MergeCount + allTakeOneMoreSteps[n].MergeCount > maxMergeCountTwoStep)
            {
                maxMergeCountTwoStep = preMovedStates[n / 6].MergeCount + allTakeOneMoreSteps[n].MergeCount;
            }
        }

        // A candidate is two-step optimal when any of its six continuations reaches the best
        // two-step score. The inner loop keeps scanning after a hit, which does not change the
        // result.
        int numberOfTwoStepGratification = 0;
        for (int n = 0; n < dgRingMoves.Length; ++n)
        {
            bool isSuccess = false;
            for (int j = 0; j < 6; j++)
            {
                if (preMovedStates[n].MergeCount + allTakeOneMoreSteps[6 * n + j].MergeCount == maxMergeCountTwoStep)
                {
                    isSuccess = true;
                }
            }

            if (isSuccess)
            {
                numberOfTwoStepGratification++;
                // A label that still passes the NON_OPTIMAL mask test is replaced by the two-step
                // label, while a one-step label keeps its flag and gains the two-step flag.
                if ((dgRingMoves[n].Label & OptimalLabel.NON_OPTIMAL) == OptimalLabel.NON_OPTIMAL)
                {
                    dgRingMoves[n].Label = OptimalLabel.TWO_STEP_OPTIMAL;
                }
                else
                {
                    dgRingMoves[n].Label = dgRingMoves[n].Label | OptimalLabel.TWO_STEP_OPTIMAL;
                }
            }
        }

        // Candidates left with the NON_OPTIMAL flag; this count is the divisor for the non-optimal
        // weight.
        int numberOfNonOptimal = 0;
        for (int n = 0; n < dgRingMoves.Length; ++n)
        {
            if ((dgRingMoves[n].Label & OptimalLabel.NON_OPTIMAL) == OptimalLabel.NON_OPTIMAL)
            {
                numberOfNonOptimal++;
            }
        }

        // Only the candidate whose move equals the recorded move is tallied, and the break stops
        // at the first match. If no candidate matches, this state adds nothing.
        for (int n = 0; n < dgRingMoves.Length; ++n)
        {
            if (ringState.UsedMove == dgRingMoves[n].RingMove)
            {
                if ((dgRingMoves[n].Label & OptimalLabel.NON_OPTIMAL) == OptimalLabel.NON_OPTIMAL)
                {
                    // A move outside the listed cases changes no per-direction array but still
                    // adds to the weighted sum and to sumOfUN.
                    switch (ringState.UsedMove)
                    {
                        case RingMove.TURN_ANTICLOCKWISE_EXT:
                        case RingMove.TURN_ANTICLOCKWISE_INT:
                            this._nonweightedGratificationLabelA[0]++;
                            break;

                        case RingMove.TURN_CLOCKWISE_EXT:
                        case RingMove.TURN_CLOCKWISE_INT:
                            this._nonweightedGratificationLabelC[0]++;
                            break;

                        case RingMove.FLIP_UP:
                            this._nonweightedGratificationLabelU[0]++;
                            break;

                        case RingMove.FLIP_RIGHT:
                            this._nonweightedGratificationLabelR[0]++;
                            break;

                        case RingMove.FLIP_DOWN:
                            this._nonweightedGratificationLabelD[0]++;
                            break;

                        case RingMove.FLIP_LEFT:
                            this._nonweightedGratificationLabelL[0]++;
                            break;
                    }

                    // numberOfNonOptimal is at least 1 here because this candidate is one of them;
                    // with three non-optimal candidates, this adds 1/3.
                    this._weightedGratificationLabel[0] += 1 / (float)numberOfNonOptimal;
                    this.sumOfUN++;
                }

                if ((dgRingMoves[n].Label & OptimalLabel.ONE_STEP_OPTIMAL) == OptimalLabel.ONE_STEP_OPTIMAL)
                {
                    // A best count of zero means the label came from a tie at no merges, so it is
                    // also tallied as excluded. It still counts in the plain tallies and in
                    // sumOfIG below.
                    if (maxMergeCount == 0)
                    {
                        switch (ringState.UsedMove)
                        {
                            case RingMove.TURN_ANTICLOCKWISE_EXT:
                            case RingMove.TURN_ANTICLOCKWISE_INT:
                                this._excludedGratificationLabelA[1]++;
                                break;

                            case RingMove.TURN_CLOCKWISE_EXT:
                            case RingMove.TURN_CLOCKWISE_INT:
                                this._excludedGratificationLabelC[1]++;
                                break;

                            case RingMove.FLIP_UP:
                                this._excludedGratificationLabelU[1]++;
                                break;

                            case RingMove.FLIP_RIGHT:
                                this._excludedGratificationLabelR[1]++;
                                break;

                            case RingMove.FLIP_DOWN:
                                this._excludedGratificationLabelD[1]++;
                                break;

                            case RingMove.FLIP_LEFT:
                                this._excludedGratificationLabelL[1]++;
                                break;
                        }
                        this.sumOfIGExcluded++;
                    }
                    switch (ringState.UsedMove)
                    {
                        case RingMove.TURN_ANTICLOCKWISE_EXT:
                        case RingMove.TURN_ANTICLOCKWISE_INT:
                            this._nonweightedGratificationLabelA[1]++;
                            break;

                        case RingMove.TURN_CLOCKWISE_EXT:
                        case RingMove.TURN_CLOCKWISE_INT:
                            this._nonweightedGratificationLabelC[1]++;
                            break;

                        case RingMove.FLIP_UP:
                            this._nonweightedGratificationLabelU[1]++;
                            break;

                        case RingMove.FLIP_RIGHT:
                            this._nonweightedGratificationLabelR[1]++;
                            break;

                        case RingMove.FLIP_DOWN:
                            this._nonweightedGratificationLabelD[1]++;
                            break;

                        case RingMove.FLIP_LEFT:
                            this._nonweightedGratificationLabelL[1]++;
                            break;
                    }

                    // The tie count is at least 1 because the used move is among the tied
                    // candidates; six ties add 1/6.
                    this._weightedGratificationLabel[1] += 1 / (float)numberOfOneStepGratification;
                    this.sumOfIG++;
                }

                if ((dgRingMoves[n].Label & OptimalLabel.TWO_STEP_OPTIMAL) == OptimalLabel.TWO_STEP_OPTIMAL)
                {
                    // The same exclusion rule applies to two-step labels: a best two-step score of
                    // 0 means no path merges.
                    if (maxMergeCountTwoStep == 0)
                    {
                        switch (ringState.UsedMove)
                        {
                            case RingMove.TURN_ANTICLOCKWISE_EXT:
                            case RingMove.TURN_ANTICLOCKWISE_INT:
                                this._excludedGratificationLabelA[2]++;
                                break;

                            case RingMove.TURN_CLOCKWISE_EXT:
                            case RingMove.TURN_CLOCKWISE_INT:
                                this._excludedGratificationLabelC[2]++;
                                break;

                            case RingMove.FLIP_UP:
                                this._excludedGratificationLabelU[2]++;
                                break;

                            case RingMove.FLIP_RIGHT:
                                this._excludedGratificationLabelR[2]++;
                                break;

                            case RingMove.FLIP_DOWN:
                                this._excludedGratificationLabelD[2]++;
                                break;

                            case RingMove.FLIP_LEFT:
                                this._excludedGratificationLabelL[2]++;
                                break;
                        }
                        this.sumOfDGExcluded++;
                    }
                    switch (ringState.UsedMove)
                    {
                        case RingMove.TURN_ANTICLOCKWISE_EXT:
                        case RingMove.TURN_ANTICLOCKWISE_INT:
                            this._nonweightedGratificationLabelA[2]++;
                            break;

                        case RingMove.TURN_CLOCKWISE_EXT:
                        case RingMove.TURN_CLOCKWISE_INT:
                            this._nonweightedGratificationLabelC[2]++;
                            break;

                        case RingMove.FLIP_UP:
                            this._nonweightedGratificationLabelU[2]++;
                            break;

                        case RingMove.FLIP_RIGHT:
                            this._nonweightedGratificationLabelR[2]++;
                            break;

                        case RingMove.FLIP_DOWN:
                            this._nonweightedGratificationLabelD[2]++;
                            break;

                        case RingMove.FLIP_LEFT:
                            this._nonweightedGratificationLabelL[2]++;
                            break;
                    }

                    // Four two-step candidates add 0.25 each.
                    this._weightedGratificationLabel[2] += 1 / (float)numberOfTwoStepGratification;
                    this.sumOfDG++;
                }
                break;
            }
        }
    }

    // reset the GratificationLabel[]
    public void Reset()
    {
        // Zeroes every tally array in place, so arrays already obtained through the getters also
        // read zero, then clears the five sums. DGI, IGI, UNI and their prime forms keep their
        // last values.
        for (int n = 0; n < this._weightedGratificationLabel.Length; ++n)
        {
            this._weightedGratificationLabel[n] = 0;
        }

        for (int n = 0; n < this._nonweightedGratificationLabelA.Length; ++n)
        {
            this._nonweightedGratificationLabelA[n] = 0;
            this._nonweightedGratificationLabelC[n] = 0;
            this._nonweightedGratificationLabelU[n] = 0;
            this._nonweightedGratificationLabelR[n] = 0;
            this._nonweightedGratificationLabelD[n] = 0;
            this._nonweightedGratificationLabelL[n] = 0;
        }

        for (int n = 0; n < this._excludedGratificationLabelA.Length; ++n)
        {
            this._excludedGratificationLabelA[n] = 0;
            this._excludedGratificationLabelC[n] = 0;
            this._excludedGratificationLabelU[n] = 0;
            this._excludedGratificationLabelR[n] = 0;
            this._excludedGratificationLabelD[n] = 0;
            this._excludedGratificationLabelL[n] = 0;
        }

        this.sumOfUN = 0;
        this.sumOfIG = 0;
        this.sumOfDG = 0;
        this.sumOfIGExcluded = 0;
        this.sumOfDGExcluded = 0;
    }
}

/// <summary>
/// One candidate move paired with its label. The label is combined as flags, so a move can be both
/// one-step and two-step optimal.
/// </summary>
[Serializable]
public class DGRingMove
{
    public RingMove _ringMove;
    public OptimalLabel _label;

    public DGRingMove()
    {
        this._ringMove = RingMove.NONE;
        this._label = OptimalLabel.NON_OPTIMAL;
    }

    public DGRingMove(RingMove ringMove, OptimalLabel label)
    {
        this._ringMove = ringMove;
        this._label = label;
    }

    public RingMove RingMove
    {
        get { return _ringMove; }
        set { this._ringMove = value; }
    }

    public OptimalLabel Label
    {
        get { return _label; }
        set { this._label = value; }
    }
}
