/*
 * Builds one flat record per ring move for CSV export. It copies values from a RingState, and in
 * some overloads from a play history item or from precomputed statistics arrays. The one-argument
 * CreateCsvClient fills the per-move columns: score, states before and after the move, the move,
 * occupied counts, merge count, response time, and 42 moved-merge counts. The history-item
 * overload calls it and then adds game totals. The five-argument overload repeats the same
 * per-move fill inline and adds pattern, trend and total columns. Any column an overload does not
 * set keeps its default, which is null or an empty string.
 */
using UnityEngine;

using VelveNo.Curious.Ring;

/// <summary>
/// CSV row data for a ring state.
/// </summary>
public class RingCsvClient
{
	/// <summary>
	/// The score.
	/// </summary>
	public int Score = 0;

	/// <summary>
	/// The state of the ring before the move.
	/// </summary>
	public string PreRingState;

	/// <summary>
	/// The move.
	/// </summary>
	public string Move;

	/// <summary>
	/// The state of the ring after the move.
	/// </summary>
	public string PosRingState;

	/// <summary>
	/// The occupied count before the move.
	/// </summary>
	public int PreOccupiedCount = 0;

	/// <summary>
	/// The occupied count after the move.
	/// </summary>
	public int PosOccupiedCount = 0;

	/// <summary>
	/// The merge count.
	/// </summary>
	public int MergeCount = 0;

	/// <summary>
	/// The response time.
	/// </summary>
	public string RT;

	/// <summary>
	/// PatternA/RTA through PatternH/RTH are filled only by the five-argument overload, from
	/// pattern[0] to pattern[9] in declaration order. The other overloads leave them null, which
	/// gives blank cells wherever nulls are written out as empty.
	/// </summary>
	public string PatternA;
	public string RTA;

	public string PatternB1;
	public string RTB1;

	public string PatternB2;
	public string RTB2;

	public string PatternB3;
	public string RTB3;

	public string PatternC;
	public string RTC;

	public string PatternD;
	public string RTD;

	public string PatternE;
	public string RTE;

	public string PatternF;
	public string RTF;

	public string PatternG;
	public string RTG;

	public string PatternH;
	public string RTH;

	/// <summary>
	/// Filled from GetMovedMergeCount indices 0 to 5, in the order A, C, U, R, D, L. A zero count
	/// becomes an empty string.
	/// </summary>
	public string A;
	public string C;
	public string U;
	public string R;
	public string D;
	public string L;

	/// <summary>
	/// The two-letter fields continue the same array at indices 6 to 41, laid out row by row over
	/// the same six-letter order A, C, U, R, D, L. The first letter picks a block of six and the
	/// second picks the slot inside it. For example, CU is 6 + 1*6 + 2 = 14 and DL is 6 + 4*6 + 5 =
	/// 35.
	/// </summary>
	public string AA;
	public string AC;
	public string AU;
	public string AR;
	public string AD;
	public string AL;

	public string CA;
	public string CC;
	public string CU;
	public string CR;
	public string CD;
	public string CL;

	public string UA;
	public string UC;
	public string UU;
	public string UR;
	public string UD;
	public string UL;

	public string RA;
	public string RC;
	public string RU;
	public string RR;
	public string RD;
	public string RL;

	public string DA;
	public string DC;
	public string DU;
	public string DR;
	public string DD;
	public string DL;

	public string LA;
	public string LC;
	public string LU;
	public string LR;
	public string LD;
	public string LL;

	/// <summary>
	/// These start as empty strings rather than null, so the one-argument overload leaves them as
	/// empty cells. Both other overloads overwrite them with ToString() output, which prints zero
	/// as "0" instead of blanking it.
	/// </summary>
	public string ACount = string.Empty;
	public string CCount = string.Empty;
	public string UCount = string.Empty;
	public string RCount = string.Empty;
	public string DCount = string.Empty;
	public string LCount = string.Empty;
	public string NumOfMerge = string.Empty;
	public string AveMergePerMove = string.Empty;
	public string TotalNumOfMove = string.Empty;
	public string AveResponseTime =  string.Empty;
	public string GameDuration =  string.Empty;

	/// <summary>
	/// Filled only by the five-argument overload, in value/RT pairs from counts[0..5] and
	/// rts[0..5]. In either array, -1 marks a missing value and becomes an empty string.
	/// </summary>
	public string LastOccupiedCount;
	public string RTLO;

	public string NumOfMergBefore;
	public string RTNMB;

	public string NumOfMergeAfter;
	public string RTNMA;

	public string UpTrend;
	public string RTUT;

	public string DownTrend;
	public string RTDD;

	public string TimeOfDay;
	public string RTTD;


	/// <summary>
	/// Creates the csv client.
	/// </summary>
	/// <returns>
	/// The csv client.
	/// </returns>
	/// <param name='ringState'>
	/// Ring state.
	/// </param>
	public static RingCsvClient CreateCsvClient(RingState ringState, TALVEFEN.Ring.RingPlayHistoryItem item)
	{
		// Reuses the one-argument overload for every per-move column, then copies the game totals
		// from the history item. The pattern and trend columns stay null in this path.
		RingCsvClient client = CreateCsvClient (ringState);
		client.ACount = item.TurnAntiClockwise.ToString();
		client.CCount = item.TurnClockwise.ToString();
		client.UCount = item.OffFlipUp.ToString();
		client.RCount = item.OffFlipRight.ToString();
		client.DCount = item.OffFlipDown.ToString();
		client.LCount = item.OffFlipLeft.ToString();
		client.NumOfMerge = item.NumOfMerge.ToString();
		client.AveMergePerMove = item.AveMergePerMove.ToString();
		client.TotalNumOfMove = item.TotalNumOfMove.ToString();
		client.AveResponseTime = item.AveResponseTime.ToString();
		client.GameDuration = item.GameDuration.ToString ();

		return client;
	}

	/// <summary>
	/// Creates the csv client.
	/// </summary>
	/// <returns>
	/// The csv client.
	/// </returns>
	/// <param name='ringState'>
	/// Ring state.
	/// </param>
	public static RingCsvClient CreateCsvClient(RingState ringState)
	{
		// Only per-move values are filled here. The pattern, trend and total columns keep their
		// defaults, which are null or empty strings.
		RingCsvClient client = new RingCsvClient ();
		client.Score = ringState.Score;

		client.PreRingState = ringState.GetPreStateString ();
		client.Move = ringState.UsedMove.ToString ();
		client.PosRingState = ringState.GetPosStateString ();

		client.PreOccupiedCount = ringState.PreOccupiedCount;
		client.PosOccupiedCount = ringState.PosOccupiedCount;
		client.MergeCount = ringState.MergeCount;
		// float.ToString() with no arguments formats using the current culture. The decimal
		// separator in this cell therefore depends on the device settings.
		client.RT = ringState.ResponseTime.ToString ();

		// The returned array must have at least 42 entries. A shorter array throws
		// IndexOutOfRangeException at the first index it lacks.
		int[] counts = ringState.GetMovedMergeCount ();

		// A zero count is written as an empty string, so the cell is blank rather than "0". Any
		// non-zero count, including a negative one, prints as a number.
		client.A = counts [0] == 0 ? string.Empty : counts [0].ToString();
		client.C = counts [1] == 0 ? string.Empty : counts [1].ToString();
		client.U = counts [2] == 0 ? string.Empty : counts [2].ToString();
		client.R = counts [3] == 0 ? string.Empty : counts [3].ToString();
		client.D = counts [4] == 0 ? string.Empty : counts [4].ToString();
		client.L = counts [5] == 0 ? string.Empty : counts [5].ToString();
		client.AA = counts [6] == 0 ? string.Empty : counts [6].ToString();
		client.AC = counts [7] == 0 ? string.Empty : counts [7].ToString();
		client.AU = counts [8] == 0 ? string.Empty : counts [8].ToString();
		client.AR = counts [9] == 0 ? string.Empty : counts [9].ToString();
		client.AD = counts [10] == 0 ? string.Empty : counts [10].ToString();
		client.AL = counts [11] == 0 ? string.Empty : counts [11].ToString();
		client.CA = counts [12] == 0 ? string.Empty : counts [12].ToString();
		client.CC = counts [13] == 0 ? string.Empty : counts [13].ToString();
		client.CU = counts [14] == 0 ? string.Empty : counts [14].ToString();
		client.CR = counts [15] == 0 ? string.Empty : counts [15].ToString();
		client.CD = counts [16] == 0 ? string.Empty : counts [16].ToString();
		client.CL = counts [17] == 0 ? string.Empty : counts [17].ToString();
		client.UA = counts [18] == 0 ? string.Empty : counts [18].ToString();
		client.UC = counts [19] == 0 ? string.Empty : counts [19].ToString();
		client.UU = counts [20] == 0 ? string.Empty : counts [20].ToString();
		client.UR = counts [21] == 0 ? string.Empty : counts [21].ToString();
		client.UD = counts [22] == 0 ? string.Empty : counts [22].ToString();
		client.UL = counts [23] == 0 ? string.Empty : counts [23].ToString();
		client.RA = counts [24] == 0 ? string.Empty : counts [24].ToString();
		client.RC = counts [25] == 0 ? string.Empty : counts [25].ToString();
		client.RU = counts [26] == 0 ? string.Empty : counts [26].ToString();
		client.RR = counts [27] == 0 ? string.Empty : counts [27].ToString();
		client.RD = counts [28] == 0 ? string.Empty : counts [28].ToString();
		client.RL = counts [29] == 0 ? string.Empty : counts [29].ToString();
		client.DA = counts [30] == 0 ? string.Empty : counts [30].ToString();
		client.DC = counts [31] == 0 ? string.Empty : counts [31].ToString();
		client.DU = counts [32] == 0 ? string.Empty : counts [32].ToString();
		client.DR = counts [33] == 0 ? string.Empty : counts [33].ToString();
		client.DD = counts [34] == 0 ? string.Empty : counts [34].ToString();
		client.DL = counts [35] == 0 ? string.Empty : counts [35].ToString();
		client.LA = counts [36] == 0 ? string.Empty : counts [36].ToString();
		client.LC = counts [37] == 0 ? string.Empty : counts [37].ToString();
		client.LU = counts [38] == 0 ? string.Empty : counts [38].ToString();
		client.LR = counts [39] == 0 ? string.Empty : counts [39].ToString();
		client.LD = counts [40] == 0 ? string.Empty : counts [40].ToString();
		client.LL = counts [41] == 0 ? string.Empty : counts [41].ToString();

		return client;
	}

	/// <summary>
	/// Creates the csv client.
	/// </summary>
	/// <returns>
	/// The csv client.
	/// </returns>
	/// <param name='ringState'>
	/// Ring state.
	/// </param>
	/// <param name='rts'>
	/// Rts.
	/// </param>
	/// <param name='counts'>
	/// Counts.
	/// </param>
	/// <param name='pattern'>
	/// Pattern.
	/// </param>
	public static RingCsvClient CreateCsvClient(RingState ringState, float[] rts, int[] counts, RTstatistic[] pattern, RingStatistics ringStatistics)
	{
		// Same per-move fill as the one-argument overload, but written inline rather than calling
		// it. A change to the per-move columns has to be made in both places to keep the two row
		// shapes identical.
		RingCsvClient client = new RingCsvClient ();
		client.Score = ringState.Score;

		client.PreRingState = ringState.GetPreStateString ();
		client.Move = ringState.UsedMove.ToString ();
		client.PosRingState = ringState.GetPosStateString ();

		client.PreOccupiedCount = ringState.PreOccupiedCount;
		client.PosOccupiedCount = ringState.PosOccupiedCount;
		client.MergeCount = ringState.MergeCount;
		client.RT = ringState.ResponseTime.ToString ();

		// pattern must have at least ten entries. Index 0 maps to A, 1 to 3 map to B1 to B3, and 4
		// to 9 map to C to H. Value and RT are blanked independently: Value == 0 and RT == 0.0f
		// each produce an empty cell. For example, an entry with Value 3 and RT 0 yields "3" and
		// an empty RT cell.
		client.PatternA = pattern[0].Value == 0 ? string.Empty : pattern[0].Value.ToString();
		client.RTA = pattern[0].RT == 0.0f ? string.Empty : pattern[0].RT.ToString();

		client.PatternB1 = pattern[1].Value == 0 ? string.Empty : pattern[1].Value.ToString();
		client.RTB1 = pattern[1].RT == 0.0f ? string.Empty : pattern[1].RT.ToString();

		client.PatternB2 = pattern[2].Value == 0 ? string.Empty : pattern[2].Value.ToString();
		client.RTB2 = pattern[2].RT == 0.0f ? string.Empty : pattern[2].RT.ToString();

		client.PatternB3 = pattern[3].Value == 0 ? string.Empty : pattern[3].Value.ToString();
		client.RTB3 = pattern[3].RT == 0.0f ? string.Empty : pattern[3].RT.ToString();

		client.PatternC = pattern[4].Value == 0 ? string.Empty : pattern[4].Value.ToString();
		client.RTC = pattern[4].RT == 0.0f ? string.Empty : pattern[4].RT.ToString();

		client.PatternD = pattern[5].Value == 0 ? string.Empty : pattern[5].Value.ToString();
		client.RTD = pattern[5].RT == 0.0f ? string.Empty : pattern[5].RT.ToString();

		client.PatternE = pattern[6].Value == 0 ? string.Empty : pattern[6].Value.ToString();
		client.RTE = pattern[6].RT == 0.0f ? string.Empty : pattern[6].RT.ToString();

		client.PatternF = pattern[7].Value == 0 ? string.Empty : pattern[7].Value.ToString();
		client.RTF = pattern[7].RT == 0.0f ? string.Empty : pattern[7].RT.ToString();

		client.PatternG = pattern[8].Value == 0 ? string.Empty : pattern[8].Value.ToString();
		client.RTG = pattern[8].RT == 0.0f ? string.Empty : pattern[8].RT.ToString();

		client.PatternH = pattern[9].Value == 0 ? string.Empty : pattern[9].Value.ToString();
		client.RTH = pattern[9].RT == 0.0f ? string.Empty : pattern[9].RT.ToString();

		// Same 42-entry layout and zero-to-blank rule as the one-argument overload. The array is
		// held in mcs because the name counts is already taken by a parameter.
		int[] mcs = ringState.GetMovedMergeCount ();

		client.A = mcs [0] == 0 ? string.Empty : mcs [0].ToString();
		client.C = mcs [1] == 0 ? string.Empty : mcs [1].ToString();
		client.U = mcs [2] == 0 ? string.Empty : mcs [2].ToString();
		client.R = mcs [3] == 0 ? string.Empty : mcs [3].ToString();
		client.D = mcs [4] == 0 ? string.Empty : mcs [4].ToString();
		client.L = mcs [5] == 0 ? string.Empty : mcs [5].ToString();
		client.AA = mcs [6] == 0 ? string.Empty : mcs [6].ToString();
		client.AC = mcs [7] == 0 ? string.Empty : mcs [7].ToString();
		client.AU = mcs [8] == 0 ? string.Empty : mcs [8].ToString();
		client.AR = mcs [9] == 0 ? string.Empty : mcs [9].ToString();
		client.AD = mcs [10] == 0 ? string.Empty : mcs [10].ToString();
		client.AL = mcs [11] == 0 ? string.Empty : mcs [11].ToString();
		client.CA = mcs [12] == 0 ? string.Empty : mcs [12].ToString();
		client.CC = mcs [13] == 0 ? string.Empty : mcs [13].ToString();
		client.CU = mcs [14] == 0 ? string.Empty : mcs [14].ToString();
		client.CR = mcs [15] == 0 ? string.Empty : mcs [15].ToString();
		client.CD = mcs [16] == 0 ? string.Empty : mcs [16].ToString();
		client.CL = mcs [17] == 0 ? string.Empty : mcs [17].ToString();
		client.UA = mcs [18] == 0 ? string.Empty : mcs [18].ToString();
		client.UC = mcs [19] == 0 ? string.Empty : mcs [19].ToString();
		client.UU = mcs [20] == 0 ? string.Empty : mcs [20].ToString();
		client.UR = mcs [21] == 0 ? string.Empty : mcs [21].ToString();
		client.UD = mcs [22] == 0 ? string.Empty : mcs [22].ToString();
		client.UL = mcs [23] == 0 ? string.Empty : mcs [23].ToString();
		client.RA = mcs [24] == 0 ? string.Empty : mcs [24].ToString();
		client.RC = mcs [25] == 0 ? string.Empty : mcs [25].ToString();
		client.RU = mcs [26] == 0 ? string.Empty : mcs [26].ToString();
		client.RR = mcs [27] == 0 ? string.Empty : mcs [27].ToString();
		client.RD = mcs [28] == 0 ? string.Empty : mcs [28].ToString();
		client.RL = mcs [29] == 0 ? string.Empty : mcs [29].ToString();
		client.DA = mcs [30] == 0 ? string.Empty : mcs [30].ToString();
		client.DC = mcs [31] == 0 ? string.Empty : mcs [31].ToString();
		client.DU = mcs [32] == 0 ? string.Empty : mcs [32].ToString();
		client.DR = mcs [33] == 0 ? string.Empty : mcs [33].ToString();
		client.DD = mcs [34] == 0 ? string.Empty : mcs [34].ToString();
		client.DL = mcs [35] == 0 ? string.Empty : mcs [35].ToString();
		client.LA = mcs [36] == 0 ? string.Empty : mcs [36].ToString();
		client.LC = mcs [37] == 0 ? string.Empty : mcs [37].ToString();
		client.LU = mcs [38] == 0 ? string.Empty : mcs [38].ToString();
		client.LR = mcs [39] == 0 ? string.Empty : mcs [39].ToString();
		client.LD = mcs [40] == 0 ? string.Empty : mcs [40].ToString();
		client.LL = mcs [41] == 0 ? string.Empty : mcs [41].ToString();

		// Totals here come from ringStatistics instead of a history item. GameDuration is not
		// assigned by this overload and keeps its empty-string default.
		client.ACount = ringStatistics.ACount.ToString ();
		client.CCount = ringStatistics.CCount.ToString ();
		client.UCount = ringStatistics.UCount.ToString ();
		client.RCount = ringStatistics.RCount.ToString ();
		client.DCount = ringStatistics.DCount.ToString ();
		client.LCount = ringStatistics.LCount.ToString ();
		client.NumOfMerge = ringStatistics.NumOfMerge.ToString ();
		client.AveMergePerMove = ringStatistics.AveMergePerMove.ToString ();
		client.TotalNumOfMove = ringStatistics.AveResponseTime.Value.ToString();
		client.AveResponseTime = ringStatistics.AveResponseTime.RT.ToString();

		// counts and rts each need at least six entries. In this block -1, not 0, means missing,
		// so a real zero prints as "0". The rts check compares a float to -1 exactly, so only an
		// exact -1 blanks the cell.
		client.LastOccupiedCount = counts[0] == -1 ? string.Empty : counts[0].ToString();
		client.RTLO = rts[0] == -1 ? string.Empty : rts[0].ToString();

		client.NumOfMergBefore = counts[1] == -1 ? string.Empty : counts[1].ToString();
		client.RTNMB = rts[1] == -1 ? string.Empty : rts[1].ToString();

		client.NumOfMergeAfter = counts[2] == -1 ? string.Empty : counts[2].ToString();
		client.RTNMA = rts[2] == -1 ? string.Empty : rts[2].ToString();

		client.UpTrend = counts[3] == -1 ? string.Empty : counts[3].ToString();
		client.RTUT = rts[3] == -1 ? string.Empty : rts[3].ToString();

		client.DownTrend = counts[4] == -1 ? string.Empty : counts[4].ToString();
		client.RTDD = rts[4] == -1 ? string.Empty : rts[4].ToString();

		// The last pair reads index 5 of both arrays, which is the highest index this overload
		// uses from counts and rts.
		client.TimeOfDay = counts[5] == -1 ? string.Empty : counts[5].ToString();
		client.RTTD = rts[5] == -1 ? string.Empty : rts[5].ToString();

		return client;
	}
}
