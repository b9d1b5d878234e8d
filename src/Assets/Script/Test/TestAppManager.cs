using UnityEngine;
using System.Collections.Generic;
using VelveNo.Curious.Ring;
using TALVEFEN;
using TALVEFEN.Ring;

/// <summary>
/// Singleton kept alive across scene loads. The first instance to wake owns the data manager, and
/// any later copy destroys its own GameObject.
/// </summary>
public class TestAppManager : MonoBehaviour {

	private static TestAppManager _instance = null;
	public RingDataManager _dataMgr = null;
	public List<RingPlayHistoryItemProxy> historyList;

	internal static TestAppManager Instance {
		get { 
			return _instance;
		}
	}

	internal RingDataManager DataMgr {
		get { return _dataMgr; }
	}

	internal Master UserMaster {
		get { return _dataMgr.UserMaster; }
	}

	internal RingUserProfile[] UserProfiles {
		get { return _dataMgr.UserProfiles; }
	}

	internal RingUserProfile SelectedUserProfile {
		get { return _dataMgr.SelectedUserProfile; }
	}

	internal int SelectedUserProfileIndex {
		get { return _dataMgr.SelectedUserProfileIndex; }
	}
	
	public float _initSplashDelay = 2f;
	public float _dynCurrSplashDelay = 0;
		
	void Awake() {
		Debug.Log("TestAppManager.Awake()");
		if (_instance == null) {
			// declare the AppManager to persist accross multiple scenes
			DontDestroyOnLoad(this.gameObject);

			_instance = this;
			
			// continue Awake() tasks
			Init();
		} else if (_instance != this) {
			// destroy the AppManager if another AppManager object already exist
			Destroy(this.gameObject);
		}
		
	}
	
	protected void Init() {
		Debug.Log("TestAppManager.Init()");
		
		// Prepare the data manager and load the current game data
		_dataMgr = new RingDataManager();
		_dataMgr.LoadCompleteGameData();
	}

	void Start() {
		Debug.Log("TestAppManager.Start()");
		
		// - create a path in the Play History based on the available data
		this.historyList = new List<RingPlayHistoryItemProxy>();
		// Start runs after Awake, so the game data is loaded before the selected profile is read.
		// Null history entries are logged and skipped.
		for(int i=0, iCnt=SelectedUserProfile.PlayHistoryCount; i<iCnt; i++) {
			RingPlayHistoryItemProxy historyProxy = (RingPlayHistoryItemProxy)this.SelectedUserProfile.PlayHistory[i];
			if(historyProxy==null) {
				Debug.LogError("proxy is null");
			} else {
				this.historyList.Add(historyProxy);
			}
		}
	}



	#region History

	public void DisplayAddHistory() {
		// Reads the last entry as the newest one. PlayHistoryCount must be at least 1.
		RingPlayHistoryItemProxy historyProxy = (RingPlayHistoryItemProxy)SelectedUserProfile.PlayHistory[SelectedUserProfile.PlayHistoryCount-1];
		if(historyProxy==null) {
			Debug.LogError("proxy is null");
		} else {
			this.historyList.Add(historyProxy);
		}	
	}
	#endregion

}
