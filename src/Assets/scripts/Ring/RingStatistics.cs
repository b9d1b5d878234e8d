/*
 * Holds response-time statistics grouped by board, merge and time features, plus six counters and
 * merge totals, all as serializable public fields with matching get/set properties. Init allocates
 * every bucket array and fills it with new RTstatistic entries. Reset then zeroes those same
 * entries in place, so Reset must follow Init or deserialization: it reads each array's Length,
 * and a null array throws NullReferenceException. Nothing in this class adds samples.
 */
using System;

[Serializable]
public class RingStatistics
{
	public int _trend;
	/// <summary>
	/// Starts at -1 both here and after Init or Reset, so a newly constructed object and a
	/// reinitialized one begin alike.
	/// </summary>
	public int _preMergeCount = -1;

	// === STATISTICS/ANALYZED DATA ===
	public RTstatistic[] _RtVsOccupiedCount;
	public RTstatistic[] _RtVsNumOfMergeBefore;
	public RTstatistic[] _RtVsNumOfMergeAfter;
	public RTstatistic[] _RtVsOccupiedCountUpTrend;
	public RTstatistic[] _RtVsOccupiedCountDownTrend;
	public RTstatistic[] _RtVsTimeOfDay;
	public RTstatistic[] _RtVsDayOfWeek;
	public RTstatistic[] _RtVsRecognizePattern;
	/// <summary>
	/// A single RTstatistic rather than an array. Init and Reset only zero its RT and Value members
	/// and never replace the object.
	/// </summary>
	public RTstatistic  _aveResponseTime;
	
	/// <summary>
	/// Six counters that Init and Reset both set to zero.
	/// </summary>
	public int _aCount;
	public int _cCount;
	public int _uCount;
	public int _rCount;
	public int _dCount;
	public int _lCount;

	public int _numOfMerge;
	public float _aveMergePerMove;

	// === PROPERTIES ===
	public int Trend {
		get { return _trend; }
		set { _trend = value; }
	}
	public int PreMergeCount {
		get { return _preMergeCount; }
		set { _preMergeCount = value; }
	}

	public RTstatistic[] RtVsOccupiedCount {
		get { return _RtVsOccupiedCount; }
		set { _RtVsOccupiedCount = value; }
	}
	public RTstatistic[] RtVsNumOfMergeBefore {
		get { return _RtVsNumOfMergeBefore; }
		set { _RtVsNumOfMergeBefore = value; }
	}
	public RTstatistic[] RtVsNumOfMergeAfter {
		get { return _RtVsNumOfMergeAfter; }
		set { _RtVsNumOfMergeAfter = value; }
	}
	public RTstatistic[] RtVsOccupiedCountUpTrend {
		get { return _RtVsOccupiedCountUpTrend; }
		set { _RtVsOccupiedCountUpTrend = value; }
	}
	public RTstatistic[] RtVsOccupiedCountDownTrend {
		get { return _RtVsOccupiedCountDownTrend; }
		set { _RtVsOccupiedCountDownTrend = value; }
	}
	public RTstatistic[] RtVsTimeOfDay {
		get { return _RtVsTimeOfDay; }
		set { _RtVsTimeOfDay = value; }
	}
	public RTstatistic[] RtVsDayOfWeek {
		get { return _RtVsDayOfWeek; }
		set { _RtVsDayOfWeek = value; }
	}
	public RTstatistic[] RtVsRecognizePattern {
		get { return _RtVsRecognizePattern; }
		set { _RtVsRecognizePattern = value; }
	}
	public RTstatistic AveResponseTime {
		get { return _aveResponseTime; }
		set { _aveResponseTime = value; }
	}

	public int ACount {
		get { return _aCount; }
		set { _aCount = value; }
	}
	public int CCount {
		get { return _cCount; }
		set { _cCount = value; }
	}
	public int UCount {
		get { return _uCount; }
		set { _uCount = value; }
	}
	public int RCount {
		get { return _rCount; }
		set { _rCount = value; }
	}
	public int DCount {
		get { return _dCount; }
		set { _dCount = value; }
	}
	public int LCount {
		get { return _lCount; }
		set { _lCount = value; }
	}
	public int NumOfMerge {
		get { return _numOfMerge; }
		set { _numOfMerge = value; }
	}
	public float AveMergePerMove {
		get { return _aveMergePerMove;}
		set { _aveMergePerMove = value;}
	}

	// === PUBLIC ===
	public void Init() {
		// Replaces every bucket array with a new one, discarding any previous or deserialized
		// contents, unlike Reset.
		_trend = 0;
		_preMergeCount = -1;
		
		// The sizes are 17 here, 9 for each merge array, 5 for each trend array, 24 for time of
		// day, 7 for day of week and 10 for pattern. The 24 matches the 0–23 range of
		// DateTime.Hour, and the 7 matches the 0–6 range of RingState.GetDayOfWeek.
		_RtVsOccupiedCount = new RTstatistic[17];
		for (int i = 0; i < _RtVsOccupiedCount.Length; i++) {
			// Each slot gets its own instance, so no two buckets share state.
			_RtVsOccupiedCount[i] = new RTstatistic();
		}
		_RtVsNumOfMergeBefore = new RTstatistic[9];
		for (int i = 0; i < _RtVsNumOfMergeBefore.Length; i++) {
			_RtVsNumOfMergeBefore[i] = new RTstatistic();
		}
		_RtVsNumOfMergeAfter = new RTstatistic[9];
		for (int i = 0; i < _RtVsNumOfMergeAfter.Length; i++) {
			_RtVsNumOfMergeAfter[i] = new RTstatistic();
		}
		_RtVsOccupiedCountUpTrend = new RTstatistic[5];
		for (int i = 0; i < _RtVsOccupiedCountUpTrend.Length; i++) {
			_RtVsOccupiedCountUpTrend[i] = new RTstatistic();
		}
		_RtVsOccupiedCountDownTrend = new RTstatistic[5];
		for (int i = 0; i < _RtVsOccupiedCountDownTrend.Length; i++) {
			_RtVsOccupiedCountDownTrend[i] = new RTstatistic();
		}
		_RtVsTimeOfDay = new RTstatistic[24];
		for (int i = 0; i < _RtVsTimeOfDay.Length; i++) {
			_RtVsTimeOfDay[i] = new RTstatistic();
		}
		_RtVsDayOfWeek = new RTstatistic[7];
		for (int i = 0; i < _RtVsDayOfWeek.Length; i++) {
			_RtVsDayOfWeek[i] = new RTstatistic();
		}
		_RtVsRecognizePattern = new RTstatistic[10];
		for (int i = 0; i < _RtVsRecognizePattern.Length; i++) {
			_RtVsRecognizePattern[i] = new RTstatistic();
		}
		_aveResponseTime.RT = 0f;
		_aveResponseTime.Value = 0;
		
		_aCount = 0;
		_cCount = 0;
		_uCount = 0;
		_rCount = 0;
		_dCount = 0;
		_lCount = 0;
		
		_numOfMerge = 0;
		_aveMergePerMove = 0f;
	}

	/// <summary>
	/// Keeps the existing array objects and their sizes, so arrays already handed out through the
	/// properties remain the live ones.
	/// </summary>
	public void Reset() {
		_trend = 0;
		_preMergeCount = -1;

		for (int i = 0; i < _RtVsOccupiedCount.Length; i++) {
			_RtVsOccupiedCount[i].Reset();
		}
		for (int i = 0; i < _RtVsNumOfMergeBefore.Length; i++) {
			_RtVsNumOfMergeBefore[i].Reset();
		}
		for (int i = 0; i < _RtVsNumOfMergeAfter.Length; i++) {
			_RtVsNumOfMergeAfter[i].Reset();
		}
		for (int i = 0; i < _RtVsOccupiedCountUpTrend.Length; i++) {
			_RtVsOccupiedCountUpTrend[i].Reset();
		}
		for (int i = 0; i < _RtVsOccupiedCountDownTrend.Length; i++) {
			_RtVsOccupiedCountDownTrend[i].Reset();
		}
		for (int i = 0; i < _RtVsTimeOfDay.Length; i++) {
			_RtVsTimeOfDay[i].Reset();
		}
		for (int i = 0; i < _RtVsDayOfWeek.Length; i++) {
			_RtVsDayOfWeek[i].Reset();
		}
		for (int i = 0; i < _RtVsRecognizePattern.Length; i++) {
			_RtVsRecognizePattern[i].Reset();
		}
		_aveResponseTime.RT = 0f;
		_aveResponseTime.Value = 0;
		
		_aCount = 0;
		_cCount = 0;
		_uCount = 0;
		_rCount = 0;
		_dCount = 0;
		_lCount = 0;

		_numOfMerge = 0;
		_aveMergePerMove = 0f;
	}
}
