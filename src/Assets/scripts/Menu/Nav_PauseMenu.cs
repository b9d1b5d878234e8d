/*
 * Runs the pause menu from single-finger touches read in Update: a Began touch picks the slider
 * under the finger on the settings page, later touches move it, and an Ended touch either finishes
 * that slider drag or hits a toggle or button. PauseGame and UnPauseGame switch the menu object,
 * Time.timeScale, the audio pause and the menu camera together. The page methods record
 * _dynCurrentPage and move the camera, which sets both what is seen and where the ray in HitTest
 * goes. Volumes are kept in UserMaster as fractions from 0 to 1.
 */
using UnityEngine;

/// <summary>
/// The pause menu: pages laid out side by side and shown by moving the menu camera; a tap on a button
/// broadcasts its handler; on the settings page the sound and music sliders set the volumes kept in
/// Master, and the toggles switch the profile's turning ring and battle split screen.
/// </summary>
public class Nav_PauseMenu : MonoBehaviour
{
	public enum Page { MAIN, SETTING, HELP, INFO, COLLECTION }

	public RingAppManager _appMgr;
	public Transform _resourceMgr;
	public RingBase _gameBoard;
	public Camera _menuCamera;
	public Transform _backgroundMusicTransform;
	public Transform _btnCloseMenuTransform;
	public Transform _btnBackTransform;
	public Amidakuji_Component_slider _sliderSound;
	public Amidakuji_Component_slider _sliderMusic;
	public Amidakuji_Component_slidingPage _helpSlidingImage;
	public Amidakuji_Component_slidingPage _infoSlidingText;
	public bool _SetActiveBool = true;
	public Page _dynCurrentPage = Page.MAIN;
	public Amidakuji_Component_slider _dynSelectedSlider;
	public Transform _toggleTurnExternal;
	public Transform _toggleSplitPortrait;
	public Transform _toggleIsSplit;

	// menu camera x of each page
	public const int CAMERA_X_COLLECTION = -60;
	public const int CAMERA_X_SETTING = -30;
	public const int CAMERA_X_INFO = 30;

	public virtual void Start()
	{
		_appMgr = RingAppManager.Instance;
		_resourceMgr = _appMgr.ResourceMgr;
		_sliderSound.SlideToPercentage(_appMgr.DataMgr.UserMaster.SoundVolume);
		_sliderMusic.SlideToPercentage(_appMgr.DataMgr.UserMaster.MusicVolume);
	}

	public virtual void Update()
	{
		// The flag starts true, so the first Update hides the menu object, and it stays hidden
		// until PauseGame activates it.
		if (_SetActiveBool)
		{
			gameObject.SetActive(false);
			_SetActiveBool = false;
		}
		// Only touch 0 is read. Began selects a slider, Ended releases it or taps, and any other
		// phase moves a selected slider, but only on the settings page.
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				StartDragging(Input.GetTouch(0).position);
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				EndDragging(Input.GetTouch(0).position);
			}
			else if (_dynCurrentPage == Page.SETTING && _dynSelectedSlider != null)
			{
				Dragging(Input.GetTouch(0).position);
			}
		}
	}

	protected virtual void OnApplicationPause(bool pauseStatus)
	{
		// Settings changes are saved when the app pauses while the settings page is open.
		if (pauseStatus && _dynCurrentPage == Page.SETTING)
		{
			_appMgr.DataMgr.SaveShallowGameData();
		}
	}

	public virtual void OnDestroy()
	{
		// Undoes PauseGame's global time stop and audio pause, so they cannot outlast the menu.
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}

	public bool IsGamePaused()
	{
		return gameObject.activeSelf && Time.timeScale == 0f;
	}

	public void PauseGame()
	{
		Debug.Log("Nav_PauseMenu.PauseGame()");
		ShowPauseMain();
		gameObject.SetActive(true);
		// A scale of 0 stops all scaled time. Only UnPauseGame and OnDestroy set it back to 1.
		Time.timeScale = 0f;
		AudioListener.pause = true;
		_menuCamera.enabled = true;
	}

	public virtual void UnPauseGame()
	{
		gameObject.SetActive(false);
		Time.timeScale = 1f;
		AudioListener.pause = false;
		_menuCamera.enabled = false;
	}

	public virtual void NewGame()
	{
		_gameBoard.PlayTimeLimit = -1;
		// Sets the board's state to start a new round, then closes the menu, which also restarts
		// time.
		_gameBoard.gameState = VelveNo.Curious.Ring.GameState.ROUND_INTI;
		UnPauseGame();
	}

	public virtual void ShowPauseMain()
	{
		_dynCurrentPage = Page.MAIN;
		_btnBackTransform.gameObject.SetActive(false);
		_btnCloseMenuTransform.gameObject.SetActive(true);
		// The main page is at camera x -90, help at 0, and the other pages at the constants above.
		MoveCamera(-90);
	}

	public virtual void ShowPauseHelp()
	{
		ShowPage(Page.HELP, 0);
		_helpSlidingImage.SlideTo(0);
		_helpSlidingImage.IsShown = true;
	}

	public void ShowPauseCollection()
	{
		ShowPage(Page.COLLECTION, CAMERA_X_COLLECTION);
	}

	public void ShowPauseSetting()
	{
		ShowPage(Page.SETTING, CAMERA_X_SETTING);
	}

	public void ShowPauseInfo()
	{
		ShowPage(Page.INFO, CAMERA_X_INFO);
		_infoSlidingText.IsShown = true;
	}

	void ShowPage(Page page, int cameraX)
	{
		// Every page except main shows Back and hides Close.
		_dynCurrentPage = page;
		_btnBackTransform.gameObject.SetActive(true);
		_btnCloseMenuTransform.gameObject.SetActive(false);
		MoveCamera(cameraX);
	}

	public virtual void Back()
	{
		ShowPauseMain();
	}

	/// <summary>Exit: saves the player's data and quits.</summary>
	public void MainMenu()
	{
		_appMgr.DataMgr.SaveCompleteCurrentUser();
		Application.Quit();
	}

	public void MoveCamera(int x)
	{
		_menuCamera.transform.localPosition = new Vector3(x, 0, 0);
	}

	Collider HitTest(Vector3 screenPos)
	{
		RaycastHit hit;
		// Gives the first collider on the menu camera's ray through the screen point, or null if
		// the ray hits nothing.
		if (Physics.Raycast(_menuCamera.ScreenPointToRay(screenPos), out hit))
		{
			return hit.collider;
		}
		return null;
	}

	static T Find<T>(Collider collider) where T : Component
	{
		// Walks from the hit collider up through its parents and returns the first T found, so a
		// hit on a slider's or button's child still finds it.
		for (Transform t = collider.transform; t != null; t = t.parent)
		{
			T[] found = t.GetComponents<T>();
			if (found.Length > 0) return found[0];
		}
		return null;
	}

	public void StartDragging(Vector3 screenPos)
	{
		Collider hit = HitTest(screenPos);
		// No slider is selected outside the settings page, so touches on other pages never move
		// one.
		_dynSelectedSlider = (hit == null || _dynCurrentPage != Page.SETTING) ? null : Find<Amidakuji_Component_slider>(hit);
	}

	public void Dragging(Vector3 screenPos)
	{
		// The menu camera turns the screen point into a world point, and the slider clamps its
		// local x to a fraction. For example, with _length 4, local x 1 gives 1/4 + 0.5 = 0.75.
		float percentage = _dynSelectedSlider.SlideToWorldPoint(_menuCamera.ScreenToWorldPoint(screenPos));
		if (_dynSelectedSlider == _sliderSound)
		{
			_appMgr.DataMgr.UserMaster.SoundVolume = percentage;
			// The sound slider sets the global listener volume as well as the saved value.
			AudioListener.volume = percentage;
		}
		else if (_dynSelectedSlider == _sliderMusic)
		{
			_appMgr.DataMgr.UserMaster.MusicVolume = percentage;
			// The saved music volume is always set; the playing source changes only when there is
			// one.
			if (_backgroundMusicTransform != null && _backgroundMusicTransform.audio != null)
			{
				_backgroundMusicTransform.audio.volume = percentage;
			}
		}
	}

	/// <summary>Switches the profile setting of a settings toggle; kept when the settings page is left.</summary>
	bool Toggle(Transform toggle)
	{
		TALVEFEN.Ring.RingUserProfile profile = _appMgr.DataMgr.SelectedUserProfile;
		// Only a hit on the toggle's own transform matches, not on its children. Any other hit
		// returns false, so the caller goes on to look for a button.
		if (toggle == _toggleTurnExternal) profile.TurnExternal = !profile.TurnExternal;
		else if (toggle == _toggleSplitPortrait) profile.SplitPortrait = !profile.SplitPortrait;
		else if (toggle == _toggleIsSplit) profile.IsSplit = !profile.IsSplit;
		else return false;
		return true;
	}

	public void EndDragging(Vector3 screenPos)
	{
		if (_dynSelectedSlider != null)
		{
			// The release moves the knob to its final point and clears the selection, so the same
			// touch never taps a button.
			Dragging(screenPos);
			_dynSelectedSlider = null;
			return;
		}
		Collider hit = HitTest(screenPos);
		if (hit == null) return;
		// On the settings page a toggle takes the tap before any button found from the same hit.
		if (_dynCurrentPage == Page.SETTING && Toggle(hit.transform)) return;
		Amidakuji_Component_button button = Find<Amidakuji_Component_button>(hit);
		if (button != null)
		{
			button.Tap();
		}
	}
}
