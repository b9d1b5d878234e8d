/*
 * Drives a pause menu. Start subscribes handlers to named Messenger events, lays out the button
 * columns and applies saved volumes, and OnDestroy unregisters them. PauseGame records the board's
 * game and tutorial states, freezes time and audio, and shows the menu; UnPauseGame writes those
 * states back. The new game, limited time, multiplayer and report handlers instead set a new board
 * state and close the menu. Sub-pages are reached by sliding the menu camera to fixed x offsets,
 * and Back returns to the main page, which saves settings when leaving the settings page.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Extends Nav_PauseMenu, which supplies the page state, sliders, buttons, board and camera fields
/// used here but not declared in this class.
/// </summary>
public class RingMenu : Nav_PauseMenu
{
	#region Instance variables
	/// <summary>
	/// Filled in Start with the world position of the screen's top-right corner; Update uses its x
	/// to pin the back button to the right edge.
	/// </summary>
	public Vector3 _screenWorldScale = Vector3.zero;

	/// <summary>
	/// Text bound to the IMGUI field that OnGUI draws over _limitedTimeQuad while the limited time
	/// form is shown.
	/// </summary>
	public string _timeLimitString;
	
	/// <summary>
	/// Indices 5 and 6 share one slot: PauseGame shows 5 outside the tutorial and 6 during it, so
	/// Start gives 6 the same y as 5.
	/// </summary>
	public Transform[] _verticalButtonsMain;
	public float _verticalButtonsSpacing;

	/// <summary>
	/// Laid out in Start level with main button 1 and spaced downward, reusing x and z of the main
	/// button at the same index, so it needs no more entries than _verticalButtonsMain.
	/// </summary>
	public Transform[] _verticalButtonsBattle;
	public Transform[] _verticalButtonsMulti;

	public Transform _settingTransform;
	
	/// <summary>
	/// Subtracted in Update from the close button position computed from the board transforms.
	/// </summary>
	public Vector3 _menuOffset = new Vector3(0,0,5); //center
	public Vector3 _shareOffset = new Vector3(0, -0.415f, 0); //center
	public RingReport _ringReport;
	
	/// <summary>
	/// Snapshot taken by PauseGame and written back to the board by UnPauseGame, so closing the
	/// menu resumes the state the board had when paused.
	/// </summary>
	public VelveNo.Curious.Ring.GameState _gameBoardGameState;
	public VelveNo.Curious.Ring.TutorialState _gameBoardTutorialState;
	
	public Transform _menuOfGameBoard;
	public Transform _shareOfGameBoard;
	public GameObject _limitedTimeForm;
	public Transform _limitedTimeQuad;
	public TextMesh versionTextMesh;
	#endregion

	#region MonoBehaviour functions
	public override void Start ()
	{
		// The Vector2 converts with z 0, so this is the corner projected at depth 0 from
		// Camera.main.
		_screenWorldScale = Camera.main.ScreenToWorldPoint(new Vector2 (Screen.width, Screen.height));

		Messenger.AddListener ("Pause", new Callback(PauseGame));
		Messenger.AddListener ("UnPause", new Callback(UnPauseGame));
		
		Messenger.AddListener ("NewGameMenu", new Callback(NewGameMenu));
		Messenger.AddListener ("LimitedTime_1", new Callback(LimitedTimePlay_1));
		Messenger.AddListener ("LimitedTime_2", new Callback(LimitedTimePlay_2));
		Messenger.AddListener ("LimitedTime_3", new Callback(LimitedTimePlay_3));
		Messenger.AddListener ("LimitedTime_5", new Callback(LimitedTimePlay_5));
		Messenger.AddListener ("LimitedTime_7", new Callback(LimitedTimePlay_7));
		Messenger.AddListener ("LimitedTime_10", new Callback(LimitedTimePlay_10));
		Messenger.AddListener ("LimitedTime_15", new Callback(LimitedTimePlay_15));
		Messenger.AddListener ("LimitedTime_20", new Callback(LimitedTimePlay_20));
		Messenger.AddListener ("LimitedTime_30", new Callback(LimitedTimePlay_30));
		Messenger.AddListener ("NewGame", new Callback(NewGame));
		Messenger.AddListener ("Battle", new Callback(Battle));
		Messenger.AddListener ("Multiplayer", new Callback(Multiplayer));
		Messenger.AddListener ("MultiplayerOnline", new Callback(MultiplayerOnline));
		
		Messenger.AddListener ("ShowPauseCollection", new Callback(ShowPauseCollection));
		Messenger.AddListener ("ShowPauseMain", new Callback(ShowPauseMain));
		Messenger.AddListener ("ShowPauseSetting", new Callback(ShowPauseSetting));
		Messenger.AddListener ("ShowPauseInfo", new Callback(ShowPauseInfo));
		Messenger.AddListener ("ShowReport", new Callback(ShowReport));
		Messenger.AddListener ("ShowTutorial", new Callback(ShowTutorial));
		Messenger.AddListener ("EndTutorial", new Callback(EndTutorial));
		

		Messenger.AddListener ("Back", new Callback(Back));
		Messenger.AddListener ("Exit", new Callback(MainMenu));

		// OnApplicationPause and OnDestroy re-read RingAppManager.Instance rather than relying on
		// this cached value.
		_appMgr = RingAppManager.Instance;
		_resourceMgr = _appMgr.ResourceMgr;

		// 進遊戲計數
		if (_appMgr.FlurryAgent != null) {
			_appMgr.FlurryAgent.LogEvent("Stay in menu");
		}

		// Resets the scale in case a previous pause left time frozen at 0.
		Time.timeScale = 1.0f;
		
		_sliderSound.SlideToPercentage (0.5f);
		
		_sliderMusic.SlideToPercentage (0.6f);
				
		_backgroundMusicTransform = _gameBoard.transform;
		// Music ignores AudioListener.volume, so the listener volume acts as the sound effects
		// level and music gets its own level directly on the source.
		if (_backgroundMusicTransform != null && _backgroundMusicTransform.audio != null) {	
			AudioListener.volume = _appMgr.DataMgr.UserMaster.SoundVolume;		
			_backgroundMusicTransform.audio.ignoreListenerVolume = true;
			_backgroundMusicTransform.audio.volume = _appMgr.DataMgr.UserMaster.MusicVolume;
		}
		
		// call twice for image position issue happens while main game is the first scene, ex: Ring_gameboard
		_sliderSound.SlideToPercentage (_appMgr.DataMgr.UserMaster.SoundVolume);		
		_sliderMusic.SlideToPercentage (_appMgr.DataMgr.UserMaster.MusicVolume);
		_sliderSound.SlideToPercentage (_appMgr.DataMgr.UserMaster.SoundVolume);		
		_sliderMusic.SlideToPercentage (_appMgr.DataMgr.UserMaster.MusicVolume);

		// Example: with spacing 1 and button 0 at y 0, buttons 1 to 5 land at -1 to -5, button 6
		// also at -5 because it replaces 5, and button 7 at -6 because each button follows index
		// i-1.
		if (_gameBoard.CanOnlineBattle) {
			for (int i = 1; i < _verticalButtonsMain.Length; i++) {
				if (i == 6) {
					_verticalButtonsMain[6].localPosition = new Vector3(_verticalButtonsMain[6].localPosition.x, 
						_verticalButtonsMain[5].localPosition.y, 
						_verticalButtonsMain[6].localPosition.z);
				} else {
					_verticalButtonsMain[i].localPosition = new Vector3(_verticalButtonsMain[i].localPosition.x, 
						_verticalButtonsMain[i - 1].localPosition.y - _verticalButtonsSpacing, 
						_verticalButtonsMain[i].localPosition.z);
				}
			}
		} else {
			// Without online battle, the multiplayer and split settings are hidden and the setting
			// block is moved 2.5 units down in local y.
			_settingTransform.FindChild("Fixed").FindChild("Multiplayer").gameObject.SetActive(false);
			_settingTransform.FindChild("Split_Setting").gameObject.SetActive(false);
			
			_settingTransform.localPosition = new Vector3(_settingTransform.localPosition.x,
					_settingTransform.localPosition.y - 2.5f,
					_settingTransform.localPosition.z);
			
			// Button 1 is given the handler name "Multiplayer", the name Start registers for
			// Multiplayer(). The loop below starts at 2, so button 1 keeps its scene position.
			_verticalButtonsMain[1].GetComponent<Amidakuji_Component_button>().handler = "Multiplayer";

			for (int i = 2; i < _verticalButtonsMain.Length; i++) {
				if (i == 6) {
					_verticalButtonsMain[6].localPosition = new Vector3(_verticalButtonsMain[6].localPosition.x, 
					_verticalButtonsMain[5].localPosition.y, 
					_verticalButtonsMain[6].localPosition.z);
				} else {
					_verticalButtonsMain[i].localPosition = new Vector3(_verticalButtonsMain[i].localPosition.x, 
						_verticalButtonsMain[i - 1].localPosition.y - _verticalButtonsSpacing, 
						_verticalButtonsMain[i].localPosition.z);
				}
			}

		}

		// Button i gets y = main[1].y - spacing * i. For example, with main[1] at -1 and spacing
		// 1, the battle buttons sit at -1, -2 and -3.
		for (int i = 0; i < _verticalButtonsBattle.Length; i++) {
			_verticalButtonsBattle[i].localPosition = new Vector3(_verticalButtonsMain[i].localPosition.x, 
				_verticalButtonsMain[1].localPosition.y - _verticalButtonsSpacing * i, 
				_verticalButtonsMain[i].localPosition.z);
		}

		// The form starts hidden; OnGUI draws the text field only while it is active.
		_limitedTimeForm.SetActive (false);

		versionTextMesh.text = "v" + _appMgr.AppVersion;

		// The menu camera stays off until PauseGame turns it on.
		_menuCamera.enabled = false;
	}
	
	protected override void OnApplicationPause (bool pauseStatus)
	{
		base.OnApplicationPause(pauseStatus);

		// On going to the background, the exit is logged and the session ends. On return, the
		// session restarts only if IsPasued is set.
		if (pauseStatus) {
			_appMgr = RingAppManager.Instance;
			
			// 離開計數
			if (_appMgr.FlurryAgent != null) {
				_appMgr.FlurryAgent.LogEvent("Home");
				_appMgr.FlurryAgent.EndSession();
			}
		} else {
			
			_appMgr = RingAppManager.Instance;
			if (_appMgr.IsPasued && _appMgr.FlurryAgent != null) {
				_appMgr.FlurryAgent.StartSession();
				_appMgr.FlurryAgent.LogEvent("Resume");
			}
		}
	}
	
	void OnGUI () {
		if (_limitedTimeForm.activeSelf) {
			// Recomputed on every GUI event, so the field follows the quad's on-screen bounds.
			Rect rt = VelveNo.Curious.Helper.CameraHelper.TransformBoundsToScreenRect (_menuCamera, _limitedTimeQuad);
			_timeLimitString = GUI.TextField (rt, _timeLimitString);			
		}
	}

	public override void Update () {
		// One-shot: places the close and back buttons from board transforms, then hides the menu
		// and clears the flag so this does not repeat. An inactive object gets no Update calls
		// until it is reactivated.
		if (_SetActiveBool) {
			_btnCloseMenuTransform.localPosition = _menuOfGameBoard.localPosition + _gameBoard._topLeftTransform.localPosition 
				- _gameBoard._gameCamera.transform.localPosition + _gameBoard._displayTransform.localPosition - _menuOffset;

			_btnBackTransform.localPosition = new Vector3 (_screenWorldScale.x, _btnBackTransform.localPosition.y, _btnBackTransform.localPosition.z);
			this.gameObject.SetActive (false);
			
			_SetActiveBool = false;
		}

		// Only the first touch is read. Began and Ended start and end a drag. Any other phase,
		// including Canceled, drags only while the settings page is open with a slider selected.
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				StartDragging (Input.GetTouch (0).position);
			} else if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				EndDragging (Input.GetTouch (0).position);
			} else {
				if (_dynCurrentPage == Nav_PauseMenu.Page.SETTING && _dynSelectedSlider != null) {
					Dragging (Input.GetTouch (0).position);
				}
			}
		}
	}
	
	public void PauseGame (VelveNo.Curious.Ring.GameState _gameState, VelveNo.Curious.Ring.TutorialState _tutorialState) {
		// back to game for resetting camera position
		if (IsGamePaused ()) {
			UnPauseGame ();
			return;
		}

		_limitedTimeForm.SetActive (false);
		_gameBoardGameState = _gameState;
		_gameBoardTutorialState = _tutorialState;
		
		// In the tutorial, the report is off and button 6 takes button 5's slot. Otherwise, the
		// report is enabled only once the profile has any play history.
		if (_gameState == VelveNo.Curious.Ring.GameState.TUTORIAL) {
			_gameBoard.ReportOn(false);
			_verticalButtonsMain[5].gameObject.SetActive(false);
			_verticalButtonsMain[6].gameObject.SetActive(true);
		} else {
			if (_appMgr.SelectedUserProfile.PlayHistoryCount == 0) {
				_gameBoard.ReportOn(false);
			} else {
				_gameBoard.ReportOn(true);
			}
			_verticalButtonsMain[5].gameObject.SetActive(true);
			_verticalButtonsMain[6].gameObject.SetActive(false);
		}
		
		Debug.Log("PauseGame()");
		// ShowPauseMain runs while _dynCurrentPage still holds the last page, so if the menu was
		// last closed on the settings page, that data is saved here before the page resets to
		// MAIN.
		ShowPauseMain();

		this.gameObject.SetActive (true);
		
		// Zero time scale freezes time-driven gameplay while the menu is up; each handler that
		// closes the menu sets it back to 1.
		Time.timeScale = 0f;
		AudioListener.pause = true;
		
		_menuCamera.enabled = true;
	}
	
	/// <summary>
	/// Opens the new game sub-page by sliding the menu camera to x -120. Battle uses 60,
	/// MultiplayerOnline 90 and the main page -90. None of these three changes _dynCurrentPage.
	/// </summary>
	public void NewGameMenu() {
		_btnBackTransform.gameObject.SetActive(true);
		_btnCloseMenuTransform.gameObject.SetActive(false);

		_menuCamera.transform.localPosition = new Vector3(-120, 0, 0);
	}

	public void LimitedTime() {
		_limitedTimeForm.SetActive(true);
	}

	/// <summary>
	/// Minutes become seconds; for example, LimitedTime_7 sets PlayTimeLimit to 420. The board is
	/// then set to start a round, and the menu closes as in NewGame.
	/// </summary>
	public void LimitedTimePlay(float mins) {

		_gameBoard.PlayTimeLimit = mins * 60;
		_gameBoard.gameState = VelveNo.Curious.Ring.GameState.ROUND_INTI;
									
		_limitedTimeForm.SetActive (false);
		this.gameObject.SetActive(false);
		_gameBoard.IsMultiplayer = false;
									
		Time.timeScale = 1f;
		AudioListener.pause = false;
									
		_menuCamera.enabled = false;
	}

	public void LimitedTimePlay_1() {
		LimitedTimePlay(1);
	}

	public void LimitedTimePlay_2() {
		LimitedTimePlay(2);
	}

	public void LimitedTimePlay_3() {
		LimitedTimePlay(3);
	}

	public void LimitedTimePlay_5() {
		LimitedTimePlay(5);
	}

	public void LimitedTimePlay_7() {
		LimitedTimePlay(7);
	}

	public void LimitedTimePlay_10() {
		LimitedTimePlay(10);
	}

	public void LimitedTimePlay_15() {
		LimitedTimePlay(15);
	}

	public void LimitedTimePlay_20() {
		LimitedTimePlay(20);
	}

	public void LimitedTimePlay_30() {
		LimitedTimePlay(30);
	}
	
	public override void NewGame() {
		
		Debug.Log ("RingMenu.NewGame ()");

		// 計數
		if (_appMgr.FlurryAgent != null) {
			_appMgr.FlurryAgent.LogEvent("New game");
		}
		
		// -1 replaces a seconds count here and in Multiplayer, while limited time play always
		// passes a positive number of seconds.
		_gameBoard.PlayTimeLimit = -1;
		_gameBoard.gameState = VelveNo.Curious.Ring.GameState.ROUND_INTI;
		
		_limitedTimeForm.SetActive (false);
		this.gameObject.SetActive(false);
		_gameBoard.IsMultiplayer = false;
		
		Time.timeScale = 1f;
		AudioListener.pause = false;
		
		_menuCamera.enabled = false;
	}
	
	public void Multiplayer() {
		
		// Unlike NewGame, this handler leaves IsMultiplayer and the limited time form as they are.
		if (!_gameBoard.isTutorialShown) {
			_gameBoard.isTutorialShown = true;
		}
		
		_gameBoard.PlayTimeLimit = -1;
		_gameBoard.gameState = VelveNo.Curious.Ring.GameState.MULTI_ROUND_INTI;
		
		this.gameObject.SetActive(false);
		
		Time.timeScale = 1f;
		AudioListener.pause = false;
		
		_menuCamera.enabled = false;
	}
	
	public void MultiplayerOnline() {
		_btnBackTransform.gameObject.SetActive(true);
		_btnCloseMenuTransform.gameObject.SetActive(false);
		
		_menuCamera.transform.localPosition = new Vector3(90, 0, 0);
	}
	
	public void Battle() {
		
		_btnBackTransform.gameObject.SetActive(true);
		_btnCloseMenuTransform.gameObject.SetActive(false);
		
		_menuCamera.transform.localPosition = new Vector3(60, 0, 0);
	}
	
	public override void ShowPauseMain () {
		_btnBackTransform.gameObject.SetActive(false);
		_btnCloseMenuTransform.gameObject.SetActive(true);
		
		_limitedTimeForm.SetActive (false);

		// Save all data
		if (_dynCurrentPage == Nav_PauseMenu.Page.SETTING) {
			_appMgr.DataMgr.SaveShallowGameData();
			_appMgr.DataMgr.SaveCompleteCurrentUser();
			
			if (_backgroundMusicTransform != null && _backgroundMusicTransform.audio != null) {				
				_backgroundMusicTransform.audio.ignoreListenerVolume = true; //background music always play, not follow listen volume
				AudioListener.volume = _appMgr.DataMgr.UserMaster.SoundVolume;		
				_backgroundMusicTransform.audio.volume = _appMgr.DataMgr.UserMaster.MusicVolume;
			}
			
			_gameBoard.IsTurnExternal = _appMgr.DataMgr.SelectedUserProfile.TurnExternal;
			_gameBoard.SplitPortrait = _appMgr.DataMgr.SelectedUserProfile.SplitPortrait;
			_gameBoard.IsSplit = _appMgr.DataMgr.SelectedUserProfile.IsSplit;			
		}
		
		_dynCurrentPage = Nav_PauseMenu.Page.MAIN;
		_menuCamera.transform.localPosition = new Vector3(-90, 0, 0);
		
		// The help slides return to the first page and help and info are hidden, so the next visit
		// starts fresh.
		_helpSlidingImage.SlideTo(0);
		_helpSlidingImage.IsShown = false;
		_infoSlidingText.IsShown = false;
		
	}
	
	public override void ShowPauseHelp () {
		// 進說明計數
		if (_appMgr.FlurryAgent != null) {
			_appMgr.FlurryAgent.LogEvent("Show help");
		}

		// The help pages' parent is put back at a fixed position before the page switch.
		_helpSlidingImage._pageParentTransform.transform.localPosition = new Vector3(0, 1, 5);

		_btnBackTransform.gameObject.SetActive(true);
		_btnCloseMenuTransform.gameObject.SetActive(false);
		
		_dynCurrentPage = Nav_PauseMenu.Page.HELP;
		MoveCamera(0);
		
		_helpSlidingImage.SlideTo(0);
		_helpSlidingImage.IsShown = true;
	}

    public void ShowReport()
    {
        // The menu camera turns off at once, while the rest waits for the report to load.
        _menuCamera.enabled = false;
        StartCoroutine(ShowReportCoroutine());
    }
	
	public IEnumerator ShowReportCoroutine () {

        // The menu object stays active during the load because deactivating it would stop the
        // coroutines it runs, including this one. SetActive(false) therefore comes after the
        // yield.
        yield return StartCoroutine(_ringReport.RunLoadReportFromMenu());

	    _gameBoard.gameState = VelveNo.Curious.Ring.GameState.REPORT;

        this.gameObject.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }
	
	public void ShowTutorial() {
		
		// 進教學計數
		if (_appMgr.FlurryAgent != null) {
			_appMgr.FlurryAgent.LogEvent("Show tutorial");
		}
		
		// UnPauseGame restores the saved states and time first, so that restore happens before the
		// tutorial starts, not after.
		UnPauseGame();
		
		if (_gameBoard.IsMultiplayer) {
			_gameBoard.StartBattleTutorial();
		} else {
			_gameBoard.StartTutorial();
		}
	}
	
	/// <summary>
	/// Closes like UnPauseGame but does not write back the saved states; the board resumes through
	/// ResumeSavedGame instead.
	/// </summary>
	public void EndTutorial() {
		this.gameObject.SetActive(false);
		Time.timeScale = 1f;
		AudioListener.pause = false;
		
		_menuCamera.enabled = false;
		_gameBoard.ResumeSavedGame(); // recover tile focused
	}
	
	/// <summary>
	/// Writes back the states captured by PauseGame. Before any pause, these hold their field
	/// defaults.
	/// </summary>
	public override void UnPauseGame () {
		this.gameObject.SetActive(false);
		Time.timeScale = 1f;
		AudioListener.pause = false;
		
		_menuCamera.enabled = false;
		
		_gameBoard.gameState = _gameBoardGameState;
		_gameBoard.TutorialState = _gameBoardTutorialState;
	}
	
	/// <summary>
	/// Back always jumps straight to the main page, whichever sub-page is open.
	/// </summary>
	public override void Back() {
		ShowPauseMain ();
	}
	#endregion	

	public override void OnDestroy() {
		// Ends the analytics session, then unregisters every listener Start added, so events sent
		// after destruction do not reach this object.
		_appMgr = RingAppManager.Instance;
		if (_appMgr.FlurryAgent != null) {
			_appMgr.FlurryAgent.EndSession();
		}

		Messenger.RemoveListener ("NewGameMenu", new Callback(NewGameMenu));
		Messenger.RemoveListener ("LimitedTime_1", new Callback(LimitedTimePlay_1));
		Messenger.RemoveListener ("LimitedTime_2", new Callback(LimitedTimePlay_2));
		Messenger.RemoveListener ("LimitedTime_3", new Callback(LimitedTimePlay_3));
		Messenger.RemoveListener ("LimitedTime_5", new Callback(LimitedTimePlay_5));
		Messenger.RemoveListener ("LimitedTime_7", new Callback(LimitedTimePlay_7));
		Messenger.RemoveListener ("LimitedTime_10", new Callback(LimitedTimePlay_10));
		Messenger.RemoveListener ("LimitedTime_15", new Callback(LimitedTimePlay_15));
		Messenger.RemoveListener ("LimitedTime_20", new Callback(LimitedTimePlay_20));
		Messenger.RemoveListener ("LimitedTime_30", new Callback(LimitedTimePlay_30));
		Messenger.RemoveListener ("NewGame", new Callback(NewGame));
		Messenger.RemoveListener ("Battle", new Callback(Battle));
		Messenger.RemoveListener ("Multiplayer", new Callback(Multiplayer));
		Messenger.RemoveListener ("MultiplayerOnline", new Callback(MultiplayerOnline));
		Messenger.RemoveListener ("Pause", new Callback(PauseGame));
		Messenger.RemoveListener ("UnPause", new Callback(UnPauseGame));
		Messenger.RemoveListener ("ShowPauseCollection", new Callback(ShowPauseCollection));
		Messenger.RemoveListener ("ShowPauseMain", new Callback(ShowPauseMain));
		Messenger.RemoveListener ("ShowPauseSetting", new Callback(ShowPauseSetting));
		Messenger.RemoveListener ("ShowReport", new Callback(ShowReport));
		Messenger.RemoveListener ("ShowPauseInfo", new Callback(ShowPauseInfo));
		Messenger.RemoveListener ("ShowPauseHelp", new Callback(ShowPauseHelp));
		Messenger.RemoveListener ("ShowTutorial", new Callback(ShowTutorial));
		Messenger.RemoveListener ("EndTutorial", new Callback(EndTutorial));
		Messenger.RemoveListener ("Back", new Callback(Back));
		Messenger.RemoveListener ("Exit", new Callback(MainMenu));
		
		// Time scale is global, so this keeps a destroyed paused menu from leaving the next scene
		// frozen.
		Time.timeScale = 1f;
	}
}
