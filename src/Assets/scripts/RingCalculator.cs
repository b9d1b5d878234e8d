/*
 * Accumulates a player's response-time statistics from recorded ring states into a shared
 * RingStatistics object, as running means bucketed by condition: occupied count before the move,
 * merges on the previous and current move, length of the current merge or no-merge streak, hour,
 * weekday and recognised patterns. The boolean overload walks a profile's play histories and its
 * own ring states and hands each state to the per-state overload. Each per-state overload updates
 * the buckets and then calls CalculateCount to tally move types and merges. PreMergeCount and
 * Trend are carried between calls, so results depend on the order in which states are fed in.
 */
using UnityEngine;
using VelveNo.Curious.Ring;

public class RingCalculator
{
    public RingCalculator(){}

    /// <summary>
    /// Feeds the profile's play histories first (when historyState is set) and then the profile's
    /// own RingState list (when profileState is set), in index order, so the streak and
    /// previous-merge state run from the last history into the profile states.
    /// </summary>
    public void CalculateStatistics(bool historyState, bool profileState, TALVEFEN.Ring.RingUserProfile profile, RingStatistics ringStatistics)
    {
        if(historyState)
        {
            for(int i=0,n=profile.PlayHistoryCount;i<n;i++)
            {
                TALVEFEN.Ring.RingPlayHistoryItemProxy proxy = null;
                // A history item that is neither complete nor loaded ends the whole call, so the
                // profile states are also skipped, while samples already added from earlier items
                // stay in ringStatistics.
                if(!profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(i,out proxy))
                {
                    Debug.LogError("RingCalculator: CalculateStatistics() - item " + i + " is not complete nor loaded");
                    return;
                }
                this.CalculateStatistics(proxy, ringStatistics);
            }
        }

        if(profileState)
        {
            for(int i=0,n=profile.RingStateCount;i<n;i++)
            {
                this.CalculateStatistics(profile.RingState[i], ringStatistics);
            }
        }
    }

    /// <summary>
    /// Passes every RingState of one history to the per-state overload in stored order, keeping the
    /// cross-move streak state intact.
    /// </summary>
    public void CalculateStatistics(TALVEFEN.Ring.RingPlayHistoryItemProxy playHistory, RingStatistics ringStatistics)
    {
        for(int i = 0, n = playHistory.RingStateCount; i < n; i++)
        {
            this.CalculateStatistics(playHistory.RingState[i], ringStatistics);
        }
    }

    /// <summary>
    /// Adds one move's ResponseTime to every matching bucket of ringStatistics and then updates
    /// move and merge counts; each bucket keeps a running mean in RT and its sample count in Value.
    /// </summary>
    public void CalculateStatistics(RingState ringState, RingStatistics ringStatistics)
    {
        // States with no move contribute nothing: no bucket, counter, Trend or PreMergeCount
        // changes.
        if (ringState.UsedMove == RingMove.NONE) 
        {
            return;
        }

        //1. Condition: ring num
        int preRingNum = ringState.PreOccupiedCount;
        // Running mean: with RT 2.0 over Value 3 and a new ResponseTime of 4.0, the new RT is
        // (2.0*3 + 4.0)/4 = 2.5. PreOccupiedCount must be a valid index into RtVsOccupiedCount.
        float rt = ringStatistics.RtVsOccupiedCount [preRingNum].RT;
        float num = ringStatistics.RtVsOccupiedCount [preRingNum].Value;
        ringStatistics.RtVsOccupiedCount[preRingNum].RT = (rt * num + ringState.ResponseTime) / (num + 1);
        // Value is raised only after RT is recomputed, because the formula needs the old count as
        // the weight of the old mean.
        ringStatistics.RtVsOccupiedCount[preRingNum].Value++;

        //2. Condition: number of merge (feedback)
        if (ringStatistics.PreMergeCount >= 0) 
        {
            // Buckets this move's time by the merge count of the previous processed move; a
            // negative PreMergeCount skips this bucket.
            int preMergeNum = ringStatistics.PreMergeCount;
            float mrt = ringStatistics.RtVsNumOfMergeBefore [preMergeNum].RT;
            float mnum = ringStatistics.RtVsNumOfMergeBefore [preMergeNum].Value;
            ringStatistics.RtVsNumOfMergeBefore[preMergeNum].RT = (mrt * mnum + ringState.ResponseTime) / (mnum + 1);
            ringStatistics.RtVsNumOfMergeBefore[preMergeNum].Value++;
        }

        // Stored only after the feedback bucket is read, so the next move is bucketed by this
        // move's merges rather than its own.
        ringStatistics.PreMergeCount = ringState.MergeCount;

        //3. Condition: number of merge (feedforward)
        int mergeNum = ringState.MergeCount;
        // Buckets this move's time by its own merge count, which must be a valid index into
        // RtVsNumOfMergeAfter.
        float frt = ringStatistics.RtVsNumOfMergeAfter [mergeNum].RT;
        float fnum = ringStatistics.RtVsNumOfMergeAfter [mergeNum].Value;
        ringStatistics.RtVsNumOfMergeAfter[mergeNum].RT = (frt * fnum + ringState.ResponseTime) / (fnum + 1);
        ringStatistics.RtVsNumOfMergeAfter[mergeNum].Value++;

        // Trend is a streak counter taken before this move updates it: positive values count
        // preceding moves without a merge, negative values count preceding moves with merges. The
        // bucket reflects the streak the move was made in.
        if (ringStatistics.Trend > 0) 
        {
            // Up-streak buckets: Trend 2, 3, 4 map to indices 1, 2, 3, and 5 or more share index
            // 4; Trend 1 records nothing. For example, starting from 0, three non-merging moves
            // take Trend to 3, so the fourth move lands in index 2.
            if (ringStatistics.Trend >= 2 && ringStatistics.Trend <= 4) 
            {
                int id = ringStatistics.Trend - 1;
                float rtu = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                float numu = ringStatistics.RtVsOccupiedCountUpTrend [id].Value;
                ringStatistics.RtVsOccupiedCountUpTrend[id].RT = (rtu * numu + ringState.ResponseTime) / (numu + 1);
                ringStatistics.RtVsOccupiedCountUpTrend [id].Value++;
            } 
            else if (ringStatistics.Trend >= 5) 
            {
                int id = 4;
                float rtu = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                float numu = ringStatistics.RtVsOccupiedCountUpTrend [id].Value;
                ringStatistics.RtVsOccupiedCountUpTrend[id].RT = (rtu * numu + ringState.ResponseTime) / (numu + 1);
                ringStatistics.RtVsOccupiedCountUpTrend [id].Value++;
            }

            // A merge ends the non-merge streak and starts a merge streak at -1; no merge extends
            // it. A negative MergeCount leaves Trend unchanged.
            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend = -1;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend++;
            }
        } 
        else if (ringStatistics.Trend < 0) 
        {
            // Down-streak buckets are chosen only for the exact values -3, -5 and -7 (indices 1,
            // 2, 3) and for -9 or below (index 4); other negative values record no sample.
            if (ringStatistics.Trend == -3) 
            {
                int id = 1;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
            } 
            else if (ringStatistics.Trend == -5) 
            {
                int id = 2;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
            } 
            else if (ringStatistics.Trend == -7) 
            {
                int id = 3;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
            } 
            else if (ringStatistics.Trend <= -9) 
            {
                int id = 4;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
            }

            // Another merge lengthens the merge streak; a move without a merge switches straight
            // to a non-merge streak of 1.
            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend--;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend = 1;
            }
        } 
        else if (ringStatistics.Trend == 0) 
        {
            // From a neutral Trend the first move only starts a streak in either direction and
            // records no trend sample.
            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend--;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend++;
            }
        }

        //5. Condition: time of day
        int h = ringState.Hour;
        // Hours outside 0 to 23 are skipped rather than indexing RtVsTimeOfDay.
        if(h >= 0 && h <= 23){
            float rth = ringStatistics.RtVsTimeOfDay[h].RT;
            float numh = ringStatistics.RtVsTimeOfDay [h].Value;
            ringStatistics.RtVsTimeOfDay[h].RT = (rth * numh + ringState.ResponseTime) / (numh + 1);
            ringStatistics.RtVsTimeOfDay[h].Value++;
             
        }


        //6. Condition: day of week
        int d = ringState.Day;
        // Days outside 0 to 6 are skipped rather than indexing RtVsDayOfWeek.
        if(d >= 0 && d <= 6){
            float rtd = ringStatistics.RtVsDayOfWeek [d].RT;
            float numd = ringStatistics.RtVsDayOfWeek [d].Value;
            ringStatistics.RtVsDayOfWeek[d].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
            ringStatistics.RtVsDayOfWeek[d].Value++;
        }


        //7. Condition: Recognize Pattern
        System.Collections.Generic.List<int> patternAvailable = new System.Collections.Generic.List<int>();
        // Every strategy index with a positive count in this state gets the same ResponseTime
        // sample, so one move can feed several pattern buckets; RtVsRecognizePattern must be at
        // least as long as StrategiesCount.
        for(int i=0; i<ringState.StrategiesCount.Length; i++)
        {
            if(ringState.StrategiesCount[i] > 0)
                patternAvailable.Add(i);
        }

        for(int j=0; j<patternAvailable.Count; j++)
        {
            int index = patternAvailable[j];
            float rtp = ringStatistics.RtVsRecognizePattern[index].RT;
            float nump = ringStatistics.RtVsRecognizePattern[index].Value;
            ringStatistics.RtVsRecognizePattern[index].RT = (rtp * nump + ringState.ResponseTime) / (nump + 1);
            ringStatistics.RtVsRecognizePattern[index].Value++;
        }

        //8. Condition: Average Response time
        float artt = ringStatistics.AveResponseTime.RT;
        // Overall mean across all processed moves; its Value is the move count that CalculateCount
        // divides by.
        float numrt = ringStatistics.AveResponseTime.Value;
        ringStatistics.AveResponseTime.RT = (artt * numrt + ringState.ResponseTime) / (numrt + 1);
        ringStatistics.AveResponseTime.Value++;

        //9. Number of Move / merger
        this.CalculateCount(ringState, ringStatistics);
    }

    /// <summary>
    /// Performs the same updates as the per-state overload, except the pattern buckets, and also
    /// reports per condition the updated mean in Rts and the bucket index in counts. Slots: 0
    /// occupied count, 1 previous merges, 2 current merges, 3 up streak, 4 down streak, 5 hour, 6
    /// weekday.
    /// </summary>
    public void CalculateStatistics(RingState ringState, RingStatistics ringStatistics, float[] Rts, int[] counts)
    {
        // Both arrays must have exactly seven slots; otherwise nothing is updated, including the
        // streak state.
        if(counts == null || counts.Length != 7 || Rts == null || Rts.Length != 7)
        {
            Debug.LogError("The input arrays are not suitable");
            return;
        }

        if (ringState.UsedMove == RingMove.NONE) 
        {
            return;
        }

        //1. Condition: ring num
        int preRingNum = ringState.PreOccupiedCount;
        float rt = ringStatistics.RtVsOccupiedCount [preRingNum].RT;
        float num = ringStatistics.RtVsOccupiedCount [preRingNum].Value;
        ringStatistics.RtVsOccupiedCount[preRingNum].RT = (rt * num + ringState.ResponseTime) / (num + 1);
        ringStatistics.RtVsOccupiedCount[preRingNum].Value++;
        // Reports the mean after this sample is included, not the one before it.
        Rts [0] = ringStatistics.RtVsOccupiedCount [preRingNum].RT;
        counts [0] = preRingNum;

        //2. Condition: number of merge (feedback)
        Rts[1] = -1;
        // -1 in both arrays marks that no previous-merge bucket was updated for this move.
        counts[1] = -1;
        if (ringStatistics.PreMergeCount >= 0) 
        {
            int preMergeNum = ringStatistics.PreMergeCount;
            float mrt = ringStatistics.RtVsNumOfMergeBefore [preMergeNum].RT;
            float mnum = ringStatistics.RtVsNumOfMergeBefore [preMergeNum].Value;
            ringStatistics.RtVsNumOfMergeBefore[preMergeNum].RT = (mrt * mnum + ringState.ResponseTime) / (mnum + 1);
            ringStatistics.RtVsNumOfMergeBefore[preMergeNum].Value++;
            Rts [1] = ringStatistics.RtVsNumOfMergeBefore [preMergeNum].RT;
            counts [1] = preMergeNum;
        }

        ringStatistics.PreMergeCount = ringState.MergeCount;

        //3. Condition: number of merge (feedforward)
        int mergeNum = ringState.MergeCount;
        float frt = ringStatistics.RtVsNumOfMergeAfter [mergeNum].RT;
        float fnum = ringStatistics.RtVsNumOfMergeAfter [mergeNum].Value;
        ringStatistics.RtVsNumOfMergeAfter[mergeNum].RT = (frt * fnum + ringState.ResponseTime) / (fnum + 1);
        ringStatistics.RtVsNumOfMergeAfter[mergeNum].Value++;
        Rts [2] = ringStatistics.RtVsNumOfMergeAfter [mergeNum].RT;
        counts [2] = mergeNum;

        // Streak slots default to -1 and are overwritten only when a streak bucket is chosen, so a
        // -1 also covers Trend values that pick no bucket.
        Rts [3] = -1;
        counts [3] = -1;
        Rts [4] = -1;
        counts [4] = -1;
        if (ringStatistics.Trend > 0) 
        {
            if (ringStatistics.Trend >= 2 && ringStatistics.Trend <= 4) 
            {
                int id = ringStatistics.Trend - 1;
                float rtu = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                float numu = ringStatistics.RtVsOccupiedCountUpTrend [id].Value;
                ringStatistics.RtVsOccupiedCountUpTrend[id].RT = (rtu * numu + ringState.ResponseTime) / (numu + 1);
                ringStatistics.RtVsOccupiedCountUpTrend [id].Value++;
                Rts [3] = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                counts [3] = id;
            } 
            else if (ringStatistics.Trend >= 5) 
            {
                int id = 4;
                float rtu = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                float numu = ringStatistics.RtVsOccupiedCountUpTrend [id].Value;
                ringStatistics.RtVsOccupiedCountUpTrend[id].RT = (rtu * numu + ringState.ResponseTime) / (numu + 1);
                ringStatistics.RtVsOccupiedCountUpTrend [id].Value++;
                Rts [3] = ringStatistics.RtVsOccupiedCountUpTrend [id].RT;
                counts [3] = id;
            }

            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend = -1;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend++;
            }
        } 
        else if (ringStatistics.Trend < 0) 
        {
            if (ringStatistics.Trend == -3) 
            {
                int id = 1;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
                Rts [4] = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                counts [4] = id;
            } 
            else if (ringStatistics.Trend == -5) 
            {
                int id = 2;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
                Rts [4] = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                counts [4] = id;
            } 
            else if (ringStatistics.Trend == -7) 
            {
                int id = 3;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
                Rts [4] = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                counts [4] = id;
            } 
            else if (ringStatistics.Trend <= -9) 
            {
                int id = 4;
                float rtd = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                float numd = ringStatistics.RtVsOccupiedCountDownTrend [id].Value;
                ringStatistics.RtVsOccupiedCountDownTrend[id].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
                ringStatistics.RtVsOccupiedCountDownTrend [id].Value++;
                Rts [4] = ringStatistics.RtVsOccupiedCountDownTrend [id].RT;
                counts [4] = id;
            }

            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend--;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend = 1;
            }
        } 
        else if (ringStatistics.Trend == 0) 
        {
            if (ringState.MergeCount > 0) 
            {
                ringStatistics.Trend--;
            } 
            else if (ringState.MergeCount == 0) 
            {
                ringStatistics.Trend++;
            }
        }

        //5. Condition: time of day
        int h = ringState.Hour;
        // Unlike the two-argument overload, Hour is not range-checked here, so it must already be
        // a valid index into RtVsTimeOfDay.
        float rth = ringStatistics.RtVsTimeOfDay[h].RT;
        float numh = ringStatistics.RtVsTimeOfDay [h].Value;
        ringStatistics.RtVsTimeOfDay[h].RT = (rth * numh + ringState.ResponseTime) / (numh + 1);
        ringStatistics.RtVsTimeOfDay[h].Value++;
        Rts [5] = ringStatistics.RtVsTimeOfDay [h].RT;
        counts [5] = h;

        //6. Condition: day of week
        {
        // Day is likewise used directly as an index into RtVsDayOfWeek.
        int d = ringState.Day;
        float rtd = ringStatistics.RtVsDayOfWeek [d].RT;
        float numd = ringStatistics.RtVsDayOfWeek [d].Value;
        ringStatistics.RtVsDayOfWeek[d].RT = (rtd * numd + ringState.ResponseTime) / (numd + 1);
        ringStatistics.RtVsDayOfWeek[d].Value++;
        Rts [6] = ringStatistics.RtVsDayOfWeek [d].RT;
        counts [6] = d;
        }

        //8. Condition: Average Response time
        float artt = ringStatistics.AveResponseTime.RT;
        float numrt = ringStatistics.AveResponseTime.Value;
        ringStatistics.AveResponseTime.RT = (artt * numrt + ringState.ResponseTime) / (numrt + 1);
        ringStatistics.AveResponseTime.Value++;

        //9. Number of Move / merger
        this.CalculateCount(ringState, ringStatistics);
    }

    /// <summary>
    /// Tallies the move direction and adds this move's merges to the running total, then recomputes
    /// merges per move.
    /// </summary>
    public void CalculateCount(RingState ringState, RingStatistics ringStatistics)
    {
        // Internal and external turns share one counter per direction; moves not listed here
        // change no direction counter.
        switch(ringState.UsedMove){
        case RingMove.TURN_ANTICLOCKWISE_EXT:
        case RingMove.TURN_ANTICLOCKWISE_INT:
            ringStatistics.ACount++;
            break;
        case RingMove.TURN_CLOCKWISE_EXT:
        case RingMove.TURN_CLOCKWISE_INT:
            ringStatistics.CCount++;
            break;
        case RingMove.FLIP_UP:
            ringStatistics.UCount++;
            break;
        case RingMove.FLIP_RIGHT:
            ringStatistics.RCount++;
            break;
        case RingMove.FLIP_DOWN:
            ringStatistics.DCount++;
            break;
        case RingMove.FLIP_LEFT:
            ringStatistics.LCount++;
            break;
        }
        
        ringStatistics.NumOfMerge += ringState.MergeCount;
        // Both shown callers increment AveResponseTime.Value before calling here, so the divisor
        // is the number of processed moves: 6 merges over 4 moves gives 1.5.
        ringStatistics.AveMergePerMove = (float)ringStatistics.NumOfMerge / ringStatistics.AveResponseTime.Value;
    }
}
