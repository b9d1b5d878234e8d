/*
 * Models one move on a two-ring board held as 16 ints, with indices 0–7 for the Ext ring and 8–15
 * for the Int ring, as ToJSON labels them, and derives each stage of that move. Every constructor
 * sets the starting board, the move and the add values, then calls GetPreMergeState,
 * GetPreAddState and GetPosState in that order, because each reads the array the previous one
 * stored. It then computes the occupied counts, GetMergeSlot and GetMergeNum. The Moved, Turned
 * and Flipped helpers build what-if copies through the copy constructors, and the main constructor
 * uses them to tabulate merge counts one and two moves ahead.
 */
using System;
using UnityEngine;

namespace VelveNo.Curious.Ring
{
	/// <summary>
	/// Public fields together with [Serializable] let Unity serialize both the raw and the analyzed
	/// data; the properties below are read views over these same fields.
	/// </summary>
	[Serializable]
	public class RingState
	{
		// === RAW DATA ===
		public int[] _preMoveState;
		public int[] _preMergeState;
		public int[] _preAddState;
		public int[] _posState;
		public int _preOccupiedCount;
		public int _posOccupiedCount;

		/// <summary>
		/// Chooses the merge direction in GetPreAddState and GetMergeSlot: true keeps the doubled
		/// value in the Int cell (i+8), false keeps it in the Ext cell (i).
		/// </summary>
		public bool _preMergeIn;
    		public bool _posMergeIn;
    		public bool _turnExt;
		/// <summary>
		/// -1 means the first empty cell; any other value is a direct index from 0 to 15. It is
		/// used only when _addNum is nonzero.
		/// </summary>
		public int _addSloat;
		public int _addNum;

		/// <summary>
		/// Holds 16 cells with the doubled value at each merge destination and 0 elsewhere, so
		/// _mergeCount is the number of merged pairs and _mergeNum is the largest value produced.
		/// </summary>
		public int[] _mergeSlot;
		public int _mergeCount;
		public int _mergeNum;
		
		public RingMove _move;

		public float _responseTime;
		public int _score;
		public int _hour;
		public int _day;
		public string _stateTimeStamp;

		// === ANALYZED DATA ===
		public int[] _strategiesCount;
		public float[] _strategiesAveRt;
		public int[] _movedMergeCount;
		public RingMove[] _virtualMoves;
		public float[] _virtualRts;

		// === CONSTRUCTOR ===
		public RingState(int[] state, int addSloat, int addNum, bool preMergeIn, bool turnExt, RingMove move, float responseTime, int score)
		{
			// state is kept as given, not copied, so later changes to the caller's array show
			// through; it must hold at least 16 entries because the stage methods index 0–15.
			_preMoveState = state;

			_addSloat = addSloat;
			_addNum = addNum;
			_preMergeIn = preMergeIn;
			_turnExt = turnExt;

			_move = move;

			_responseTime = responseTime;
			_score = score;
			// Hour and day come from local time, while the timestamp uses UTC.
			_hour = System.DateTime.Now.Hour;
			_day = GetDayOfWeek();
			_stateTimeStamp = GetCurrentTimestamp();

			// Order matters here: each Get*State reads the field set just before it, and
			// GetMergeNum reads MergeSlot, so it must run after _mergeSlot is assigned.
			_preMergeState = GetPreMergeState();
			_preAddState = GetPreAddState();
			_posState = GetPosState();

			_preOccupiedCount = GetOccupiedCount(_preMoveState);
			_posOccupiedCount = GetOccupiedCount(_posState);

			_mergeSlot = GetMergeSlot();
			_mergeCount = GetOccupiedCount( _mergeSlot );
			_mergeNum = GetMergeNum();
			// Equals _preMergeIn XOR (_mergeCount > 0), so the direction flips after any merge and
			// is kept otherwise. For example, _preMergeIn true with two merges gives (true ==
			// true), which yields false.
			_posMergeIn = ((_mergeCount > 0) == _preMergeIn) ? false : true ;

			_strategiesCount = new int[10];
			_strategiesAveRt = new float[10];
			
			_movedMergeCount = GetMovedMergeCount();
		}

		// Copy State with Move
		public RingState(RingState ringState, RingMove ringMove)
		{
			_preMoveState = new int[16];
			// An element-wise copy, so the new state never shares the source's array.
			for (int i = 0; i < 16; i++) {
				_preMoveState[i] = ringState.PosState[i];
			}
			_addSloat = -1;
			_addNum = -1;
			_preMergeIn = ringState.PosMergeIn;
			_turnExt = ringState.TurnExt;

			_move = ringMove;

			_responseTime = 0f;
			_score = 0;
			_hour = 0;
			_stateTimeStamp = string.Empty;

			_preMergeState = GetPreMergeState();
			_preAddState = GetPreAddState();
			_posState = GetPosState();

			_preOccupiedCount = GetOccupiedCount(_preMoveState);
			_posOccupiedCount = GetOccupiedCount(_posState);

			_mergeSlot = GetMergeSlot();
			_mergeCount = GetOccupiedCount( _mergeSlot );
			_mergeNum = GetMergeNum();
			_posMergeIn = ((_mergeCount > 0) == _preMergeIn) ? false : true ;
		}

		// Copy State with Move only Pre or Position State
		public RingState(bool preState, RingState ringState, RingMove ringMove)
		{
			_preMoveState = new int[16];
			if ( preState ) {
				for (int i = 0; i < 16; i++) {
					_preMoveState[i] = ringState.PreMoveState[i];
				}
				_addSloat = 0;
				_addNum = 0;
				_preMergeIn = ringState.PreMergeIn;
				_turnExt = ringState.TurnExt;
				
				_move = ringMove;
				
				_responseTime = 0f;
				_score = 0;
				_hour = 0;
				_stateTimeStamp = string.Empty;
				
				_preMergeState = GetPreMergeState();
				_preAddState = GetPreAddState();
				_posState = GetPosState();
				
				_preOccupiedCount = GetOccupiedCount(_preMoveState);
				_posOccupiedCount = GetOccupiedCount(_posState);
				
				_mergeSlot = GetMergeSlot();
				_mergeCount = GetOccupiedCount( _mergeSlot );
				_mergeNum = GetMergeNum();
				_posMergeIn = ((_mergeCount > 0) == _preMergeIn) ? false : true ;
			}
			else {
				for (int i = 0; i < 16; i++) {
					_preMoveState[i] = ringState.PosState[i];
				}
				_addSloat = 0;
				_addNum = 0;
				_preMergeIn = ringState.PosMergeIn;
				_turnExt = ringState.TurnExt;
				
				_move = ringMove;
				
				_responseTime = 0f;
				_score = 0;
				_hour = 0;
				
				_preMergeState = GetPreMergeState();
				_preAddState = GetPreAddState();
				_posState = GetPosState();
				
				_preOccupiedCount = GetOccupiedCount(_preMoveState);
				_posOccupiedCount = GetOccupiedCount(_posState);
				
				_mergeSlot = GetMergeSlot();
				_mergeCount = GetOccupiedCount( _mergeSlot );
				_mergeNum = GetMergeNum();
				_posMergeIn = ((_mergeCount > 0) == _preMergeIn) ? false : true ;
			}
		}

		// Copy State with Move
		public RingState(RingState ringState, RingMove ringMove, int addSloat, int addNum)
		{
			_preMoveState = new int[16];
			for (int i = 0; i < 16; i++) {
				_preMoveState[i] = ringState.PreMoveState[i];
			}
			_addSloat = addSloat;
			_addNum = addNum;
			_preMergeIn = ringState.PreMergeIn;
			_turnExt = ringState.TurnExt;
			
			_move = ringMove;
			
			_responseTime = 0f;
			_score = 0;
			_hour = 0;
			_stateTimeStamp = string.Empty;
			
			_preMergeState = GetPreMergeState();
			_preAddState = GetPreAddState();
			_posState = GetPosState();
			
			_preOccupiedCount = GetOccupiedCount(_preMoveState);
			_posOccupiedCount = GetOccupiedCount(_posState);
			
			_mergeSlot = GetMergeSlot();
			_mergeCount = GetOccupiedCount( _mergeSlot );
			_mergeNum = GetMergeNum();
			_posMergeIn = ((_mergeCount > 0) == _preMergeIn) ? false : true ;

		}

		public int[] PreMoveState {
			get { return _preMoveState; }
		}
		public int[] PreMergeState {
			get { return _preMergeState; }
		}
		public int[] PreAddState {
			get { return _preAddState; }
		}
		public int[] PosState {
			get { return _posState; }
		}
		public int PreOccupiedCount {
			get { return _preOccupiedCount; }
		}
		public int PosOccupiedCount {
			get { return _posOccupiedCount; }
		}

		public bool PreMergeIn {
			get { return _preMergeIn; }
		}
		public bool PosMergeIn {
			get { return _posMergeIn; }
		}
		public bool TurnExt {
			get { return _turnExt; }
		}

		public int AddSloat {
			get { return _addSloat; }
		}
		public int AddNum {
			get { return _addNum; }
		}
		
		public int[] MergeSlot {
			get { return _mergeSlot; }
		}
		public int MergeCount {
			get { return _mergeCount; }
		}
		public int MergeNum {
			get { return _mergeNum; }
		}
		
		public RingMove UsedMove {
			get { return _move; }
		}
		
		public float ResponseTime {
			get { return _responseTime; }
		}
		public int Score {
			get { return _score; }
		}
		public int Hour {
			get { return _hour; }
		}
		public int Day {
			get { return _day; }
		}
		public string StateTimeStamp {
			get { return _stateTimeStamp; }
		}
		
		public int[] StrategiesCount {
			get { return _strategiesCount; }
			set { _strategiesCount = value; }
		}
		public float[] StrategiesAveRt {
			get { return _strategiesAveRt; }
			set { _strategiesAveRt = value; }
		}

		public int[] MovedMergeCount {
			get { return _movedMergeCount; }
		}
		
		public RingMove[] VirtualMoves {
			get { return _virtualMoves; }
			set { _virtualMoves = value; }
		}
		public float[] VirtualRts {
			get { return _virtualRts; }
			set { _virtualRts = value; }
		}
		
		
		/// <summary>
		/// The result order is up, right, down, left, all built from this state's PosState.
		/// </summary>
		public RingState[] FlippedStates() {
			RingState[] states = new RingState[4];
			states[0] = new RingState(this, RingMove.FLIP_UP);
			states[1] = new RingState(this, RingMove.FLIP_RIGHT);
			states[2] = new RingState(this, RingMove.FLIP_DOWN);
			states[3] = new RingState(this, RingMove.FLIP_LEFT);
			return states;
		}
		/// <summary>
		/// _turnExt picks the ring: Ext turns when true and Int turns otherwise. Index 0 is
		/// anticlockwise and index 1 is clockwise.
		/// </summary>
		public RingState[] TurnedStates() {
			RingState[] states = new RingState[2];
			if ( _turnExt ) {
				states[0] = new RingState(this, RingMove.TURN_ANTICLOCKWISE_EXT);
				states[1] = new RingState(this, RingMove.TURN_CLOCKWISE_EXT);
			}
			else {
				states[0] = new RingState(this, RingMove.TURN_ANTICLOCKWISE_INT);
				states[1] = new RingState(this, RingMove.TURN_CLOCKWISE_INT);
			}
			return states;
		}
		/// <summary>
		/// Six successors in the fixed order anticlockwise, clockwise, up, right, down, left;
		/// GetMovedMergeCount relies on this order for its index layout.
		/// </summary>
		public RingState[] MovedStates() {
			RingState[] states = new RingState[6];
			if ( _turnExt ) {
				states[0] = new RingState(this, RingMove.TURN_ANTICLOCKWISE_EXT);
				states[1] = new RingState(this, RingMove.TURN_CLOCKWISE_EXT);
			}
			else {
				states[0] = new RingState(this, RingMove.TURN_ANTICLOCKWISE_INT);
				states[1] = new RingState(this, RingMove.TURN_CLOCKWISE_INT);
			}
			states[2] = new RingState(this, RingMove.FLIP_UP);
			states[3] = new RingState(this, RingMove.FLIP_RIGHT);
			states[4] = new RingState(this, RingMove.FLIP_DOWN);
			states[5] = new RingState(this, RingMove.FLIP_LEFT);
			return states;
		}

		/// <summary>
		/// Like FlippedStates, but starts from this state's PreMoveState, so each result is an
		/// alternative to _move from the same starting board, with nothing added.
		/// </summary>
		public RingState[] PreFlippedStates() {
			RingState[] states = new RingState[4];
			states[0] = new RingState(true, this, RingMove.FLIP_UP);
			states[1] = new RingState(true, this, RingMove.FLIP_RIGHT);
			states[2] = new RingState(true, this, RingMove.FLIP_DOWN);
			states[3] = new RingState(true, this, RingMove.FLIP_LEFT);
			return states;
		}
		public RingState[] PreTurnedStates() {
			RingState[] states = new RingState[2];
			if ( _turnExt ) {
				states[0] = new RingState(true, this, RingMove.TURN_ANTICLOCKWISE_EXT);
				states[1] = new RingState(true, this, RingMove.TURN_CLOCKWISE_EXT);
			}
			else {
				states[0] = new RingState(true, this, RingMove.TURN_ANTICLOCKWISE_INT);
				states[1] = new RingState(true, this, RingMove.TURN_CLOCKWISE_INT);
			}
			return states;
		}
		/// <summary>
		/// Uses the same six-move order as MovedStates.
		/// </summary>
		public RingState[] PreMovedStates() {
			RingState[] states = new RingState[6];
			if ( _turnExt ) {
				states[0] = new RingState(true, this, RingMove.TURN_ANTICLOCKWISE_EXT);
				states[1] = new RingState(true, this, RingMove.TURN_CLOCKWISE_EXT);
			}
			else {
				states[0] = new RingState(true, this, RingMove.TURN_ANTICLOCKWISE_INT);
				states[1] = new RingState(true, this, RingMove.TURN_CLOCKWISE_INT);
			}
			states[2] = new RingState(true, this, RingMove.FLIP_UP);
			states[3] = new RingState(true, this, RingMove.FLIP_RIGHT);
			states[4] = new RingState(true, this, RingMove.FLIP_DOWN);
			states[5] = new RingState(true, this, RingMove.FLIP_LEFT);
			return states;
		}

		
		//[0-5]	Move State, [6-11]	Anticlock State, [12-17]	Clock State,
		//[18-23] Up State, [24-29] Right State, [30-35] Down State, [36-41] Left State
		public int[] GetMovedMergeCount() {
			// mci[i] is the merge count of successor i, and mci[6 + 6k + i] is successor k's
			// merges plus those of its own successor i. For example, mci[13] is the clockwise
			// merges plus the merges of a second clockwise turn.
			int[] mci = new int[42];
			RingState[] states = MovedStates();
			RingState[] acStates = states[0].MovedStates();
			RingState[] cStates = states[1].MovedStates();
			RingState[] uStates = states[2].MovedStates();
			RingState[] rStates = states[3].MovedStates();
			RingState[] dStates = states[4].MovedStates();
			RingState[] lStates = states[5].MovedStates();
			for (int i = 0; i < 6; i++) {
				mci[i] = states[i].MergeCount;
				mci[i+6] = states[0].MergeCount + acStates[i].MergeCount;
				mci[i+12] = states[1].MergeCount + cStates[i].MergeCount;
				mci[i+18] = states[2].MergeCount + uStates[i].MergeCount;
				mci[i+24] = states[3].MergeCount + rStates[i].MergeCount;
				mci[i+30] = states[4].MergeCount + dStates[i].MergeCount;
				mci[i+36] = states[5].MergeCount + lStates[i].MergeCount;
			}
			return mci;
		}

		public int GetDayOfWeek() {
			// Returns Sunday as 0 through Saturday as 6. The final -1 is reached only for a value
			// outside the seven named days.
			System.DayOfWeek day = System.DateTime.Now.DayOfWeek;
			switch (day) {
			case System.DayOfWeek.Monday: return 1;
			case System.DayOfWeek.Tuesday: return 2;
			case System.DayOfWeek.Wednesday: return 3;
			case System.DayOfWeek.Thursday: return 4;
			case System.DayOfWeek.Friday: return 5;
			case System.DayOfWeek.Saturday: return 6;
			case System.DayOfWeek.Sunday: return 0;
			}
			return -1; // ERROR
		}

		/// <summary>
		/// Counts nonzero cells, so -1 markers count as occupied.
		/// </summary>
		public int GetOccupiedCount(int[] state) {
			int count = 0;
			foreach (int s in state) {
				if ( s != 0) {
					count++;
				}
			}
			return count;
		}
		
		public int[] GetPreMergeState() {
			// Starts from a copy of _preMoveState and changes it based on the move's enum name
			// prefix. A move that is neither TURN nor FLIP leaves the board unchanged.
			int[] state = new int[16];
			for (int i = 0; i <= 7; i++) {
				state[i]   = _preMoveState[i];
				state[i+8] = _preMoveState[i+8];
			}
			if (_move.ToString().StartsWith("TURN")) {
				switch (_move) {
				case RingMove.TURN_CLOCKWISE_EXT:
					// Reads always come from _preMoveState, so the loop direction has no effect.
					// In a clockwise turn, cell i takes the old value of cell i-1 mod 8, so the
					// value at 7 moves to 0.
					for (int i = 7; i >= 0; i--) {
						state[i] = _preMoveState[(i+7)%8];
					}
					break;
				case RingMove.TURN_ANTICLOCKWISE_EXT:
					// In an anticlockwise turn, cell i takes the old value of cell i+1 mod 8, so
					// the value at 0 moves to 7. The INT cases do the same on cells 8–15.
					for (int i = 0; i <= 7; i++) {
						state[i] = _preMoveState[(i+1)%8];
					}
					break;
				case RingMove.TURN_CLOCKWISE_INT:
					for (int i = 7; i >= 0; i--) {
						state[i+8] = _preMoveState[(i+7)%8+8];
					}
					break;
				case RingMove.TURN_ANTICLOCKWISE_INT:
					for (int i = 0; i <= 7; i++) {
						state[i+8] = _preMoveState[(i+1)%8+8];
					}
					break;
				}
			}
			else if (_move.ToString().StartsWith("FLIP")) {
				int pos = 0;
				switch (_move) {
				case RingMove.FLIP_UP:
					pos = 0;
					break;
				case RingMove.FLIP_RIGHT:
					pos = 2;
					break;
				case RingMove.FLIP_DOWN:
					pos = 4;
					break;
				case RingMove.FLIP_LEFT:
					pos = 6;
					break;
				}
				// Swaps the Ext and Int values in three columns. For example, FLIP_RIGHT gives pos
				// 2 and columns {2, 5, 7}, while FLIP_UP gives {0, 3, 5}; columns with equal
				// values are left alone.
				int[] posses = new int[] {pos%8, (pos+3)%8, (pos+5)%8};
				foreach (int p in posses) {
					if (state[p] != state[p+8]) {
						state[p] = _preMoveState[p+8];
						state[p+8] = _preMoveState[p];
					}
				}
			}
			
			return state;
		}
		
		public int[] GetPreAddState() {
			// Merges each column whose Ext and Int values are equal and nonzero into one doubled
			// cell. For example, 4 and 4 in column 1 with _preMergeIn true give 0 at index 1 and 8
			// at index 9.
			int[] state = new int[16];
			for (int i = 0; i <= 7; i++) {
				state[i]   = _preMergeState[i];
				state[i+8] = _preMergeState[i+8];
			}
			
			for (int i = 0; i < 8; i++) {
				if (state[i] == state[i+8] && state[i] != 0) {
					if ( _preMergeIn ) {
						state[i+8] *= 2;
						state[i] = 0;
					}
					else {
						state[i] *= 2;
						state[i+8] = 0;
					}
				}
			}
			return state;
		}
		
		public int[] GetPosState() {
			// An _addNum of 0 adds nothing. An _addSloat of -1 writes into the first zero cell
			// scanning 0 to 15, and adds nothing when the board is full. Any other slot is
			// overwritten directly and must be 0–15, or the indexer throws
			// IndexOutOfRangeException.
			int[] state = new int[16];
			for (int i = 0; i <= 7; i++) {
				state[i]   = _preAddState[i];
				state[i+8] = _preAddState[i+8];
			}
			if (_addNum == 0) {
				return state;
			}
			else if (_addSloat == -1) {
				for (int i = 0; i < 16; i++) {
					if (state[i] == 0) {
						state[i] = _addNum;
						break;
					}
				}
				return state;
			}
			else {
				state[_addSloat] = _addNum;
				return state;
			}
		}
		
		public int[] GetMergeSlot() {
			// Uses the same column test as GetPreAddState but also skips -1 pairs, and records
			// only the doubled value at the destination cell.
			int[] state = new int[16];
			for (int i = 0; i < 16; i++) {
				state[i] = 0;
			}
			for (int i = 0; i < 8; i++) {
				if ((_preMergeState[i] == _preMergeState[i+8]) &&
				    (_preMergeState[i] != 0) && (_preMergeState[i] != -1)) {
					if (_preMergeIn) {
						state[i+8] = _preMergeState[i+8]*2; // add state/slot
					} else {
						state[i]   = _preMergeState[i]*2; // add state/slot
					}
				}
			}
			return state;
		}

		public int GetMergeNum() {
			// Returns the largest merged value, or 0 when nothing merged.
			int mergeNum = 0;
			for (int i = 0; i < 16; i++) {
				if ( mergeNum < MergeSlot[i] ) {
					mergeNum = MergeSlot[i];
				}
			}
			return mergeNum;
		}
		
		public void DebugLog(bool err) {
			if (err) {
				Debug.LogError (string.Format ("PreMoveState = [[{0}]] =>{1}=> PosState = [[{2}]]", 
				                               GetPreStateString(), _move.ToString(), GetPosStateString()));
			}
			else {
				Debug.Log (string.Format ("PreMoveState = [[{0}]] =>{1}=> PosState = [[{2}]]", 
				                          GetPreStateString(), _move.ToString(), GetPosStateString()));
			}
		}
		public string GetPreStateString() {
			// The prefix is "v" when _preMergeIn is true and "^" otherwise, followed by 16 values
			// with "; " between the Ext and Int halves, for example "v, 2, 0, …; 2, …".
			string str = (_preMergeIn?"v, ":"^, ") + _preMoveState[0];
			for (int i = 1; i < 16; i++) {
				if (i == 8) {
					str += "; " + _preMoveState[i];
				} else {
					str += ", " + _preMoveState[i];
				}
			}
			return str;
		}
		public string GetPosStateString() {
			// Uses the same layout for the result board, with the prefix taken from _posMergeIn.
			string str = (_posMergeIn?"v, ":"^, ") + _posState[0];
			for (int i = 1; i < 16; i++) {
				if (i == 8) {
					str += "; " + _posState[i];
				} else {
					str += ", " + _posState[i];
				}
			}
			return str;
		}

		public string ToJSON() {
			// Emits the members of a JSON object without enclosing braces. The four ring halves
			// are number arrays, the rest are quoted strings, and reportID is fixed at "-1".
			// InvariantCulture keeps a dot as the decimal separator in the response time.
			string preExt = string.Empty + _preMoveState[0];
			for (int i = 1; i < 8; i++) {
				preExt += ","+_preMoveState[i];
			}
			string preInt = string.Empty + _preMoveState[8];
			for (int i = 1; i < 8; i++) {
				preInt += ","+_preMoveState[8+i];
			}
			
			
			string posExt = string.Empty + _posState[0];
			for (int i = 1; i < 8; i++) {
				posExt += ","+_posState[i];
			}
			string posInt = string.Empty + _posState[8];
			for (int i = 1; i < 8; i++) {
				posInt += ","+_posState[8+i];
			}
			
			string jsonstr = string.Format (System.Globalization.CultureInfo.InvariantCulture,
				"\"preExt\":[{0}], \"preInt\":[{1}], \"posExt\":[{2}], \"posInt\":[{3}]" +
				", \"move\":\"{4}\", \"addSlot\":\"{5}\", \"turnExt\":\"{6}\", \"responseTime\":\"{7}\", \"stateTs\":\"{8}\", \"reportID\":\"-1\"",
				preExt, preInt, posExt, posInt,
				_move.ToString(), _addSloat, _turnExt?"TRUE":"FALSE", _responseTime, _stateTimeStamp
				);

			return jsonstr;
		}

		public string GetCurrentTimestamp() {
			// Gives UTC time with five fractional-second digits.
			return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffff");
		}
	}
}
