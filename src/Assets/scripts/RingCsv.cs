/*
 * Exports recorded play histories as CSV rows with per-move statistics and pattern results,
 * triggered from Update by key presses. Start must run first: it resets the shared statistics,
 * sets CSV library options, fetches the app manager and registers the move checkers. For every
 * state after the first of each history, the write methods call GetStatistics and then GetPattern,
 * which share the accumulated statistics and a sliding window of recent states, and read the
 * written file back to the log. Both the window and the statistics are reset after each export.
 */
using System.Collections.Generic;
using UnityEngine;
using VelveNo.Curious.Ring;
using VelveNo.Curious.Ring.MoveChecker;

public class RingCsv : MonoBehaviour
{
    #region Public Fields

    public RingAppManager _appMgr;

	/// <summary>
	/// Move checkers keyed by their type name; GetPattern returns one result slot per entry.
	/// </summary>
	public Dictionary<string, IMoveChecker> _checkerLookup = new Dictionary<string, IMoveChecker>();
	/// <summary>
	/// Sliding window of at most 20 recent states that the checkers inspect.
	/// </summary>
	public List<RingState> _ringState = new List<RingState>();
	/// <summary>
	/// Accumulator that RingCalculator updates across every move of an export.
	/// </summary>
	public RingStatistics _ringStatistics = new RingStatistics();
	public RingCalculator _ringCalculator = new RingCalculator();

    #endregion

    #region Public Methods
	void Start()
	{
		_ringStatistics.Init ();
		CsvFiles.CsvFile.UseLambdas = true;
		CsvFiles.CsvFile.UseTasks = false;
		CsvFiles.CsvFile.FastIndexOfAny = true;

        _appMgr = RingAppManager.Instance;

        //add checkers
        AddCheckerLookup(new ConsecutiveMergeChecker());
        AddCheckerLookup(new ConsecutiveMergeATurnChecker());
        AddCheckerLookup(new ConsecutiveMergeCTurnChecker());
        AddCheckerLookup(new ConsecutiveMergeFlipChecker());
        AddCheckerLookup(new ConsecutiveAlterTurnMergeChecker());
        AddCheckerLookup(new MultipleMergeChecker());
        AddCheckerLookup(new MultipleMergeConsecChecker());
        AddCheckerLookup(new MultipleMergeNonConsecChecker());
        AddCheckerLookup(new MultipleMergeOnYChecker());
        AddCheckerLookup(new FlipMergeChecker());
	}
    
	void AddCheckerLookup(IMoveChecker checker)
	{
		// Two checkers of the same type would give the same key, and Dictionary.Add throws on a
		// duplicate key.
		_checkerLookup.Add (checker.GetType ().Name, checker);
	}

	/// <summary>
	/// Appends the state to the window, trims it to the newest 20, then runs every checker on it. A
	/// checker result above zero is copied into that checker's slot together with the checker
	/// report's AverageRT; any other result leaves 0 and 0.0.
	/// </summary>
	public RTstatistic[] GetPattern(RingState state){
		RTstatistic[] rts = new RTstatistic[_checkerLookup.Count];
		for (int i = 0; i < _checkerLookup.Count; i++) {
			rts[i] = new RTstatistic();
		}
		_ringState.Add (state);

        while(_ringState.Count > 20)
            _ringState.RemoveAt(0);

		int ch = 0;
		// Slots follow the order in which the lookup's Values enumerates the checkers, which the
		// slot index ch tracks.
		foreach (IMoveChecker checker in _checkerLookup.Values) {
			int result = checker.Check (_ringState);
			if(result > 0)
			{
				rts[ch].Value = result;
				rts[ch].RT = checker.CheckerReport.AverageRT;
			}
			else
			{
				rts[ch].Value = 0;
				rts[ch].RT = 0.0f;
			}

			ch++;
		}

		return rts;
	}

    /// <summary>
    /// Rts and counts must each hold seven entries; they are filled in place from the shared
    /// statistics.
    /// </summary>
    public void GetStatistics(RingState state, float[] rts, int[] counts)
    {
		_ringCalculator.CalculateStatistics(state, _ringStatistics, rts, counts);
    }

	public void GetHistoryStatistics(TALVEFEN.Ring.RingPlayHistoryItemProxy item){
		_ringCalculator.CalculateStatistics (item, _ringStatistics);
	}

    void Update(){
        //press 'L' to write all playing history
        if(Input.GetKeyDown(KeyCode.L))
            WriteRingPlayHistoriesCsv();

        //press 'M' to write last playing history
        if(Input.GetKeyDown(KeyCode.M))
            WriteLastRingPlayHistoryCsv();
    }

    /// <summary>
    /// Writes every play history of the selected profile into one timestamped file. Statistics and
    /// the pattern window are not reset between histories, so later rows include earlier histories'
    /// moves.
    /// </summary>
    public void WriteRingPlayHistoriesCsv()
    {
        int itemCount = _appMgr.DataMgr.SelectedUserProfile.PlayHistoryCount;

        if(itemCount > 0)
        {
            string path = Application.persistentDataPath + "/histories_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv";

            using(var csvFile = new CsvFiles.CsvFile<RingCsvClient>(path))
            {
                for(int i = 0; i < itemCount; i++)
                {
                    TALVEFEN.Ring.RingPlayHistoryItemProxy proxy;
                    _appMgr.DataMgr.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(i, out proxy);
                    var item = (TALVEFEN.Ring.RingPlayHistoryItem)proxy;
                    int stateCount = item.RingStateCount;
                    if(stateCount > 0)
                    {
                        // The first state of each history uses the overload that takes the history
                        // item and is not passed to the statistics or the pattern window.
                        RingCsvClient client0 = RingCsvClient.CreateCsvClient(item.RingState[0], item);
                        csvFile.Append(client0);
                        
                        // Statistics must be updated before the row is built so the row reflects
                        // this move's sample.
                        for(int j = 1; j < stateCount; j++)
                        {
                            float[] Rts = new float[7];
                            int[] counts = new int[7];
                            this.GetStatistics(item.RingState[j], Rts, counts);
                            
                            RTstatistic[] rts = GetPattern(item.RingState[j]);
                            RingCsvClient client = RingCsvClient.CreateCsvClient(item.RingState[j], Rts, counts, rts, this._ringStatistics);
                            csvFile.Append(client);
                        }
                    }
                    else
                    {
                        Debug.LogError("No Ring State in the history.");
                    }
                }
            }
            
            // Reads the file back and logs each row as a check of what was written.
            foreach(RingCsvClient user in CsvFiles.CsvFile.Read<RingCsvClient>(path))
            {
                Debug.Log(string.Format("{0}: {1} => {2} => {3} : {4}", user.Score, user.PreRingState, user.Move, user.PosRingState, user.RT));
            }
        }
        else
        {
            Debug.LogError("No history recorded.");
        }

        // Clearing here means the next export starts with an empty window and fresh statistics.
        this._ringState.Clear();
        this._ringStatistics.Init();
    }

	/// <summary>
	/// Same export as WriteRingPlayHistoriesCsv, limited to the most recent history at index
	/// itemCount - 1.
	/// </summary>
	public void WriteLastRingPlayHistoryCsv()
	{
		int itemCount = _appMgr.DataMgr.SelectedUserProfile.PlayHistoryCount;
		
		if(itemCount > 0)
		{
			string path = Application.persistentDataPath + "/lastHistory_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv";
			
			using(var csvFile = new CsvFiles.CsvFile<RingCsvClient>(path))
			{
					TALVEFEN.Ring.RingPlayHistoryItemProxy proxy;
					_appMgr.DataMgr.SelectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(itemCount - 1, out proxy);
					var item = (TALVEFEN.Ring.RingPlayHistoryItem)proxy;
					int stateCount = item.RingStateCount;
					if(stateCount > 0)
					{
						RingCsvClient client0 = RingCsvClient.CreateCsvClient(item.RingState[0], item);
						csvFile.Append(client0);
						
						for(int j = 1; j < stateCount; j++)
						{
							float[] Rts = new float[7];
							int[] counts = new int[7];
							this.GetStatistics(item.RingState[j], Rts, counts);
							
							RTstatistic[] rts = GetPattern(item.RingState[j]);
							RingCsvClient client = RingCsvClient.CreateCsvClient(item.RingState[j], Rts, counts, rts, this._ringStatistics);
							csvFile.Append(client);
						}
					}
					else
					{
						Debug.LogError("No Ring State in the history.");
					}
			}
			
			foreach(RingCsvClient user in CsvFiles.CsvFile.Read<RingCsvClient>(path))
			{
				Debug.Log(string.Format("{0}: {1} => {2} => {3} : {4}", user.Score, user.PreRingState, user.Move, user.PosRingState, user.RT));
			}
		}
		else
		{
			Debug.LogError("No history recorded.");
		}
		
		this._ringState.Clear();
		this._ringStatistics.Init();
	}
    #endregion
}
