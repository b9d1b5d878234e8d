/*
 * Keeps one app-wide manager alive across scene loads and wires up the game service and player
 * data. Awake keeps the first instance, marks it DontDestroyOnLoad and runs Init, destroying any
 * later copy. Init sets the splash delay, creates the GameService, starts its auto upload and
 * loads saved data through a new RingDataManager. Start then copies the selected profile's play
 * history into historyList, DisplayAddHistory appends the newest entry, and the pause and quit
 * callbacks stop or restart the upload.
 */
using System.Collections.Generic;
using UnityEngine;

using VelveNo.Curious;

using VelveNo.Curious.Libs;
using VelveNo.Curious.Ring;
using VelveNo.Curious.Service;

using TALVEFEN.Ring;

/// <summary>
/// Manager Level 1 : App And Scene
/// </summary>
public class RingAppManager : AppManagerBase
{

    public float _dynCurrSplashDelay;
    public RingDataManager _dataMgr;
    public float _initSplashDelay = 2f;

    private static RingAppManager _instance = null;                 // Singleton

    internal static RingAppManager Instance                        // Singleton
    {
        get { return _instance; }
    }

    internal float InitialSplashDelay
    {
        get { return _initSplashDelay; }
    }

    internal float CurrentSplashDelay
    {
        get { return _dynCurrSplashDelay; }
        set { _dynCurrSplashDelay = value; }
    }

    internal RingDataManager DataMgr
    {
        get { return _dataMgr; }
    }

    internal RingUserProfile[] UserProfiles
    {
        get { return _dataMgr.UserProfiles; }
    }

    internal RingUserProfile SelectedUserProfile
    {
        get { return _dataMgr.SelectedUserProfile; }
    }

    internal int SelectedUserProfileIndex
    {
        get { return _dataMgr.SelectedUserProfileIndex; }
    }

    public List<RingPlayHistoryItemProxy> historyList;

    /////

    public string Filename { set; get; }

    ////

    private void Awake()
    {
        Debug.Log("RingAppManager.Awake()");

        // Init runs here, during Awake, so _dataMgr is loaded before Start reads
        // SelectedUserProfile.
        if (_instance == null)                                      // Singleton
        {
            DontDestroyOnLoad(gameObject);

            _instance = this;

            Init();
        }
        else if (_instance != this)
        {
            // A second manager, such as one from a reloaded scene, destroys its own GameObject so
            // that Instance keeps pointing at the first one.
            Destroy(gameObject);
        }
    }


    protected override void Init()
    {
        Debug.Log("RingAppManager.Init()");

        base.Init();

        // CurrentSplashDelay starts from the inspector value and can later change through its
        // setter without altering InitialSplashDelay.
        _dynCurrSplashDelay = _initSplashDelay;

        // init core objects
        GameService = new GameService(300000);

        GameService.StartAutoUpload();

        _dataMgr = new RingDataManager();

        _dataMgr.LoadCompleteGameData();
    }


    private void Start()
    {
        Debug.Log("RingAppManager.Start()");

        historyList = new List<RingPlayHistoryItemProxy>();
        // cnt is read once, before the loop. Null entries are logged and skipped, so historyList
        // can end up shorter than PlayHistoryCount.
        for (int i = 0, cnt = SelectedUserProfile.PlayHistoryCount; i < cnt; i++)
        {
            RingPlayHistoryItemProxy proxy = (RingPlayHistoryItemProxy) SelectedUserProfile.PlayHistory[i];
            if (proxy == null)
            {
                Debug.LogError("proxy is null");
                continue;
            }

            historyList.Add(proxy);
        }
    }

    /// <summary>
    /// Expects the profile to hold at least one entry, since it reads index PlayHistoryCount - 1.
    /// Call it right after an entry is added so that historyList receives only that newest entry.
    /// </summary>
    public void DisplayAddHistory()
    {
        RingPlayHistoryItemProxy proxy = (RingPlayHistoryItemProxy)SelectedUserProfile.PlayHistory[SelectedUserProfile.PlayHistoryCount - 1];

        if (proxy == null)
        {
            Debug.LogError("proxy is null");
        }
        else
        {
            historyList.Add(proxy);
        }
    }


    // App/System Callbacks

    private void OnApplicationQuit()
    {
        Debug.Log("RingAppManager.OnApplicationQuit()");

        if (GameService != null) {
            GameService.StopAutoUpload();
            // Clearing the reference makes the null checks in OnApplicationPause skip the service
            // after quitting.
            GameService = null;
        }
    }


    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log(string.Format("RingAppManager.OnApplicationPause(): pauseStatus=[{0}]", pauseStatus));

        if (pauseStatus)
        {
            // pause service
            if (GameService != null) GameService.StopAutoUpload();
            IsPasued = true;
        }
        else
        {
            // Upload restarts only when IsPasued is set, which the pause branch above does.
            if (IsPasued)
            {
                // unpause service
                if (GameService != null) GameService.RestartAutoUpload();
            }
        }
    }
}
