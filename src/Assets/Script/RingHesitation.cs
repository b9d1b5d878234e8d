/*
 * Summarises how many virtual moves precede each recorded move, as a mean and variance per band of
 * the value 16 minus PreOccupiedCount, plus an overall figure. CalculateHesitation reads one play
 * history and overwrites both arrays rather than adding to them, and Reset zeroes them.
 */
using TALVEFEN.Ring;

public class RingHesitation
{
    /// <summary>
    /// Slots 0 to 2 cover N values of 0-4, 5-9 and 10-14, and slot 3 covers every counted state.
    /// </summary>
    public float[] _hesitationMean = new float[4];
    public float[] _hesitationVariance = new float[4];

    public RingHesitation()
    {
    }

    public float[] HesitationMean
    {
        get
        {
            return _hesitationMean;
        }
        set
        {
            _hesitationMean = value;
        }
    }

    public float[] HesitationVariance
    {
        get
        {
            return _hesitationVariance;
        }
        set
        {
            _hesitationVariance = value;
        }
    }

    public void CalculateHesitation(RingPlayHistoryItemProxy item)
    {
        var sumTemp = new float[4];
        var sum2Temp = new float[4];
        var countTemp = new int[4];
        for (int n = 0; n < sumTemp.Length; ++n)
        {
            sumTemp[n] = 0;
            sum2Temp[n] = 0;
            countTemp[n] = 0;
        }

        // Starts at 1, so the first ring state is skipped, and states with no virtual moves are
        // skipped too. S is one less than the number of virtual moves. An N outside 0-14 still
        // counts toward slot 3.
        for (int n = 1, cnt = item.RingStateCount; n < cnt; ++n)
        {
            var ringState = item.RingState[n];
            if (ringState.VirtualMoves == null || ringState.VirtualMoves.Length == 0)
                continue;

            int N = 16 - ringState.PreOccupiedCount;
            int S = ringState.VirtualMoves.Length - 1;
            if (N >= 0 && N <= 4)
            {
                sumTemp[0] += S;
                sum2Temp[0] += S * S;
                countTemp[0]++;
            }
            else if (N >= 5 && N <= 9)
            {
                sumTemp[1] += S;
                sum2Temp[1] += S * S;
                countTemp[1]++;
            }
            else if (N >= 10 && N <= 14)
            {
                sumTemp[2] += S;
                sum2Temp[2] += S * S;
                countTemp[2]++;
            }

            sumTemp[3] += S;
            sum2Temp[3] += S * S;
            countTemp[3]++;
        }

        for (int n = 0; n < 4; ++n)
        {
            if (countTemp[n] == 0)
            {
                sumTemp[n] = 0;
                sum2Temp[n] = 0;
            }
            else
            {
                sumTemp[n] = sumTemp[n] / countTemp[n];
                // Population variance as the mean of squares minus the squared mean: S values 1
                // and 3 give mean 2, mean square 5 and variance 1. A band with no states reports 0
                // for both.
                sum2Temp[n] = sum2Temp[n] / countTemp[n] - sumTemp[n] * sumTemp[n];
            }
        }

        for (int n = 0; n < _hesitationMean.Length; ++n)
        {
            _hesitationMean[n] = sumTemp[n];
        }

        for (int n = 0; n < _hesitationVariance.Length; ++n)
        {
            _hesitationVariance[n] = sum2Temp[n];
        }
    }

    // reset the value.
    public void Reset()
    {
        for (int n = 0; n < 4; ++n)
        {
            _hesitationMean[n] = 0;
            _hesitationVariance[n] = 0;
        }
    }
}
