/*
 * Keeps a rolling history of up to 20 ring states and, after each new state, runs every registered
 * move checker on that history. Each checker's value and average response time go into the new
 * state's strategy arrays, and matches trigger a particle effect and a pattern popup. Start must
 * run before PushRingState, because the strategy arrays are validated against the number of
 * registered checkers.
 */
using VelveNo.Curious.Extension;
using VelveNo.Curious.Ring;
using VelveNo.Curious.Ring.MoveChecker;
using System.Collections.Generic;
using UnityEngine;

public class MoveInspector : MonoBehaviour
{
    public RingAppManager _appMgr;
    public TargetRingMove _ringMove;
    public TargetRingMove _ringMoveT;
    public TargetRingMove[] _ringMoveFT;
    public ParticleSystem[] _particleSystem;
    public RingPattern _ringPattern;
    /// <summary>
    /// Keyed by checker class name. PushRingState writes results by the position in which these
    /// values are enumerated, and the display code reads fixed positions 0–9.
    /// </summary>
    private Dictionary<string, IMoveChecker> _checkerLookup = new Dictionary<string, IMoveChecker>();

    public List<RingState> _ringState = new List<RingState>();
    public RingCalculator _ringCalculator = new RingCalculator();
    public RingMoveFinder _ringMoveFinder = new RingMoveFinder();

    public TargetRingMove TargetMove { get { return _ringMove; } set { _ringMove = value; } }

    // Use this for initialization
    private void Start()
    {
        // add move checkers to lookup
        AddCheckerLookup(new ConsecutiveMergeChecker());
        // The set and order of registrations determine which checker each result position holds.
        // Dictionary.Add throws if two checkers share a type name.
        AddCheckerLookup(new ConsecutiveMergeATurnChecker());
        AddCheckerLookup(new ConsecutiveMergeCTurnChecker());
        AddCheckerLookup(new ConsecutiveMergeFlipChecker());
        AddCheckerLookup(new ConsecutiveAlterTurnMergeChecker());
        AddCheckerLookup(new MultipleMergeChecker());
        AddCheckerLookup(new MultipleMergeConsecChecker());
        AddCheckerLookup(new MultipleMergeNonConsecChecker());
        AddCheckerLookup(new MultipleMergeOnYChecker());
        AddCheckerLookup(new FlipMergeChecker());
        _appMgr = RingAppManager.Instance;
        Debug.Log("MoveInspector.Start(): " + _checkerLookup.Join());
    }

    /*
     * (note that slot[0]-slot[7] is on object, and slot[8]-s[15] is on magnet.)
    */
    public int PushRingState(int[] state, int addSloat, int addNum, bool mergeIn, bool turnIn, RingMove move, float responseTime, int score, bool load)
    {
        // Wraps the raw values in a RingState and passes load as hidePatternItem, so a true load
        // skips the particle and popup display.
        return PushRingState(new RingState(state, addSloat, addNum, mergeIn, turnIn, move, responseTime, score), load);
    }

    public int PushRingState(RingState state, bool hidePatternItem)
    {
        // The state is appended and the history trimmed to the 20 newest before validation, so a
        // state rejected below still stays in the history and the move targets are still updated.
        this._ringState.Add(state);
        while (this._ringState.Count > 20)	//max size setting to 20
        {
            this._ringState.RemoveAt(0);
        }
        this._ringMoveT = _ringMoveFinder.FindRingMoveT(state);
        this._ringMoveFT = _ringMoveFinder.FindRingMoveFT(state);
        this._ringMove = _ringMoveFinder.FindRingMove(state);

        int patternCount = 0;
        int index = 0;

        // Both strategy arrays need exactly one slot per registered checker. Otherwise the method
        // logs errors and returns 0 without running any checker.
        if (state.StrategiesCount == null || state.StrategiesCount.Length != _checkerLookup.Count || state.StrategiesAveRt == null || state.StrategiesAveRt.Length != _checkerLookup.Count)
        {
            Debug.LogError("StrategiesArray is not initialized properly.");
            Debug.LogError("StrategiesArray's Length = " + (state.StrategiesCount == null ? 0 : state.StrategiesCount.Length));
            return 0;
        }

        foreach (IMoveChecker checker in _checkerLookup.Values)
        {
            int check = checker.Check(this._ringState);

            if (check > 0) {
				patternCount++;
                state.StrategiesCount[index] = check;
                // The report is read only on a positive result, because checkers replace it only
                // when they match; otherwise it still holds an older match or null.
                state.StrategiesAveRt[index] = checker.CheckerReport.AverageRT;
			}
			else {
				// Non-matches are written as 0, so every position in both arrays is set on each
				// push.
				state.StrategiesCount[index] = 0;
				state.StrategiesAveRt[index] = 0;
			}
            index++;
        }

        if (!hidePatternItem && patternCount > 0)
        {
            // Object-side effects show only when position 0 is positive. The first positive value
            // among positions 1–4 plays instead of it; if there is none, position 0 plays.
            if (state.StrategiesCount[0] > 0)  // on object
            {
                if (state.StrategiesCount[1] > 0)  // on object
                {
                    this._particleSystem[1].emissionRate = (state.StrategiesCount[1] - 1) * 1f;
                    this._particleSystem[1].Play();
                    _ringPattern.PopUp(1, state.StrategiesCount[1]);
                }
                else if (state.StrategiesCount[2] > 0)
                {
                    this._particleSystem[2].emissionRate = (state.StrategiesCount[2] - 1) * 1f;
                    this._particleSystem[2].Play();
                    _ringPattern.PopUp(2, state.StrategiesCount[2]);
                }
                else if (state.StrategiesCount[3] > 0)
                {
                    this._particleSystem[3].emissionRate = (state.StrategiesCount[3] - 1) * 1f;
                    this._particleSystem[3].Play();
                    _ringPattern.PopUp(3, state.StrategiesCount[3]);
                }
                else if (state.StrategiesCount[4] > 0)
                {
                    this._particleSystem[4].emissionRate = (state.StrategiesCount[4] - 1) * 1f;
                    this._particleSystem[4].Play();
                    _ringPattern.PopUp(4, state.StrategiesCount[4]);
                }
                else
                {
                    // Emission grows with the matched value. For example, 4 gives (4 − 1) × 5 =
                    // 15; the other effects use factors of 1, 1.5 or 0.5.
                    this._particleSystem[0].emissionRate = (state.StrategiesCount[0] - 1) * 5f;
                    this._particleSystem[0].Play();
                    _ringPattern.PopUp(0, state.StrategiesCount[0]);
                }
            }
            // Magnet-side effects follow the same rule, with position 5 as the gate and positions
            // 6–8 as its more specific replacements.
            if (state.StrategiesCount[5] > 0)  // In magnet
            {
                if (state.StrategiesCount[6] > 0) // In magnet
                {
                    this._particleSystem[6].emissionRate = (state.StrategiesCount[6] - 1) * 1.5f;
                    this._particleSystem[6].Play();
                    _ringPattern.PopUp(6, state.StrategiesCount[6]);
                }
                else if (state.StrategiesCount[7] > 0)
                {
                    this._particleSystem[7].emissionRate = (state.StrategiesCount[7] - 1) * 1f;
                    this._particleSystem[7].Play();
                    _ringPattern.PopUp(7, state.StrategiesCount[7]);
                }
                else if (state.StrategiesCount[8] > 0)
                {
                    this._particleSystem[8].emissionRate = (state.StrategiesCount[8] - 1) * 1f;
                    this._particleSystem[8].Play();
                    _ringPattern.PopUp(8, state.StrategiesCount[8]);
                }
                else
                {
                    this._particleSystem[5].emissionRate = (state.StrategiesCount[5] - 1) * 1f;
                    this._particleSystem[5].Play();
                    _ringPattern.PopUp(5, state.StrategiesCount[5]);
                }
            }
            // Position 9 plays on its own, independent of both groups, so _particleSystem needs at
            // least ten entries.
            if (state.StrategiesCount[9] > 0)
            {
                this._particleSystem[9].emissionRate = (state.StrategiesCount[9] - 1) * 0.5f;
                this._particleSystem[9].Play();
                _ringPattern.PopUp(9, state.StrategiesCount[9]);
            }
        }

        return patternCount;
    }

    private void AddCheckerLookup(IMoveChecker checker)
    {
        _checkerLookup.Add(checker.GetType().Name, checker);
    }

    public void Init()
    {
        // Clears the history so that the next push starts every run fresh. The checkers keep their
        // last reports.
        this._ringState.Clear();
    }
}
