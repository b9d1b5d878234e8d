/*
 * Tallies how each of a player's turn moves compares with the opposite turn made from the same
 * ring state, bucketed by 16 minus the state's pre-occupied count. For each move that is neither a
 * flip nor NONE, it builds a RiskResponseMove for both directions on the same ring and compares
 * their merge-count mean and variance. If the used direction has the higher variance the move
 * counts as RT, and if lower as RA. These are split into EP when its mean was higher and NEP when
 * its mean was lower. Counters only grow until Reset, so successive calls accumulate.
 */
using TALVEFEN.Ring;
using VelveNo.Curious.Ring;

public class RingRiskResponse
{
	public int RATotal;
	public int RTTotal;
	public int EPTotal;
	public int NEPTotal;
	
	/// <summary>
	/// Per-index counters indexed by emptyCount, with 15 slots covering 0-14.
	/// </summary>
	public int[] RACounter = new int[15];
	public int[] RTCounter = new int[15];
	public int[] EPCounter = new int[15];
	public int[] NEPCounter = new int[15];
	/// <summary>
	/// Range counters group the per-index slots: 0 covers 0-4, 1 covers 5-9 and 2 covers 10-14.
	/// </summary>
	public int[] RARangeCounter = new int[3];
	public int[] RTRangeCounter = new int[3];
	public int[] NEPRARangeCounter = new int[3];
	public int[] NEPRTRangeCounter = new int[3];
	public int[] EPRangeCounter = new int[3];
	public int[] NEPRangeCounter = new int[3];
	public int[] TotalCounter = new int[15];
	
	/// <summary>
	/// Per range, scores 1 for each of its five indices where RT beats RA, 0.5 for a tie and 0
	/// where RA wins, so each entry runs from 0 to 5. Filled only when withResult is true, and
	/// added to rather than assigned.
	/// </summary>
	public float[] RiskOrder = new float[3];
	public float[] NEPRiskOrder = new float[3];
	/// <summary>
	/// RT minus RA per range, so a positive value means more RT; the NEP versions use the NEP-only
	/// range counters.
	/// </summary>
	public int[] RiskValue = new int[3];
	public int[] NEPRiskValue = new int[3];
	
	/// <summary>
	/// NEP-only copies of the RA and RT counts, raised only when the used move's mean is below that
	/// of the other direction.
	/// </summary>
	public int[] NRACounter = new int[15];
	public int[] NRTCounter = new int[15];
	
	
	public RingRiskResponse(){
		
	}
	
	/// <summary>
	/// Runs every stored play history without the summary step, so RiskOrder and RiskValue are not
	/// updated.
	/// </summary>
	public void CalculateRiskResponse(RingUserProfile profile){
		for(int i=0, count=profile.PlayHistoryCount;i<count;i++){
			CalculateRiskResponse((RingPlayHistoryItemProxy)profile.PlayHistory[i], false);
		}
	}
	
	public void CalculateRiskResponse(RingPlayHistoryItemProxy playHistory, bool withResult){
		for(int i=0, count=playHistory.RingStateCount;i<count;i++){
			CalculateRiskResponse(playHistory.RingState[i]);
		}
		
		// summarise risk order and risk value for each occupancy range
		if(withResult){
			// Each call adds its scores to any earlier RiskOrder totals, so call Reset first for a
			// fresh score. For example, range 0 with RT [2,1,0,0,0] and RA [1,1,0,0,3] scores 1,
			// 0.5, 0.5, 0.5 and 0, which totals 2.5.
			for(int i=0;i<5;i++){
				RiskOrder[0] += RTCounter[i] > RACounter[i] ? 1f : RTCounter[i] < RACounter[i] ? 0f : 0.5f;
				RiskOrder[1] += RTCounter[i+5] > RACounter[i+5] ? 1f : RTCounter[i+5] < RACounter[i+5] ? 0f : 0.5f;
				RiskOrder[2] += RTCounter[i+10] > RACounter[i+10] ? 1f : RTCounter[i+10] < RACounter[i+10] ? 0f : 0.5f;
			
				NEPRiskOrder[0] += NRTCounter[i] > NRACounter[i] ? 1f : NRTCounter[i] < NRACounter[i] ? 0f : 0.5f;
				NEPRiskOrder[1] += NRTCounter[i+5] > NRACounter[i+5] ? 1f : NRTCounter[i+5] < NRACounter[i+5] ? 0f : 0.5f;
				NEPRiskOrder[2] += NRTCounter[i+10] > NRACounter[i+10] ? 1f : NRTCounter[i+10] < NRACounter[i+10] ? 0f : 0.5f;
			}
			
			for(int i=0;i<3;i++){
				// Assigned, not added, so it reflects the counters as they stand at this call.
				RiskValue[i] = RTRangeCounter[i] - RARangeCounter[i];
				NEPRiskValue[i] = NEPRTRangeCounter[i] - NEPRARangeCounter[i];
			}
		}
	}
	
	
	// calculate a joystick move
	public void CalculateRiskResponse(RingState ringState)
	{
		// Only turn moves are scored; flips and NONE are skipped.
		if(ringState.UsedMove.ToString().StartsWith("FLIP") || ringState.UsedMove == RingMove.NONE)
			return;

		// create the risk response move that correlative to turn anti-clock or clock-clock
		RiskResponseMove[] moves = new RiskResponseMove[2];
		
		// TurnExt decides whether both candidates turn the external or the internal ring, so the
		// used move is compared with the opposite direction on the same ring.
		if(ringState.TurnExt){
			moves[0] = new RiskResponseMove(ringState, RingMove.TURN_ANTICLOCKWISE_EXT);
			moves[1] = new RiskResponseMove(ringState, RingMove.TURN_CLOCKWISE_EXT);
		}else{
			moves[0] = new RiskResponseMove(ringState, RingMove.TURN_ANTICLOCKWISE_INT);
			moves[1] = new RiskResponseMove(ringState, RingMove.TURN_CLOCKWISE_INT);
		}
			
		// mean, max exp 
		int ai = ringState.UsedMove.ToString().StartsWith("TURN_ANTICLOCKWISE") ? 0 : 1;
		// ai is 0 when the used move turns anticlockwise and 1 otherwise, and si is the other
		// index. moves[ai] is therefore the player's direction and moves[si] the alternative.
		int si = ai == 1 ? 0 : 1;	
		// For example, 10 pre-occupied positions give 6, which falls in range 1 (5-9).
		int emptyCount = 16 - ringState.PreOccupiedCount;
		
		
		// The outer test compares means: higher goes to the EP counters, lower to NEP, and equal
		// returns with nothing recorded. The inner test compares variances: higher is RT and lower
		// is RA. Equal variances record no RA or RT but still reach TotalCounter.
		if(moves[ai].ExpMergeCount > moves[si].ExpMergeCount){
			if(moves[ai].VarMergeCount > moves[si].VarMergeCount){
				RTCounter[emptyCount]++;
				EPCounter[emptyCount]++;
				RTTotal++;
				EPTotal++;
				if(emptyCount >= 0 && emptyCount <= 4){
					RTRangeCounter[0]++;
					EPRangeCounter[0] ++;
				}else if(emptyCount >= 5 && emptyCount <= 9){
					RTRangeCounter[1]++;
					EPRangeCounter[1] ++;
				}else if(emptyCount >= 10 && emptyCount <= 14){
					RTRangeCounter[2]++;
					EPRangeCounter[2] ++;
				}
				
			}else if(moves[ai].VarMergeCount < moves[si].VarMergeCount){
				RACounter[emptyCount]++;
				EPCounter[emptyCount]++;
				RATotal++;
				EPTotal++;
				if(emptyCount >= 0 && emptyCount <= 4){
					RARangeCounter[0]++;
					EPRangeCounter[0] ++;
				}else if(emptyCount >= 5 && emptyCount <= 9){
					RARangeCounter[1]++;
					EPRangeCounter[1] ++;
				}else if(emptyCount >= 10 && emptyCount <= 14){
					RARangeCounter[2]++;
					EPRangeCounter[2] ++;
				}
				
			}
		}else if(moves[ai].ExpMergeCount < moves[si].ExpMergeCount){
			// Same as the EP branch, but the NEP counters and the NRT/NRA copies are raised too,
			// so the NEP figures are a subset of the overall RA/RT ones.
			if(moves[ai].VarMergeCount > moves[si].VarMergeCount){
				RTCounter[emptyCount]++;
				NEPCounter[emptyCount]++;
				NRTCounter[emptyCount]++;	// not equal RT
				RTTotal++;
				NEPTotal++;
				if(emptyCount >= 0 && emptyCount <= 4){
					RTRangeCounter[0]++;
					NEPRangeCounter[0]++;
					NEPRTRangeCounter[0]++;
				}else if(emptyCount >= 5 && emptyCount <= 9){
					RTRangeCounter[1]++;
					NEPRangeCounter[1]++;
					NEPRTRangeCounter[1]++;
				}else if(emptyCount >= 10 && emptyCount <= 14){
					RTRangeCounter[2]++;
					NEPRangeCounter[2]++;
					NEPRTRangeCounter[2]++;
				}
				
			}else if(moves[ai].VarMergeCount < moves[si].VarMergeCount){
				RACounter[emptyCount]++;
				NEPCounter[emptyCount]++;
				NRACounter[emptyCount]++;	// not equal RA
				RATotal++;
				NEPTotal++;
				if(emptyCount >= 0 && emptyCount <= 4){
					RARangeCounter[0]++;
					NEPRangeCounter[0]++;
					NEPRARangeCounter[0]++;
				}else if(emptyCount >= 5 && emptyCount <= 9){
					RARangeCounter[1]++;
					NEPRangeCounter[1]++;
					NEPRARangeCounter[1]++;
				}else if(emptyCount >= 10 && emptyCount <= 14){
					RARangeCounter[2]++;
					NEPRangeCounter[2]++;
					NEPRARangeCounter[2]++;
				}
			}
		}else{
			// do nothing, because the data of risk move is indifference
			return;
		}
		
		// Counts every move whose means differed, including those with equal variances that raised
		// no RA or RT counter.
		TotalCounter[emptyCount]++;
	}
	
	/// <summary>
	/// Clears all counters, totals and both risk-order arrays. RiskValue and NEPRiskValue are left
	/// as they are and are overwritten by the next withResult pass.
	/// </summary>
	public void Reset(){
		for(int i=0;i<15;i++){
			RACounter[i] = 0;
			RTCounter[i] = 0;
			EPCounter[i] = 0;
			NEPCounter[i] = 0;
			NRACounter[i] = 0;
			NRTCounter[i] = 0;
			TotalCounter[i] = 0;
		}
		for(int i=0;i<3;i++){
			RARangeCounter[i] = 0;
			RTRangeCounter[i] = 0;
			NEPRARangeCounter[i] = 0;
			NEPRTRangeCounter[i] = 0;
			EPRangeCounter[i] = 0;
			NEPRangeCounter[i] = 0;
			RiskOrder[i] = 0;
			NEPRiskOrder[i] = 0;
		}
		RATotal = RTTotal = EPTotal = NEPTotal = 0;
	}
	
	/// <summary>
	/// Returns the first move with the largest mean, so ties keep the earlier move. Because the
	/// search starts from 0, if no mean is above 0 it returns index 0.
	/// </summary>
	public RiskResponseMove GetMaxExpResponseMove(RiskResponseMove[] moves){
		float maxValue = 0;
		int maxIndex = 0;
		
		for(int i=0;i<moves.Length;i++){
			if(maxValue < moves[i].ExpMergeCount){
				maxValue = moves[i].ExpMergeCount;
				maxIndex = i;
			}
		}
		 return moves[maxIndex];
	}
	
	/// <summary>
	/// Same search as above, applied to variance.
	/// </summary>
	public RiskResponseMove GetMaxVarResponseMove(RiskResponseMove[] moves){
		float maxValue = 0;
		int maxIndex = 0;
		
		for(int i=0;i<moves.Length;i++){
			if(maxValue < moves[i].VarMergeCount){
				maxValue = moves[i].VarMergeCount;
				maxIndex = i;
			}
		}
		return moves[maxIndex];
	}
	
}
