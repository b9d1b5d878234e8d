/*
 * Draws and animates a number game played on two concentric rings, on top of the shared ring logic
 * in RingBase. Update drives a state machine on _gameState, with a nested machine on
 * _tutorialState while in TUTORIAL, and hands off to coroutines for the merge, add and theme
 * animations. Ring values live in _dynExternalIntList and _dynInternalIntList, where -1 marks an
 * empty slot. Each slot transform has a "number" TextMesh child for the resting value and an
 * "anim" TextMesh child for the copy that slides during a merge or flip. A merge ends by setting
 * _mergeEnd and entering MOVE_INTI, and AddNumberAnim starts only once _flipEnd is also set. Theme
 * decorations appear as the largest power of two on the board grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelveNo.Curious;
using VelveNo.Curious.Ring;

public class NumberRing: RingBase {
	// Number text color
	public Color _numberColor;
	/// <summary>
	/// Picture shown by the tutorial pop-up after the first merge in tutorial step ONE.
	/// </summary>
	public Transform _itemMerge;
	/// <summary>
	/// Picture shown by the tutorial pop-up when the first number is added in tutorial step ONE.
	/// </summary>
	public Transform _itemAdd;

	#region Theme Items
	/// <summary>
	/// Theme decorations. The last entry is the base item, shown whenever HasTheme is true. Entry j
	/// appears once a value of 2^(j+5) is on the board, so 32 shows entry 0 and 64 shows entry 1.
	/// </summary>
	public Transform[] _dynThemeItems;
	/// <summary>
	/// Set while movingItem runs, so MoveBGItem does not start another wobble over a running one.
	/// </summary>
	public bool _dynThemeItemsMoving;
	/// <summary>
	/// Next theme entry revealed by the N+1 debug keys in Update.
	/// </summary>
	public int _testTemeItemIndex;
	#endregion

	#region Time Limit
	/// <summary>
	/// Countdown text, in mm:ss, filled in by Update while a play time limit is set.
	/// </summary>
	public TextMesh _timeLimitTxt;
	public Transform _timeLimitQuad;
	public GameObject _timerIcon;
	public string _timeLimitValue;
	#endregion
	//////////////////////////////////////////////////////////////////////
	// Unity Method
	//////////////////////////////////////////////////////////////////////

	// Use this for initialization
	public override void Start(){
		base.Start();

		// The top-right screen corner in world space. Its x is used as the horizontal half-extent
		// of the view, to pin the two top anchors to the screen edges.
		Vector2 worldRightTop = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

		// Only x changes for both anchors. The left one is mirrored to -x, and y and z keep their
		// scene values.
		_topLeftTransform.localPosition = new Vector3(-worldRightTop.x,
			_topLeftTransform.localPosition.y,
			_topLeftTransform.localPosition.z);
		
		_topRightTransform.localPosition = new Vector3(worldRightTop.x,
			_topRightTransform.localPosition.y,
			_topRightTransform.localPosition.z);

		//Dynamic Item(theme) reset
		_testTemeItemIndex = 0;
	}

	/// <summary>
	/// Lets other code replace the whole theme array. HasTheme is checked again on every use.
	/// </summary>
	public Transform[] ThemeItems{
		get{ return _dynThemeItems; }
		set{ _dynThemeItems = value; }
	}
	/// <summary>
	/// Theme code needs more than 4 entries before it touches the array. A null or short array
	/// turns all theme display off.
	/// </summary>
	public bool HasTheme{
		get{ return (_dynThemeItems != null) && (_dynThemeItems.Length > 4); }
	}

	// Update is called once per frame
	public override void Update(){
		// The shared ring update runs before the countdown and the state machine in this frame.
		base.Update();

		// The timer icon and text appear only while a positive limit is set. Otherwise both are
		// cleared every frame.
		if (_playTimeLimit > 0)
		{
			_timerIcon.SetActive(true);

			// Remaining seconds, clamped at zero and capped at 5940 (99 minutes) so the minutes
			// stay two digits. For example, 125.7 s gives minute 2 and second 5, shown as "02:05".
			float leftTimer = (_playTimeLimit - _GameDuration) > 0 ? (_playTimeLimit - _GameDuration) : 0;
			leftTimer = leftTimer > 5940 ? 5940 : leftTimer;

			int minute = (int)(leftTimer / 60);
			int second = (int)(leftTimer - minute * 60);

			_timeLimitTxt.text = (minute >= 10 ? "" : "0") + minute + ":" + (second >= 10 ? "" : "0") + second;
		}
		else
		{
			_timerIcon.SetActive(false);
			_timeLimitTxt.text = "";
		}

		// capture screen for sharing
		if (Input.GetKeyDown(KeyCode.S))
		{
			// Debug key: takes a screen capture through the share helper.
			StartCoroutine(_ringShare.ScreenCapture());
		}

		// One step of the game state machine per frame. States that are left empty only wait for
		// other code or coroutines to change _gameState.
		switch(_gameState){
		#region Feedback
			// Feedback goes straight to INIT on the next frame.
			case GameState.FEEDBACK:
				_gameState = GameState.INIT;
			break;
		#endregion

		#region INIT
		case GameState.INIT:
			// While feedback is on screen, this returns from Update entirely, so the debug keys
			// below are also skipped for the frame.
			if (_feedback.IsShown)
				return;

			// After loading, a finished game starts a new round, a player who has not seen the
			// tutorial gets it, and otherwise the saved board is drawn and input is awaited.
			Load();

			if (_dynIsGameOver){
				if (_isMultiplayer)
					_gameState = GameState.MULTI_ROUND_INTI;
				else
					_gameState = GameState.ROUND_INTI;
			}else if(_isTutorialShown == false){
				StartTutorial();
			}else{
				// Redraws the restored board and clears reaction-time tracking before the first
				// press.
				ResetIndicator(_dynIndicatorInner);
				DisplayItem();

				if (_isMultiplayer)
				{
					DisplayMulitplayer();
				}
				
				_gameState = GameState.WAIT_FOR_INPUT;
				
				_responseTime = 0f;
				_recordRT = false;
			}
		break;
		#endregion

		#region PAUSE
		case GameState.PAUSE:
		break;
		#endregion

		#region MULTI_ROUND_INTI
		// Runs again every frame until something else changes _gameState. Theme items are hidden
		// first so a new round starts without decorations.
		case GameState.MULTI_ROUND_INTI:
		DisappearItems();
		InitMultiplayer();
		break;
		#endregion

		#region ROUND_INTI
		case GameState.ROUND_INTI:
			DisappearItems();
			InitRound();
		break;
		#endregion

		#region MOVE_INTI
		// Marks that play has begun, which lets the time limit in WAIT_FOR_INPUT end the game. The
		// profile's first-move timestamp is written only when it is still empty.
		case GameState.MOVE_INTI:
			_isFirstInputReceived = true;
			// First Move: set timestamp for statistic
			if (string.IsNullOrEmpty(_appMgr.SelectedUserProfile.FirstMoveGameTimestamp))
			{
				_appMgr.SelectedUserProfile.FirstMoveGameTimestamp = GetCurrentTimestamp();
			}
			
			// Waits for both the merge and the flip to report done, then clears both flags so
			// AddNumberAnim starts just once for this move.
			if (_mergeEnd && _flipEnd){
				StartCoroutine(AddNumberAnim());
				_mergeEnd = false;
				_flipEnd = false;
			}
		break;
		#endregion

		#region WAIT_FOR_INPUT
		case GameState.WAIT_FOR_INPUT:
			//timing update for every frame
			if (_isFirstInputReceived && _playTimeLimit > 0 && _GameDuration > _playTimeLimit)
			{
				// The time limit counts only after the first input, so a player who has not moved
				// cannot run out of time.
				PrepareGameOver();
			}

			// Only presses are accepted in this state; drags are handled once a move is active.
			DetectInput (AllowedInput.PressOnly);

			if (Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
			
			// Clears the save flag here, while the game is idle waiting for input.
			if (_BoolServiceSave) 
				_BoolServiceSave = false;
		break;
		#endregion

		#region MOVE_ACTIVE
		case GameState.MOVE_ACTIVE:
			// While a flip is being started, the first touch's position is passed to OnSelectFlip
			// every frame.
			switch(_inputState){
				case InputState.EndDragging:
				break;
				case InputState.StartFlip:
					Touch touch1 = Input.GetTouch(0);
					OnSelectFlip(touch1.position);
				break;
			}
		break;
		#endregion

		#region MOVE_END
		case GameState.MOVE_END:
		break;
		#endregion

		#region END
		// The game-over coroutine is started once, guarded by _setGameOver. After that, each
		// released touch is checked against the on-screen buttons.
		case GameState.END:
			if (_setGameOver)
			{
				StartCoroutine(SetGameOverCoroutine());
				
				_setGameOver = false;
			}

			if (Input.touchCount > 0){
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Ended){
					ButtonSwitch(Input.GetTouch(0).position);
				}
			}

			if (Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
		break;
		#endregion
		
		#region REPORT
		case GameState.REPORT:
			
		break;
		#endregion

		#region TUTORIAL
		case GameState.TUTORIAL:
			// Tutorial sub-machine. It mirrors the main INIT, MOVE_INTI and MOVE_ACTIVE steps, but
			// the tutorial's scripted steps decide what comes next.
			switch(_tutorialState){
				
				#region Inti
				case TutorialState.TUTORIAL_INTI:
					switch(_tutorialNumber){
						
						#region TUTORIAL_ONE
						case TutorialNumber.ONE:
							// _initTutorial makes the tutorial setup coroutine start only once per
							// entry into TUTORIAL_INTI.
							if (_initTutorial){
								DisappearItems();
								StartCoroutine(InitTutorial());
								_initTutorial = false;
							}
						break;
						#endregion
						
						#region TUTORIAL_BATTLE_ONE
						case TutorialNumber.BATTLE_ONE:
							if (_initTutorial){
								DisappearItems();
								StartCoroutine(InitBattleTutorial());
								_initTutorial = false;
							}
						break;
						#endregion
					} 
				break;
				#endregion
				
				#region Tutorial Move Init
				// Same hand-off as MOVE_INTI: the next number is added once both the merge and the
				// flip have finished.
				case TutorialState.TUTORIAL_MOVE_INTI:
					if (_mergeEnd && _flipEnd){
						StartCoroutine(AddNumberAnim());
						_mergeEnd = false;
						_flipEnd = false;
					}
				break;
				#endregion
				
				#region Tutorial Move Active
				case TutorialState.TUTORIAL_MOVE_ACTIVE:
					switch(_inputState){
						case InputState.EndDragging:
						break;
						case InputState.StartFlip:
						Touch touch1 = Input.GetTouch(0);
						OnSelectFlip(touch1.position);
						break;
					}
				break;
				#endregion
				
				#region Tutorial Wait For Input
				case TutorialState.TUTORIAL_WAIT_FOR_INPUT:
					// Reacts to input for the current _tutorialNumber step.
					TutorialWaitForInput();
				break;
				#endregion
			}
		break;
		#endregion
		}
		
		// Debug key: restarts the tutorial from step ONE, whatever the current state.
		if (Input.GetKeyDown(KeyCode.T))
		{
			_initTutorial = true;
			_gameState = GameState.TUTORIAL;
			_tutorialNumber = TutorialNumber.ONE;
			_tutorialState = TutorialState.TUTORIAL_INTI;
		}

		// Debug keys while N is held. N+2 hides every theme item. N+1 reveals items one by one.
		if (Input.GetKey(KeyCode.N))
		{
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				DisappearItems();
			}
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				// With 6 items, five presses show entries 0 to 4. The sixth press resets the
				// index, hides all items and shows only the base item.
				if(_testTemeItemIndex < _dynThemeItems.Length-1){
					StartCoroutine(AppearItem(_dynThemeItems[_testTemeItemIndex++], 0.5f));
				}else{
					_testTemeItemIndex = 0;
					DisappearItems();
					StartCoroutine(AppearItem(_dynThemeItems[_dynThemeItems.Length-1], 0.5f));
				}
			}
		}

		// make btn adapt dynamic length text
		_leaderboardBtn.localPosition = new Vector3(_scoreTransform.GetComponent<TextMesh>().text.Length / 1.5f + _scoreTransform.localPosition.x + 0.85f, 
			_leaderboardBtn.localPosition.y, 
			_leaderboardBtn.localPosition.z);
	}

	//////////////////////////////////////////////////////////////////////
	// User Define Method
	//////////////////////////////////////////////////////////////////////
	
	public override void ButtonSwitch(Vector3 inputPos){
		// The ray from the camera through the touch point reaches 15 units. The hit collider's
		// GameObject name selects the action.
		RaycastHit hit;
		
		if (Physics.Raycast(Camera.main.ScreenPointToRay(inputPos), out hit, 15f)){
			Collider	screenSwitchTarget = hit.collider;
			switch(screenSwitchTarget.name){
			case "Footer":
				AdsControl.Instance.ShowBanner();
				break;
			// Moves the footer so its bottom edge sits on the bottom of the screen: its y is half
			// its height minus half the screen height. This keeps the banner visible in the
			// capture.
			case "Share":
				// show footer banner while screenshot
				_footer.localPosition = new Vector3(_footer.localPosition.x,
                    _footer.localScale.y / 2f - _dynScreenFullHeight / 2f,
                    _footer.localPosition.z);

				StartCoroutine(_ringShare.ScreenCapture());

				shareEnable = true;
				break;
			// Pausing is ignored after game over. The current game and tutorial states are passed
			// on so the pause menu can restore them.
			case "Menu":
				if(!_dynIsGameOver){
					_pauseMenu.PauseGame(_gameState, _tutorialState);
					_gameState = GameState.PAUSE;
				}
				break;
			case "Leaderboard":
				Debug.Log("Leaderboard");
				_leaderboard.ShowLeaderboard();
				break;
			case "score_txt":
				break;
			// Hides the new-game button, turns the main input collider back on and starts a fresh
			// round of the current mode.
			case "GameOverNewGameDetect":
				_gameOverNewGameDetect.gameObject.SetActive(false);

				_inputDetector.GetComponent<BoxCollider>().enabled = true;

				if(_isMultiplayer){
					_gameState = GameState.MULTI_ROUND_INTI;
				}else{
					_gameState = GameState.ROUND_INTI;
				}
				break;
				
				#region TUTORIAL
			// Closes the tutorial's last panel and returns to the game saved before the tutorial.
			case "TutorialEndPlane":
				_tutorialItem.TutorialEndPlaneOn(false);
				ResumeSavedGame();
				break;
				#endregion
			}
		}
	}

	/// <summary>
	/// Redraws both rings from the value lists. Empty slots (-1) keep the text "-1" at alpha 0, so
	/// they stay invisible. maxIndex tracks the largest value on either ring, for the theme.
	/// </summary>
	public override void DisplayItem(){
		int maxIndex = 0;

		for(int i=0; i<_numOfDivision; i++){
			if(_dynExternalIntList[i] == -1){
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().text = "-1";
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			}else{
				string numAtT = _dynExternalIntList[i].ToString();
				SetNumberScale(true, numAtT, i);
				if(maxIndex < _dynExternalIntList[i])
					maxIndex = _dynExternalIntList[i];
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().text = numAtT;
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			}

			if(_dynInternalIntList[i] == -1){
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().text = "-1";
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			}else{
				string numAtN = _dynInternalIntList[i].ToString();
				SetNumberScale(false, numAtN, i);
				if(maxIndex < _dynInternalIntList[i])
					maxIndex = _dynInternalIntList[i];
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().text = numAtN;
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			}
		}

		// Theme level is the whole-number log2 of the largest value. For example, a largest value
		// of 128 gives level 7, which shows entries 0 to 2 plus the base item.
		int curLevel = (int)Mathf.Log(maxIndex, 2);
		if(HasTheme){
			StartCoroutine(AppearItem(_dynThemeItems[_dynThemeItems.Length-1], 0.5f));
			if(curLevel > 4){
				for(int j=0; j<=(curLevel-5); j++){
					StartCoroutine(AppearItem(_dynThemeItems[j], 0.5f));
				}
			}
		}
	}

	/// <summary>
	/// Redraws a stored ring state. PreMoveState holds 16 values: 0 to 7 for the external ring and
	/// 8 to 15 for the internal ring. Here 0, not -1, marks an empty slot, and the loop is fixed at
	/// 8 slots.
	/// </summary>
	public override void DisplayRingState(RingState ringState){

		ResetIndicator(ringState.PreMergeIn);

		for(int i=0; i<8; i++){
			if(ringState.PreMoveState[i] == 0){
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().text = "-1";
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			}else{
				string numAtT = ringState.PreMoveState[i].ToString();
				SetNumberScale(true, numAtT, i);
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().text = numAtT;
				_externalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			}

			if(ringState.PreMoveState[i+8] == 0){
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().text = "-1";
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			}else{
				string numAtN = ringState.PreMoveState[i+8].ToString();
				SetNumberScale(false, numAtN, i);
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().text = numAtN;
				_internalItemList[i].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			}
		}
	}

	/// <summary>
	/// Starts a 1-second wobble on every theme item, unless a wobble is already running. Inactive
	/// items end their coroutine at once.
	/// </summary>
	public override void MoveBGItem(){
		if(HasTheme && !_dynThemeItemsMoving){
			for(int i=0; i<_dynThemeItems.Length; i++){
				StartCoroutine(movingItem(_dynThemeItems[i], 1f));
			}
		}
	}

	/// <summary>
	/// Starts the merge animation; everything else in the merge sequence happens inside MergeAnim.
	/// </summary>
	public override void MergeFunction(float timeLimit){
		StartCoroutine(MergeAnim(timeLimit));
	}

	/// <summary>
	/// In the tutorial, the merge is delayed first. Step FOUR shows a 3-second hint in Chinese or
	/// English; other steps wait timeLimit.
	/// </summary>
	IEnumerator MergeAnim(float timeLimit){
		if(_gameState == GameState.TUTORIAL){

			switch(_tutorialNumber){
			case TutorialNumber.FOUR:
				
				if(Application.systemLanguage == SystemLanguage.Chinese){
					_tutorialItem.StringPopUp(true, 1, _stringFlipMergeZH, new Vector3(0.3f, 0.8f, -0.5f), new Vector3(0.8f, 0.8f, 1f), 3f);
				}else{
					_tutorialItem.StringPopUp(true, 1, _stringFlipMergeEN, new Vector3(0.3f, 0.8f, -0.5f), new Vector3(0.8f, 0.8f, 1f), 3f);
				}
				float popUpTimer = 0f;
				while(popUpTimer < 3){
					yield return 0;
					popUpTimer += Time.deltaTime;
				}
				break;
			default:
				float elapsedTime = 0f;
				while(elapsedTime < timeLimit){
					yield return 0;
					elapsedTime += Time.deltaTime;
				}
				break;
			
			}
			

		}
		// The ring being merged from slides its values toward the other ring. When
		// _dynIndicatorInner is true the external values slide; otherwise the internal ones do.
		for(int i=0; i<_dynMergeIndexList.Count; i++){
			int changeIndex = _dynMergeIndexList[i];
			if(_dynIndicatorInner){
				MergeTranslateAnimAt(true, changeIndex, _dynExternalIntList[changeIndex], timeLimit);
			}else{
				MergeTranslateAnimAt(false, changeIndex, _dynInternalIntList[changeIndex], timeLimit);
			}
		}

		// Holds until the slide has run for timeLimit before the values are combined.
		float counter = 0f;
		while(counter < timeLimit){
			yield return 0;
			counter += Time.deltaTime;
		}

		_tutorialItem.SetIndicatingStop();

		if(_gameState != GameState.TUTORIAL){
			StartCoroutine(IndicatorAnim(2f));
		}else{
			StartCoroutine(IndicatorAnim(2f));
		}

		// Values are read from the receiving ring only after Merge(false). The receiving ring is
		// the internal one when _dynIndicatorInner is true.
		Merge(false);

		for(int i=0; i<_dynMergeIndexList.Count; i++){
			int changeIndex = _dynMergeIndexList[i];
			int _num;
			int _index;
			if(_dynIndicatorInner){
				//External Rot
				_num = _dynInternalIntList[changeIndex];
				// Level of the merged value, for example 64 gives 6, which reveals theme entry 1.
				_index = (int)Mathf.Log(_dynInternalIntList[changeIndex], 2);
			}else{
				//Internal Rot
				_num = _dynExternalIntList[changeIndex];
				_index = (int)Mathf.Log(_dynExternalIntList[changeIndex], 2);
			}
			MergeAnimAt(!_dynIndicatorInner, changeIndex, _num);

			if(HasTheme && _index > 4){
				StartCoroutine(AppearItem(_dynThemeItems[_index-5], 0.5f));
			}
		}

		// Triggers the score animation once per merge, however many slots merged.
		_scoreImageTransform.GetComponent<Animator>().SetTrigger("merge");

		// Outside the tutorial, play moves on to MOVE_INTI, where the add step waits for _flipEnd
		// too. In the tutorial, step ONE first holds a merge pop-up for 4 seconds.
		if(_gameState != GameState.TUTORIAL){
			_mergeEnd = true;
			_gameState = GameState.MOVE_INTI;
		}else{

			switch(_tutorialNumber){
			case TutorialNumber.ONE:
				_tutorialItem.ItemPopUp(false, 6, _itemMerge, new Vector3(0.9f, 0.04f, 0f), new Vector3(0.64f, -0.64f, 1f), 4f);
				float timer = 0f;
				while(timer < 4){
					yield return 0;
					timer += Time.deltaTime;
				}
				break;
			}
			_mergeEnd = true;
			_tutorialState = TutorialState.TUTORIAL_MOVE_INTI;

		}
	
		// The direction is switched only after all waits, so the next merge goes the other way.
		// Code that reads _dynIndicatorInner while this coroutine runs still sees the old
		// direction.
		_dynIndicatorInner = !_dynIndicatorInner;
	}

	/// <summary>
	/// Hides the resting value by writing "-1", puts the "anim" copy back at the slot origin at
	/// full alpha, and passes it to ItemTranslate. The end offset is (0,-1.5,0) on the external
	/// ring and (0,1.65,0) on the internal ring, both in the slot's local space.
	/// </summary>
	public override void MergeTranslateAnimAt(bool external, int index, int number, float timeLimit){
		if(external){//External Ring
			//To fix the text size
			SetNumberScale(true, number.ToString(), index);

			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().color = _numberColor;
			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().text = "-1";
			_externalItemList[index].FindChild("anim").localPosition = Vector3.zero;
			_externalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = new Color(_numberColor.r, _numberColor.g, _numberColor.b, 1f);
			_externalItemList[index].FindChild("anim").GetComponent<TextMesh>().text = number.ToString();

			StartCoroutine(ItemTranslate(_externalItemList[index].FindChild("anim"), Vector3.zero, new Vector3(0,-1.5f,0), timeLimit));
		}else{//Internal Ring
			//To fix the text size
			SetNumberScale(false, number.ToString(), index);

			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().color = _numberColor;
			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().text = "-1";
			_internalItemList[index].FindChild("anim").localPosition = Vector3.zero;
			_internalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = new Color(_numberColor.r, _numberColor.g, _numberColor.b, 1f);
			_internalItemList[index].FindChild("anim").GetComponent<TextMesh>().text = number.ToString();

			StartCoroutine(ItemTranslate(_internalItemList[index].FindChild("anim"), Vector3.zero, new Vector3(0,1.65f,0), timeLimit));
		}
	}

	/// <summary>
	/// A flip uses the same sliding copy as a merge.
	/// </summary>
	public override void FlipTranslateAnimAt(bool external, int index, int number, float timeLimit){
		//External And Internal Flip Translate Animation Same As Merge Anim
		MergeTranslateAnimAt(external, index, number, timeLimit);
	}

	/// <summary>
	/// Writes the merged value on the receiving ring with the "merge" animator trigger. It also
	/// resets the colour of the other ring's "anim" copy at the same index, which is the copy that
	/// slid over.
	/// </summary>
	public override void MergeAnimAt(bool external, int index, int number){
		if(external){
			SetNumberScale(true, number.ToString(), index);

			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
			_externalItemList[index].FindChild("number").GetComponent<Animator>().SetTrigger("merge");

			_internalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = _numberColor;
		}else{
			SetNumberScale(false, number.ToString(), index);
			
			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
			_internalItemList[index].FindChild("number").GetComponent<Animator>().SetTrigger("merge");

			_externalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = _numberColor;
		}
	}

	/// <summary>
	/// Three cases after a flip. Exchanged slots are redrawn on both rings. Slots moved inward or
	/// outward are redrawn only on the ring they landed on. Values are read from the lists, which
	/// must already hold the result of the flip.
	/// </summary>
	public override void SetFlipItems(){
		for(int i=0; i<_dynFlipExchangeIndexList.Count; i++){
			int changeIndex = _dynFlipExchangeIndexList[i];
			SetItem(true, changeIndex, _dynExternalIntList[changeIndex]);
			SetItem(false, changeIndex, _dynInternalIntList[changeIndex]);
		}

		for(int i=0; i<_dynFlipIntToExtIndexList.Count; i++){
			int changeIndex = _dynFlipIntToExtIndexList[i];
			SetItem(true, changeIndex, _dynExternalIntList[changeIndex]);
		}

		for(int i=0; i<_dynFlipExtToIntIndexList.Count; i++){
			int changeIndex = _dynFlipExtToIntIndexList[i];
			SetItem(false, changeIndex, _dynInternalIntList[changeIndex]);
		}
	}

	/// <summary>
	/// Redraws one slot at full alpha with no animator trigger, and resets the colour of the
	/// opposite ring's "anim" copy at that index.
	/// </summary>
	public override void SetItem(bool external, int index, int number){
		if(external){
			SetNumberScale(true, number.ToString(), index);

			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);

			_internalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = _numberColor;
		}else{
			SetNumberScale(false, number.ToString(), index);

			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			
			_externalItemList[index].FindChild("anim").GetComponent<TextMesh>().color = _numberColor;
		}
	}

	/// <summary>
	/// Scripted number placement for each tutorial step. Each step writes the value into the ring
	/// list, drops that slot from the matching order list, and then sets the next _tutorialNumber
	/// and TUTORIAL_WAIT_FOR_INPUT.
	/// </summary>
	public override IEnumerator AddNumberTutorial(){//Add Number Tutorial
		switch(_tutorialNumber){
		case TutorialNumber.ONE:

			float timer = 0f;
			while(timer < 1f){yield return 0; timer += Time.deltaTime;}

			// Step ONE waits 1 s, shows the add pop-up for 6 s, places a 2 at external slot 1,
			// then waits 4 s for the hand hint and 3 s more. Input is accepted about 8 s after the
			// step starts.
			_tutorialItem.ItemPopUp(true, 1, _itemAdd, new Vector3(-0.92f, -0.34f, 0f), new Vector3(0.91f, 0.91f, 1f), 6f);

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2;
			_dynExternalOrderList.Remove(1);

			timer = 0f;
			while(timer < 4f){yield return 0; timer += Time.deltaTime;}

			_tutorialItem.HandClockwise(false);

			timer = 0f;
			while(timer < 3f){yield return 0; timer += Time.deltaTime;}

			_tutorialNumber = TutorialNumber.TWO;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			break;

		case TutorialNumber.TWO:
			float stepTwoTimer = 0f;
			while(stepTwoTimer < 0.5f){yield return 0; stepTwoTimer += Time.deltaTime;}

			AddNumberAnimAt(true, 7, 2);
			_dynExternalIntList[7] = 2;
			_dynExternalOrderList.Remove(7);

			stepTwoTimer = 0f;
			while(stepTwoTimer < 1f){yield return 0; stepTwoTimer += Time.deltaTime;}

			_tutorialNumber = TutorialNumber.THREE;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			_tutorialItem.FlipLightOn();

			break;

		case TutorialNumber.THREE:
			float stepThreeTimer = 0f;
			while(stepThreeTimer < 1f){yield return 0; stepThreeTimer += Time.deltaTime;}

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2;
			_dynExternalOrderList.Remove(1);
			
			_tutorialNumber = TutorialNumber.FOUR;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			_tutorialItem.FlipLightOn();
			break;

		case TutorialNumber.FOUR:
			float counter = 0f;
			while(counter < 1f){yield return 0;  counter += Time.deltaTime;}
			
			float timeLimit = 5f;

			// The four pop-ups start 0.5 s apart with lifetimes of 5, 4.5, 4 and 3.5 s, so all of
			// them end about 5 s after the first appears.
			for(int i=0; i<4; i++){
				_tutorialItem.ObjectPopUp(i, timeLimit);
				timeLimit -= 0.5f;
				counter = 0;
				while(counter < 0.5f){yield return 0; counter += Time.deltaTime;}
			}

			counter = 0;
			while(counter < 3){yield return 0; counter += Time.deltaTime;}

			// Three seconds after the last pop-up starts, the end panel is shown. Its
			// "TutorialEndPlane" collider leads back to the saved game through ButtonSwitch.
			_tutorialItem.TutorialEndPlaneOn(true);

			_tutorialNumber = TutorialNumber.END;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
			break;
		
		case TutorialNumber.BATTLE_ONE:
			float battleOneTimer = 0f;
			while(battleOneTimer < 0.5f){yield return 0; battleOneTimer += Time.deltaTime;}

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2;
			_dynExternalOrderList.Remove(1);

			if(_isMultiplayer){
				// In multiplayer, each battle step turns the board to face the other player.
				TurnPlaneFlip();
			}

			//tutorial hints reset
			_tutorialItem.ObjectPopUp(5, 3f);
			float hintTimer = 0f;
			while(hintTimer < 3){yield return 0; hintTimer += Time.deltaTime;}
			_tutorialItem.ObjectPopUp(6, 3f);
			hintTimer = 0f;
			while(hintTimer < 3){yield return 0; hintTimer += Time.deltaTime;}
			_tutorialItem.ObjectPopUp(7, 3f);
			hintTimer = 0f;
			while(hintTimer < 3){yield return 0; hintTimer += Time.deltaTime;}
			_tutorialItem.HandClockwise(false);

			hintTimer = 0f;
			while(hintTimer < 3f){yield return 0; hintTimer += Time.deltaTime;}
			
			_tutorialNumber = TutorialNumber.BATTLE_TWO;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
			break;

		case TutorialNumber.BATTLE_TWO:
			float battleTwoTimer = 0f;
			while(battleTwoTimer < 0.5f){yield return 0; battleTwoTimer += Time.deltaTime;}

			AddNumberAnimAt(true, 7, 2);
			_dynExternalIntList[7] = 2;
			_dynExternalOrderList.Remove(7);

			if(_isMultiplayer){
				TurnPlaneFlip();
			}
			
			_tutorialNumber = TutorialNumber.BATTLE_THREE;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			_tutorialItem.FlipLightOn();
			break;

		case TutorialNumber.BATTLE_THREE:
			float battleThreeTimer = 0f;
			while(battleThreeTimer < 0.5f){yield return 0; battleThreeTimer += Time.deltaTime;}

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2;
			_dynExternalOrderList.Remove(1);
			
			if(_isMultiplayer){
				TurnPlaneFlip();
			}
			
			_tutorialNumber = TutorialNumber.BATTLE_FOUR;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			_tutorialItem.FlipLightOn();
			break;

		case TutorialNumber.BATTLE_FOUR:
			// The final battle step places a 4 on internal slot 2 right away, with no opening
			// delay.
			AddNumberAnimAt(false, 2, 4);
			_dynInternalIntList[2] = 4;
			_dynInternalOrderList.Remove(2);
			
			if(_isMultiplayer){
				TurnPlaneFlip();
			}
			
			float battleFourTimer = 0f;
			while(battleFourTimer < 1.5f){yield return 0; battleFourTimer += Time.deltaTime;}

			_tutorialItem.TutorialEndPlaneOn(true);
			
			_tutorialNumber = TutorialNumber.END;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
			break;
		}
	}

	/// <summary>
	/// Rebuilds both rings. Ring rotation is cleared and old slots are destroyed. Unity removes
	/// them at the end of the frame, but the lists are cleared now.
	/// </summary>
	public override void InitItem(){
		_externalRing.localEulerAngles = Vector3.zero;
		_internalRing.localEulerAngles = Vector3.zero;

		for(int i=0; i<_externalItemList.Count; i++){
			Destroy(_externalItemList[i].gameObject);
		}
		for(int i=0; i<_internalItemList.Count; i++){
			Destroy(_internalItemList[i].gameObject);
		}
		_externalItemList.Clear();
		_internalItemList.Clear();

		for(int i=0; i<_numOfDivision; i++){
			// Slot i sits on a circle at angle i*_dynAnglePerDivison, with a z rotation of minus
			// that angle. Its first child's text starts at alpha 0, so new slots begin
			// empty-looking.
			Transform tmp = CreateTransform(_externalItemTransform, "item_" + i, _externalItemGameObject.transform, _externalItemTransformScale, RandomCircle(Vector3.zero, _externalItemPosRadius, i*_dynAnglePerDivison), new Vector3(0,0,-i*_dynAnglePerDivison));
			tmp.GetChild(0).GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			_externalItemList.Add(tmp);

			tmp = CreateTransform(_internalItemTransform, "item_" + i, _internalItemGameObject.transform, _internalItemTransformScale, RandomCircle(Vector3.zero, _internalItemPosRadius, i*_dynAnglePerDivison), new Vector3(0,0,-i*_dynAnglePerDivison));
			tmp.GetChild(0).GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,0f);
			_internalItemList.Add(tmp);
		}
	}

	//Set Number Scale is changing the scale of the object.
	//So that, the number is fitting in the object.
	public float _firstSize = 1f;
	/// <summary>
	/// Horizontal scale for three-digit numbers.
	/// </summary>
	public float _secondSize = 0.65f;
	/// <summary>
	/// Horizontal scale for numbers of four or more characters.
	/// </summary>
	public float _thirdSize = 0.58f;
	/// <summary>
	/// Only the x scale of the slot changes, squeezing longer numbers to fit. For example, "8" and
	/// "64" use _firstSize, "128" uses _secondSize and "1024" uses _thirdSize.
	/// </summary>
	void SetNumberScale(bool external, string number, int index){
		if(external){
			if(number.Length <= 2){
				_externalItemList[index].localScale = new Vector3(_firstSize, _externalItemList[index].localScale.y, _externalItemList[index].localScale.z);
			}else if(number.Length == 3){
				_externalItemList[index].localScale = new Vector3(_secondSize, _externalItemList[index].localScale.y, _externalItemList[index].localScale.z);
			}else if(number.Length >= 4){
				_externalItemList[index].localScale = new Vector3(_thirdSize, _externalItemList[index].localScale.y, _externalItemList[index].localScale.z);
			}
		}else{
			if(number.Length <= 2){
				_internalItemList[index].localScale = new Vector3(_firstSize, _internalItemList[index].localScale.y, _internalItemList[index].localScale.z);
			}else if(number.Length == 3){
				_internalItemList[index].localScale = new Vector3(_secondSize, _internalItemList[index].localScale.y, _internalItemList[index].localScale.z);
			}else if(number.Length >= 4){
				_internalItemList[index].localScale = new Vector3(_thirdSize, _internalItemList[index].localScale.y, _internalItemList[index].localScale.z);
			}
		}
	}

	#region Themes
	/// <summary>
	/// Sets the busy flag first, and clears it right away for an inactive item. The wobble has six
	/// equal phases of timeLimit/6 around z: out to +5 degrees, back, to -5, back, to +5 and back.
	/// With 1 s, each phase lasts about 0.17 s.
	/// </summary>
	IEnumerator movingItem(Transform item, float timeLimit){
		_dynThemeItemsMoving = true;
		if(!item.gameObject.activeSelf){
			_dynThemeItemsMoving = false;
			yield break;
		}
			
		Vector3 origin = Vector3.zero;
		Vector3 anticlockwise = new Vector3(origin.x, origin.y, origin.z+5f);
		Vector3 clockwise = new Vector3(origin.x, origin.y, origin.z-5f);

		float timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(origin, anticlockwise, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(anticlockwise, origin, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(origin, clockwise, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(clockwise, origin, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(origin, anticlockwise, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		timer = 0f;
		while(timer < timeLimit/6){
			item.localEulerAngles = Vector3.Lerp(anticlockwise, origin, timer/(timeLimit/6));
			yield return 0;
			timer += Time.deltaTime;
		}

		// Snaps to zero at the end, because the last interpolation step stops short of 1. Any
		// earlier rotation on the item is replaced.
		item.localEulerAngles = origin;

		_dynThemeItemsMoving = false;
	}

	/// <summary>
	/// Items that are already active are left alone, so repeated calls from DisplayItem and
	/// MergeAnim do not restart the grow. Otherwise the item grows from zero to its saved scale
	/// over timeLimit.
	/// </summary>
	IEnumerator AppearItem(Transform item, float timeLimit){
		if(item.gameObject.activeSelf)
			yield break;

		Vector3 originScale = item.localScale;
		item.localScale = Vector3.zero;
		item.gameObject.SetActive(true);
		float timer = 0f;
		while(timer < timeLimit){
			item.localScale = Vector3.Lerp(Vector3.zero, originScale, timer/timeLimit);
			yield return 0;
			timer += Time.deltaTime;
		}
		item.localScale = originScale;
	}

	/// <summary>
	/// Deactivates every theme item, so a later AppearItem grows each one in again.
	/// </summary>
	void DisappearItems(){
		if(HasTheme){
			for(int i=0; i<_dynThemeItems.Length; i++){
				_dynThemeItems[i].gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region Add Number
	/// <summary>
	/// Scale is set before the text, so the "add" animation starts with the number already sized
	/// for its digit count.
	/// </summary>
	public override void AddNumberAnimAt(bool external, int index, int number){
		SetNumberScale(external, number.ToString(), index);

		if(external){
			_externalItemList[index].FindChild("number").GetComponent<Animator>().SetTrigger("add");
			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			_externalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
		}else{
			_internalItemList[index].FindChild("number").GetComponent<Animator>().SetTrigger("add");
			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().color = new Color(_numberColor.r,_numberColor.g,_numberColor.b,1f);
			_internalItemList[index].FindChild("number").GetComponent<TextMesh>().text = number.ToString();
		}
	}
	#endregion
}
