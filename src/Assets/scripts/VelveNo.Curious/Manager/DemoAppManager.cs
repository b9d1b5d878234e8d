/*
 * Keeps one persistent DemoAppManager. The first Awake marks its object DontDestroyOnLoad,
 * publishes it through Instance and runs Init, which creates a GameService and starts auto upload;
 * any later copy destroys its own object. Pausing stops upload and sets IsPasued, and resuming
 * restarts upload only when that flag is set.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using TALVEFEN;
using VelveNo.Curious.Helper;
using VelveNo.Curious.Service;

public class DemoAppManager : AppManagerBase {

	private static DemoAppManager _instance = null;

	internal static DemoAppManager Instance {
		get {
			return _instance;
		}
	}

	public float _dynCurrSplashDelay;
	public float _initSplashDelay = 2f; // you can change it in editor

	internal float InitialSplashDelay {
		get {
			return _initSplashDelay;
		}
	}

	internal float CurrentSplashDelay {
		get {
			return _dynCurrSplashDelay;
		}
		set {
			_dynCurrSplashDelay = value;
		}
	}

	void Awake () {
		Debug.Log("DemoAppManager.Awake()");
		
		// Instance stays null until this first Awake runs.
		if (_instance == null) {
			DontDestroyOnLoad(gameObject);
			_instance = this;
			Init ();
		} else if(_instance != this) {
			Destroy(gameObject);
		}
	}

	protected override void Init () {

		Debug.Log("DemoAppManager.Init()");
		base.Init ();

		// For demo
		_dynCurrSplashDelay = _initSplashDelay;

		GameService = new GameService(300000);
		GameService.StartAutoUpload();
		
	}

	// Use this for initialization	
	void Start () {
		Debug.Log("DemoAppManager.Start()");
	}

	void OnApplicationQuit () {
		GameService.StopAutoUpload();
		GameService = null;
	}

	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			GameService.StopAutoUpload();
			IsPasued = true;

		}else{
			if(IsPasued)
			{
				GameService.RestartAutoUpload();
			}
		}
	}
}
