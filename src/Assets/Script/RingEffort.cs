/*
 * Derives three timing indexes from response-time statistics split by trend direction and indexed
 * 1 to 4. GetAllRankDegree fills GTI from the down-trend data and BTI from the up-trend data, each
 * as an RT-weighted mean index divided by 10, then sets MTI to their average. The ranking and
 * rank-degree methods compute a rank-correlation score over the same data and write the same three
 * fields, so calling them after GetAllRankDegree would replace its results.
 */
using System.Collections.Generic;

public class RingEffort
{
    public float GTI;
    public float BTI;
    public float MTI;

    public RingEffort()
    {
    }

    /// <summary>
    /// GTI and BTI must be set before MTI is derived; 0.25 and 0.35 give an MTI of 0.3.
    /// </summary>
    public void GetAllRankDegree(RingStatistics ringStatistics)
    {
        GetGTI(ringStatistics);
        GetBTI(ringStatistics);
        MTI = (GTI + BTI) / 2;
    }

    /// <summary>
    /// Ranks the down-trend response times.
    /// </summary>
    /// <returns>The good time ranking.</returns>
    private List<int> GetGoodTimeRanking(RingStatistics ringStatistics)
    {
        // Only positive RTs from indexes 1 to 4 are kept, so the numbers in the ranking refer to
        // positions in this compacted list, not to the original indexes.
        List<float> rt = new List<float>();

        for (int i = 0; i < 4; ++i)
        {
            if (ringStatistics.RtVsOccupiedCountDownTrend[i + 1].RT > 0)
            {
                rt.Add(ringStatistics.RtVsOccupiedCountDownTrend[i + 1].RT);
            }
        }

        List<int> ranking = new List<int>();

        // Each round picks the smallest RT not yet ranked and appends its 1-based position. The
        // strict comparison keeps equal RTs in list order. RTs 3, 1, 2 give the ranking 2, 3, 1.
        int minIndex = -1;
        for (int i = 0; i < rt.Count; ++i)
        {
            float min = float.PositiveInfinity;
            for (int j = 0; j < rt.Count; ++j)
            {
                float currRT = rt[j];
                if (!ranking.Contains(j + 1) && currRT < min)
                {
                    min = currRT;
                    minIndex = j;
                }
            }
            ranking.Add(minIndex + 1);
        }
        return ranking;
    }

    private List<int> GetBadTimeRanking(RingStatistics ringStatistics)
    {
        List<float> rt = new List<float>();

        for (int i = 0; i < 4; ++i)
        {
            if (ringStatistics.RtVsOccupiedCountUpTrend[i + 1].RT > 0)
            {
                rt.Add(ringStatistics.RtVsOccupiedCountUpTrend[i + 1].RT);
            }
        }

        List<int> ranking = new List<int>();

        int minIndex = -1;
        for (int i = 0; i < rt.Count; ++i)
        {
            float min = float.PositiveInfinity;
            for (int j = 0; j < rt.Count; ++j)
            {
                float currRT = rt[j];
                if (!ranking.Contains(j + 1) && currRT < min)
                {
                    min = currRT;
                    minIndex = j;
                }
            }
            ranking.Add(minIndex + 1);
        }
        return ranking;
    }

    private List<int> GetMixedTimeRanking(RingStatistics ringStatistics)
    {
        List<float> rt = new List<float>();

        // Down-trend values go in from index 4 down to 1, then up-trend values from 1 up to 4,
        // giving up to eight positions ranked in one list.
        for (int i = 0; i < 4; ++i)
        {
            if (ringStatistics.RtVsOccupiedCountDownTrend[4 - i].RT > 0)
            {
                rt.Add(ringStatistics.RtVsOccupiedCountDownTrend[4 - i].RT);
            }
        }

        for (int i = 0; i < 4; ++i)
        {
            if (ringStatistics.RtVsOccupiedCountUpTrend[i + 1].RT > 0)
            {
                rt.Add(ringStatistics.RtVsOccupiedCountUpTrend[i + 1].RT);
            }
        }

        List<int> ranking = new List<int>();

        int minIndex = -1;
        for (int i = 0; i < rt.Count; ++i)
        {
            float min = float.PositiveInfinity;
            for (int j = 0; j < rt.Count; ++j)
            {
                float currRT = rt[j];
                if (!ranking.Contains(j + 1) && currRT < min)
                {
                    min = currRT;
                    minIndex = j;
                }
            }
            ranking.Add(minIndex + 1);
        }
        return ranking;
    }

    private void GetGoodTimeRankDegree(bool increasing, RingStatistics ringStatistics)
    {
        List<int> ranking = GetGoodTimeRanking(ringStatistics);
        // With fewer than two values the divisor n(n²-1) would be zero, so -2 is stored instead.
        if (ranking == null || ranking.Count == 0 || ranking.Count == 1)
        {
            GTI = -2f;
            return;
        }

        // Spearman-style 1 - 6Σd²/(n(n²-1)) compares each rank with its position. Ranking 2, 3, 1
        // gives squared differences 1, 1 and 4, a sum of 6 and a divisor of 24, so the score is 1
        // - 1.5 = -0.5. The increasing flag only reverses the summing order, so both branches give
        // the same value.
        float dValueSum = 0;
        float val = ranking.Count * (ranking.Count * ranking.Count - 1);
        if (increasing)
        {
            for (int i = 1; i <= ranking.Count; ++i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }
        else
        {
            for (int i = ranking.Count; i >= 1; --i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }

        GTI = 1f - 6f * dValueSum;
    }

    private void GetBadTimeRankDegree(bool increasing, RingStatistics ringStatistics)
    {
        List<int> ranking = GetBadTimeRanking(ringStatistics);
        if (ranking == null || ranking.Count == 0 || ranking.Count == 1)
        {
            BTI = -2f;
            return;
        }

        float dValueSum = 0;
        float val = ranking.Count * (ranking.Count * ranking.Count - 1);
        if (increasing)
        {
            for (int i = 1; i <= ranking.Count; ++i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }
        else
        {
            for (int i = ranking.Count; i >= 1; --i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }

        BTI = 1f - 6f * dValueSum;
    }

    private void GetMixedTimeRankDegree(bool increasing, RingStatistics ringStatistics)
    {
        List<int> ranking = GetMixedTimeRanking(ringStatistics);
        if (ranking == null || ranking.Count == 0 || ranking.Count == 1)
        {
            MTI = -2f;
            return;
        }

        float dValueSum = 0;
        float val = ranking.Count * (ranking.Count * ranking.Count - 1);
        if (increasing)
        {
            for (int i = 1; i <= ranking.Count; ++i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }
        else
        {
            for (int i = ranking.Count; i >= 1; --i)
            {
                dValueSum += (ranking[i - 1] - i) * (ranking[i - 1] - i) / val;
            }
        }
        this.MTI = 1f - 6f * dValueSum;
    }

    /// <summary>
    /// Caculate the GTI.
    /// </summary>
    /// <param name="ringStatistics">Ring statistics.</param>
    private void GetGTI(RingStatistics ringStatistics)
    {
        float sumUp = 0;
        float sumDown = 0;
        // Weights each index 1 to 4 by its down-trend RT, giving the RT-weighted mean index; index
        // 0 is not read. RT 2 at index 1 and RT 2 at index 4 give sumUp 10 and sumDown 4, so GTI
        // is 10 / 40 = 0.25.
        for (int i = 1; i <= 4; ++i)
        {
            sumUp += ringStatistics.RtVsOccupiedCountDownTrend[i].RT * i;
            sumDown += ringStatistics.RtVsOccupiedCountDownTrend[i].RT;
        }

        // A NaN or infinite numerator becomes 0, and a zero denominator makes GTI 0.
        if (float.IsNaN(sumUp) || float.IsInfinity(sumUp))
        {
            sumUp = 0;
        }

        GTI = (sumDown == 0) ? 0 : sumUp / (10f * sumDown);
    }

    /// <summary>
    /// Caculate the BTI.
    /// </summary>
    /// <param name="ringStatistics">Ring statistics.</param>
    private void GetBTI(RingStatistics ringStatistics)
    {
        // Same weighted mean as GetGTI, taken over the up-trend RTs.
        float sumUp = 0;
        float sumDown = 0;
        for (int i = 1; i <= 4; ++i)
        {
            sumUp += ringStatistics.RtVsOccupiedCountUpTrend[i].RT * i;
            sumDown += ringStatistics.RtVsOccupiedCountUpTrend[i].RT;
        }

        if (float.IsNaN(sumUp) || float.IsInfinity(sumUp))
        {
            sumUp = 0;
        }

        BTI = (sumDown == 0) ? 0 : sumUp / (10f * sumDown);
    }
}
