/*
 * Finds the index of the largest RtVsOccupiedCount value and reports whether that index is above
 * 7; ties keep the first index.
 */
using TALVEFEN.Ring;

public class RingRiskZone
{
	public RingRiskZone(){}
	
	public int CalculateRiskZone(RingStatistics ringStatistics)
	{
		int maxValue = -1;
		int maxIndex = -1;
		for(int i=0;i<ringStatistics.RtVsOccupiedCount.Length;i++)
		{
			if(maxValue < ringStatistics.RtVsOccupiedCount[i].Value){
				maxValue = ringStatistics.RtVsOccupiedCount[i].Value;
				maxIndex = i;
			}
		}
		return maxIndex;
	}
	
	public bool CalculateRiskResponse(RingStatistics ringStatistics)
	{
		int riskIndex = CalculateRiskZone(ringStatistics);
		
		// An empty array gives -1, which yields false.
		return riskIndex > 7;
	}
}
