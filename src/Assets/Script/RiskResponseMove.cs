/*
 * Scores one candidate ring move by what could follow it. Each position that is 0 after the move
 * is treated as a landing spot. For each spot, states with the values 2 and 4 (named red and blue)
 * are built, and the best MergeCount over each state's MovedStates is recorded. The mean and
 * population variance of all these recorded values become ExpMergeCount and VarMergeCount.
 */
using TALVEFEN.Ring;
using VelveNo.Curious.Ring;
using System.Collections.Generic;

public class RiskResponseMove
{
	public RingMove		_ringMove;
	public float		_expMergeCount;
	public float		_varMergeCount;
	
	public RiskResponseMove(RingState ringState, RingMove ringMove)
	{
		// A flip as either the candidate or the state's used move gives NONE with both scores set
		// to 0.
		if(ringMove.ToString().StartsWith("FLIP") || ringState.UsedMove.ToString().StartsWith("FLIP")){
			_ringMove = global::RingMove.NONE;
			_expMergeCount = 0f;
			_varMergeCount = 0f;
			return;
		}
			
		_ringMove = ringMove;
		
		RingState movedState = new RingState(true, ringState, ringMove);
		
		// find all the positions which can be fell by a chip
		List<int> fellPosIndexes = new List<int>();
		// With no zero positions the list stays empty, and Average and Variance both return 0.
		for(int i=0;i<movedState.PosState.Length;i++){
			if(movedState.PosState[i] == 0)
				fellPosIndexes.Add(i);
		}
		
		// find all the merge counts that can be caused by the fall positions
		
		List<float> mergeCounts = new List<float>();
		for(int i=0;i<fellPosIndexes.Count;i++)
		{
			RingState recurseStateRed = new RingState(ringState, ringMove, fellPosIndexes[i], 2);
			RingState recurseStateBlue = new RingState(ringState, ringMove, fellPosIndexes[i], 4);
			
			// Because the maximum starts at 0, a state with no moved states, or with only negative
			// merge counts, records 0.
			float maxMergeCountRed = 0;
			
			RingState[] movedStateRed = recurseStateRed.MovedStates();
			for(int j=0;j<movedStateRed.Length;j++){
				if(maxMergeCountRed < movedStateRed[j].MergeCount)
					maxMergeCountRed = movedStateRed[j].MergeCount;
			}
			mergeCounts.Add(maxMergeCountRed);
			
			float maxMergeCountBlue = 0;
			RingState[] movedStateBlue = recurseStateBlue.MovedStates();
			for(int j=0;j<movedStateBlue.Length;j++){
				if(maxMergeCountBlue < movedStateBlue[j].MergeCount)
					maxMergeCountBlue = movedStateBlue[j].MergeCount;
			}
			
			mergeCounts.Add(maxMergeCountBlue);
			
		}
		
		// Calculate Expotional
		_expMergeCount = Average(mergeCounts);
		_varMergeCount = Variance(mergeCounts);
		
	}
	
	public RingMove RingMove {
		get{return _ringMove;}
	}
	
	public float ExpMergeCount {
		get {return _expMergeCount;}
	}
	public float VarMergeCount {
		get {return _varMergeCount;}
	}
	
	
	public float Variance(List<float> values)
	{ 
	  if (values == null || values.Count == 0) return 0;
	  float average = Average(values);
	  float sum = 0.0f;
	   
	  for (int i = 0; i < values.Count; ++i) sum += ( values[i] - average) * (values[i] - average);
	  // Divides by the count rather than count minus one; for example, values 0 and 2 give a mean
	  // of 1 and a variance of 1.
	  return sum / values.Count;
	}
	
	public float Average(List<float> values)
	{
		if (values == null || values.Count == 0) return 0;		
		float sum = 0.0f;
		for (int i = 0; i < values.Count; ++i) sum += values[i]; 
		return sum / values.Count;
	}
}
