/*
 * Holds one move checker's match: its class name, the value it returned, the history states it
 * matched and their mean response time, which the constructor computes once from those states.
 */
using System.Collections.Generic;

namespace VelveNo.Curious.Ring
{
	[System.Serializable]
    public class CheckerReport
    {
        public string _checkerName;
        public int _checkValue;
        public float _averageRT;
        public List<RingState> _ringState;
        
        public CheckerReport(string checkerName, int checkValue, List<RingState> ringState)
        {
            _checkerName = checkerName;
            _checkValue = checkValue;
            _ringState = ringState;
            // This must come after the _ringState assignment. For example, response times 0.4, 0.6
            // and 0.8 give 1.8 / 3 = 0.6.
            _averageRT = GetAverageRT();
        }

        public int CheckValue
        {
            get { return _checkValue; }
            set { _checkValue = value; }
        }

        public float AverageRT
        {
            get { return _averageRT; }
            set { _averageRT = value; }
        }

        public float GetAverageRT()
        {
			float sum = 0;
			for (int i=0; i<_ringState.Count; i++) {
				sum += _ringState[i].ResponseTime;
			}
			return sum / _ringState.Count;
        }
    }
}
