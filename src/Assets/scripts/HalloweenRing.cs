/*
 * Drives the Halloween variant of a two-ring merge game: every frame, Update advances a state
 * machine inherited from RingBase, running round setup, input, move animation, game over,
 * achievement, win and a scripted tutorial. Moves play as chains of coroutines. ScareAnim waits,
 * then either jumps to the win state or runs MergeAnim. MergeAnim calls Merge, sets _mergeEnd and
 * returns to MOVE_INTI, where Update starts AddNumberAnim once _flipEnd is also set. Every item
 * number n picks animator triggers by its base-2 exponent. _currentHighest tracks the largest
 * number seen and chooses the achievement picture at game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveNo.Curious.Leaderboard;
using VelveNo.Curious.Ring;
using VelveNo.Curious;

public class HalloweenRing : RingBase {
	/// <summary>
	/// Indexed by log2(_currentHighest) - 1, so entry 0 is shown when the highest number is 2.
	/// </summary>
	public Texture[] _achievementTextures;
	public Texture[] _achievementTexturesForPad;
	public Transform _achievementPlane;

	public bool _restart;

	/// <summary>
	/// Largest item number seen since the last round or tutorial init, where it is reset to 0;
	/// raised by DisplayItem and MergeAnim.
	/// </summary>
	public int _currentHighest;

	public bool _resetFeedback;

	/// <summary>
	/// Set by ScareAnim when any merged external value equals 2048; it decides between the win
	/// state and the merge animation.
	/// </summary>
	public bool _isWinGame;
	public Transform _winGame;

	/// <summary>
	/// Re-placed and re-scaled every frame to follow the width of the score text.
	/// </summary>
	public Transform _particleSystem;

	/// <summary>
	/// Prefabs handed to the tutorial popups in MergeAnim and AddNumberTutorial.
	/// </summary>
	public Transform _itemCandyMerge;
	public Transform _itemCandyAdd;
	public Transform _itemBoyMerge;
	public Transform _itemGhostMerge;

	public override void Start() {
		base.Start();
		// World position of the top-right screen corner, so the corner anchors follow the screen's
		// aspect ratio.
		Vector2 UpperScreen = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
		// If the corner's x is 3, the top-left anchor goes to 1.65 and the top-right anchor to
		// 2.1.
		_topLeftTransform.localPosition = new Vector3 (4.65f - UpperScreen.x, _topLeftTransform.localPosition.y, _topLeftTransform.localPosition.z);
		_topRightTransform.localPosition = new Vector3 (UpperScreen.x - 0.9f, _topRightTransform.localPosition.y, _topRightTransform.localPosition.z);
	}

	public override void Update() {
		base.Update();
		// Once the connect status is ordered past Connect_Success, the whole state machine is
		// skipped for that frame.
		if (_appMgr._facebook.FBStatus > FacebookConnectStatus.Connect_Success) return;

		// Set by the Share button in ButtonSwitch; the screenshot is taken on a later frame, after
		// ScreenCapture has started. This check sits before the time-scale check, so it also runs
		// while time is stopped.
		if (shareEnable) {
			_ringShare.ScreenShot();
			shareEnable = false;
		}

		// While time is stopped, no state advances and the layout code at the end of Update does
		// not run.
		if (Time.timeScale == 0) return;

		switch (_gameState) {
		case GameState.FEEDBACK:
			_gameState = GameState.INIT;
			break;
		case GameState.INIT:
			// Waits until the feedback view is hidden before loading saved data.
			if (_feedback.IsShown) return;

			Load();
			// A saved game that had already ended starts a fresh round instead of being resumed.
			if (_dynIsGameOver) {
				if (_isMultiplayer) {
					_gameState = GameState.MULTI_ROUND_INTI;
				} else {
					_gameState = GameState.ROUND_INTI;
				}
			} else {
				if (!_isTutorialShown) {
					StartTutorial();
				} else {
					ResetIndicator(_dynIndicatorInner);
					DisplayItem();
					if (_isMultiplayer) {
						DisplayMulitplayer();
					}
					_gameState = GameState.WAIT_FOR_INPUT;
					_responseTime = 0;
					_recordRT = false;
				}
			}
			break;

		case GameState.PAUSE:
			break;

		case GameState.MULTI_ROUND_INTI:
			_currentHighest = 0;
			InitMultiplayer();
			break;
		case GameState.ROUND_INTI:
			_currentHighest = 0;
			InitRound();
			break;

		case GameState.MOVE_INTI:
			// Both the merge and the flip chains must report completion. Resetting the flags makes
			// AddNumberAnim start only once per move.
			if (_mergeEnd && _flipEnd) {
				StartCoroutine(AddNumberAnim());
				_mergeEnd = false;
				_flipEnd = false;
			}
			break;
		case GameState.WAIT_FOR_INPUT:
			DetectInput(AllowedInput.All);
			HitAnimDetect();
			// Escape is also the key Unity reports for the Android back button.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
			if (_BoolServiceSave) {
				_BoolServiceSave = false;
			}
			break;
		case GameState.MOVE_ACTIVE:
			switch (_inputState) {
			case InputState.EndDragging:
				break;
			case InputState.StartFlip:
				// A flip is driven by the position of the first touch.
				Touch touch = Input.GetTouch (0);
				OnSelectFlip (touch.position);
				break;
			}
			break;
		case GameState.MOVE_END:
			break;

		case GameState.END:
			// Cleared right after starting, so the game-over coroutine runs once per game over.
			if (_setGameOver) {
				StartCoroutine(SetGameOverCoroutine());
				_setGameOver = false;
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
			break;

		case GameState.ACHIEVEMENT:
			if (_dynIsGameOver) {
				// After a game over, a released touch is routed to ButtonSwitch, where the
				// achievement plane starts a new round.
				if (Input.touchCount > 0) {
					Touch touch = Input.GetTouch(0);
					if (touch.phase == TouchPhase.Ended) {
						ButtonSwitch(Input.GetTouch(0).position);
					}
				}
			}
			break;

		case GameState.WIN:
			// The win screen's timing in WinGame depends on this timer growing each frame.
			gameOverTimerIncrease();
			WinGame();
			break;


		case GameState.TUTORIAL:
			switch (_tutorialState) {
			case TutorialState.TUTORIAL_INTI:
				switch (_tutorialNumber) {
				case TutorialNumber.ONE:
					// _initTutorial acts as a one-shot latch, so InitTutorial is not restarted on
					// every frame of the init state.
					if (_initTutorial) {
						_currentHighest = 0;
						StartCoroutine(InitTutorial());
						_initTutorial = false;
					}
					break;
				}
				break;

			case TutorialState.TUTORIAL_MOVE_INTI:
				Debug.Log("_mergeEnd = " + _mergeEnd);
				Debug.Log("_flipEnd = " + _flipEnd);
				if(_mergeEnd && _flipEnd) {
					StartCoroutine(AddNumberAnim());
					_mergeEnd = false;
					_flipEnd = false;
				}
				break;

			case TutorialState.TUTORIAL_MOVE_ACTIVE:
				switch (_inputState) {
				case InputState.EndDragging:
					break;
				case InputState.StartFlip:
					OnSelectFlip(Input.GetTouch(0).position);
					break;
				}
				break;

			case TutorialState.TUTORIAL_WAIT_FOR_INPUT:
				TutorialWaitForInput();
				break;
			}
			break;
		}

		// Centers the particles on the score text, assuming the text starts at its local x, and
		// makes them 1/2.5 of its rendered width.
		_particleSystem.localPosition = new Vector3(_scoreTransform.localPosition.x + _scoreTransform.GetComponent<TextMesh>().renderer.bounds.size.x / 2f, _particleSystem.localPosition.y, _particleSystem.localPosition.z);
		_particleSystem.localScale = new Vector3(_scoreTransform.GetComponent<TextMesh>().renderer.bounds.size.x / 2.5f, _particleSystem.localScale.y, _particleSystem.localScale.z);

		// Pressing T restarts the tutorial at step one, whatever the current state.
		if (Input.GetKeyDown (KeyCode.T)) {
			_initTutorial = true;
			_gameState = GameState.TUTORIAL;
			_tutorialNumber = TutorialNumber.ONE;
			_tutorialState = TutorialState.TUTORIAL_INTI;
		}

		// Places the leaderboard button by character count: a 4-character score puts it 4/1.5 +
		// 0.85, about 3.52 units, right of the score.
		_leaderboardBtn.localPosition = new Vector3(_scoreTransform.GetComponent<TextMesh>().text.Length / 1.5f + _scoreTransform.localPosition.x + 0.85f, _leaderboardBtn.localPosition.y, _leaderboardBtn.localPosition.z);
	}

	/// <summary>
	/// Redraws every occupied slot of both rings from the number lists, where -1 marks an empty
	/// slot, and raises _currentHighest along the way.
	/// </summary>
	public override void DisplayItem() {
		for (int i = 0; i < _numOfDivision; i++) {
			if (_dynExternalIntList[i] == -1) {
			}
			else{
				if(_currentHighest < _dynExternalIntList[i]) {
					_currentHighest = _dynExternalIntList[i];
				}
				SetItemDef(true, i, _dynExternalIntList[i]);
			}


			if (_dynInternalIntList[i] == -1) {
				continue;
			}
			else {
				if(_currentHighest < _dynInternalIntList[i]) {
					_currentHighest = _dynInternalIntList[i];
				}
				SetItemDef(false, i, _dynInternalIntList[i]);
			}
		}
	}

	/// <summary>
	/// Redraws from a saved ring state. PreMoveState holds 16 entries, external slots 0-7 followed
	/// by internal slots 8-15, and 0 marks an empty slot.
	/// </summary>
	public override void DisplayRingState(RingState ringState) {
		ResetIndicator(ringState.PreMergeIn);
		for (int i = 0; i < 8; i++) {
			if (ringState.PreMoveState[i] == 0) {
			} else {
				Debug.LogError("external: " + i);
				SetItemDef(true, i, ringState.PreMoveState[i]);
			}
			if (ringState.PreMoveState[i+8] == 0) {
			} else {
				Debug.LogError("internal: " + i);
				SetItemDef(false, i, ringState.PreMoveState[i+8]);
			}
		}
	}

	/// <summary>
	/// Only the first touch, and only in the frame it begins, plays a hit reaction.
	/// </summary>
	void HitAnimDetect() {
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				HitAnim(Input.GetTouch(0).position);
			}
		}
	}

	protected void HitAnim(Vector3 inputPos) {
		RaycastHit hit;
		// A mask with one bit set, so the raycast only reports colliders on that single layer.
		int layerMask = 256;
		if (Physics.Raycast (Camera.main.ScreenPointToRay (inputPos), out hit, 15f, layerMask)) {
			Collider hitInfo = hit.collider;
			// Plays the "hit" trigger on the Animator of whatever collider the ray reached within
			// 15 units.
			hitInfo.gameObject.GetComponent<Animator>().SetTrigger("hit");
		}
	}

	public override void MoveBGItem() {
	}

	public override void MergeFunction(float timeLimit) {
		StartCoroutine(ScareAnim(timeLimit));
	}

	/// <summary>
	/// First step of a merge: both rings' moving images play the scare animation for each merged
	/// index, chosen by the external number. After a wait, it either continues to MergeAnim or
	/// switches to the win state.
	/// </summary>
	IEnumerator ScareAnim(float timeLimit) {
		_isWinGame = false;
		for (int i = 0; i < _dynMergeIndexList.Count; i++) {
			int index = _dynMergeIndexList[i];
			SetAnimItemScare(index, _dynExternalIntList[index]);
			// The check reads the external value before Merge runs, so it is the value at the
			// merge index that triggers the win.
			if(_dynExternalIntList[index] == 2048) {
				_isWinGame = true;
			}
		}

		if(_gameState == GameState.TUTORIAL) {
			switch(_tutorialNumber) {
			case TutorialNumber.FOUR:
				// Tutorial step four shows its text popup and waits a fixed 3 seconds in place of
				// timeLimit.
				if(Application.systemLanguage == SystemLanguage.Chinese) {
					_tutorialItem.StringPopUp(true, 1, _stringFlipMergeZH, new Vector3(0.3f, 0.8f, -0.5f), new Vector3(0.8f, 0.8f, 1f), 3f);
				}
				else {
					_tutorialItem.StringPopUp(true, 1, _stringFlipMergeEN, new Vector3(0.3f, 0.8f, -0.5f), new Vector3(0.8f, 0.8f, 1f), 3f);
				}
				float timer = 0f;
				while (timer < 3f) {
					yield return 0;
					timer += Time.deltaTime;
				}
				break;
			default:
				timer = 0f;
				while (timer < timeLimit) {
					yield return 0;
					timer += Time.deltaTime;
				}
				break;
			}
		}
		else {
			float timer = 0f;
			while (timer < timeLimit) {
				yield return 0;
				timer += Time.deltaTime;
			}
		}
		if (!_isWinGame) {
			StartCoroutine(MergeAnim(0.2f));
		}
		else {
			// Resetting the timer starts the win screen's 5-second display in WinGame.
			_gameOverTimer = 0;
			_gameState = GameState.WIN;
		}
	}

	/// <summary>
	/// Slides the moving images of the merging ring toward the other ring, then calls Merge and
	/// plays the result on the receiving ring. Finally it hands control back to MOVE_INTI, or to
	/// the tutorial's move state.
	/// </summary>
	IEnumerator MergeAnim(float timeLimit) {
		for (int i = 0; i < _dynMergeIndexList.Count; i++) {
			int index = _dynMergeIndexList[i];
			// _dynIndicatorInner picks the direction: external images move to y -0.9 and internal
			// images to y 1 over timeLimit.
			if (_dynIndicatorInner) {
				StartCoroutine(ItemTranslate (_externalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, -0.9f, 0), timeLimit));
			} else {
				StartCoroutine(ItemTranslate (_internalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, 1f, 0), timeLimit));
		
			}
		}

		float timer = 0f;
		while (timer < timeLimit) {
			yield return 0;
			timer += Time.deltaTime;
		}

		if(_gameState != GameState.TUTORIAL) {
			// The indicator animation runs for 1 second in play and 2 seconds in the tutorial.
			StartCoroutine(IndicatorAnim(1f));
		}
		else {
			StartCoroutine(IndicatorAnim(2f));
		}

		// The loop below reads the number lists after this call, so each index shows its
		// post-merge number.
		Merge(false);

		for (int i = 0; i < _dynMergeIndexList.Count; i++) {
			int index = _dynMergeIndexList[i];
			int number;
			if (_dynIndicatorInner) {
				if (_currentHighest < _dynInternalIntList[index]) {
					_currentHighest = _dynInternalIntList[index];
				}
				number = _dynInternalIntList[index];
			} else {
				if (_currentHighest < _dynExternalIntList[index]) {
					_currentHighest = _dynExternalIntList[index];
				}
				number = _dynExternalIntList[index];
			}
			// The receiving ring is the opposite of the one that slid, so the "eat" animation
			// plays there.
			MergeAnimAt(!_dynIndicatorInner, index, number);
		}

		_scoreImageTransform.GetComponent<Animator>().SetTrigger("merge");

		if (_gameState != GameState.TUTORIAL) {
			// With _mergeEnd set, Update's MOVE_INTI case starts AddNumberAnim as soon as _flipEnd
			// is also set.
			_mergeEnd = true;
			_gameState = GameState.MOVE_INTI;
		} else {
			switch (_tutorialNumber) {
			case TutorialNumber.ONE:
				// Tutorial step one shows the merge explanation and holds the chain for 4 seconds
				// before the merge is marked complete.
				_tutorialItem.ItemPopUp(false, 6, _itemCandyMerge, new Vector3(-0.85f, -0.35f, 0f), new Vector3(0.78f, -0.78f, 1f), 4f);
				timer = 0f;
				while (timer < 4f) {
					yield return 0;
					timer += Time.deltaTime;
				}
				break;

			}

			_mergeEnd = true;
			_tutorialState = TutorialState.TUTORIAL_MOVE_INTI;
		}
		// The side flips after every merge, so the next merge slides the other ring.
		_dynIndicatorInner = !_dynIndicatorInner;
	}

	public override void MergeTranslateAnimAt(bool external, int index, int number, float timeLimit) {
		StartCoroutine(MergeTranslate(external, index, number, timeLimit));
	}

	public override void FlipTranslateAnimAt(bool external, int index, int number, float timeLimit) {
		if (external) {
			SetItemIdle(true, index);
			// Number 4 gives exponent 2, so the trigger is "def_2".
			int exponent = (int)Mathf.Log(number, 2);
			// The still image goes idle, and the moving child shows the number and slides 0.8
			// toward the other ring.
			_externalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("def_" + exponent);
			StartCoroutine(ItemTranslate (_externalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, -0.8f, 0), timeLimit));
		} else {
			SetItemIdle(false, index);
			int exponent = (int)Mathf.Log(number, 2);
			_internalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("def_" + exponent);
			StartCoroutine(ItemTranslate (_internalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, 0.8f, 0), timeLimit));
		}
	}

	/// <summary>
	/// Both rings' moving images return to idle. The receiving ring's still image plays "eat_" plus
	/// the exponent and gets its collider back.
	/// </summary>
	public override void MergeAnimAt(bool external, int index, int number) {
		int exponent = (int)Mathf.Log(number, 2);

		if (!external) {
			_internalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_externalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_internalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("eat_" + exponent);
			_internalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		} else {
			_internalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_externalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_externalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("eat_" + exponent);
			_externalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		}
	}

	/// <summary>
	/// Splits timeLimit into a 5/9 scare phase and a 4/9 slide: with 0.9 seconds, it waits 0.5 and
	/// then slides over 0.4.
	/// </summary>
	public IEnumerator MergeTranslate(bool external, int index, int number, float timeLimit) {
		SetAnimItemScare(index, number);

		float timer = 0f;
		while (timer < timeLimit * 5f / 9f) {
			yield return 0;
			timer += Time.deltaTime;
		}

		if (external) {
			StartCoroutine(ItemTranslate (_externalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, -0.9f, 0), timeLimit * 4f / 9f));
		}
		else {
			StartCoroutine(ItemTranslate (_internalItemList[index].FindChild("anim"), Vector3.zero, new Vector3 (0, 1f, 0), timeLimit * 4f / 9f));
		}
	}

	/// <summary>
	/// Resets both moving images to their rest position so the next slide starts from zero. Both
	/// still images go idle with their colliders off, so the raycasts cannot hit them during the
	/// animation.
	/// </summary>
	public void SetAnimItemScare(int index, int number) {
		int exponent = (int)Mathf.Log(number, 2);
		_externalItemList[index].FindChild("anim").localPosition = Vector3.zero;
		_externalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("scare_" + exponent);
		_internalItemList[index].FindChild("anim").localPosition = Vector3.zero;
		_internalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("scare_" + exponent);
		SetItemIdle(true, index);
		SetItemIdle(false, index);

	}

	public void SetItemIdle(bool external, int index) {
		if (external) {
			_externalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_externalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = false;
		} else {
			_internalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("idle");
			_internalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Shows the still image for a number and enables its collider. Every caller in this class
	/// passes a number that is a power of two.
	/// </summary>
	public void SetItemDef(bool external, int index, int number) {
		if (external) {
			int exponent = (int)Mathf.Log(number, 2);
			_externalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("def_" + exponent);
			_externalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		} else {
			int exponent = (int)Mathf.Log(number, 2);
			_internalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("def_" + exponent);
			_internalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		}
	}

	public void SetAnimItemIdle(bool external, int index) {
		if (external) {
			_externalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
		} else {
			_internalItemList[index].FindChild("anim").FindChild("img").GetComponent<Animator>().SetTrigger("idle");
		}
	}

	/// <summary>
	/// Refreshes every slot touched by a flip. Exchanged slots redraw both rings, while one-way
	/// moves redraw only the ring that received the number.
	/// </summary>
	public override void SetFlipItems() {
		for (int i = 0; i < _dynFlipExchangeIndexList.Count; i++) {
			int index = _dynFlipExchangeIndexList[i];
			int internalNumber = _dynInternalIntList[index];
			int externalNumber = _dynExternalIntList[index];
			SetItem(true, index, externalNumber);
			SetItem(false, index, internalNumber);
		}
		for (int i = 0; i < _dynFlipIntToExtIndexList.Count; i++) {
			int index = _dynFlipIntToExtIndexList[i];
			int externalNumber = _dynExternalIntList[index];
			SetItem(true, index, externalNumber);
		}
		for (int i = 0; i < _dynFlipExtToIntIndexList.Count; i++) {
			int index = _dynFlipExtToIntIndexList[i];
			int internalNumber = _dynInternalIntList[index];
			SetItem(false, index, internalNumber);
		}
	}

	/// <summary>
	/// Stops the moving image on the opposite ring at the same index before showing the number on
	/// this ring.
	/// </summary>
	public override void SetItem(bool external, int index, int number) {
		// external item
		if (external) {
			SetAnimItemIdle(false, index);
			SetItemDef(true, index, number);
		// internal item
		} else {
			SetAnimItemIdle(true, index);
			SetItemDef(false, index, number);
		}
	}

	/// <summary>
	/// Scripted number placement for each tutorial step, with steps advancing from ONE through FOUR
	/// to END. Every step ends in the wait-for-input state, so the player's move triggers the next
	/// step.
	/// </summary>
	public override IEnumerator AddNumberTutorial() {

		switch (_tutorialNumber) {
		case TutorialNumber.ONE:
			float timer = 0f;
			while (timer < 1f) {
				yield return 0;
				timer += Time.deltaTime;
			}
			
			_tutorialItem.ItemPopUp(true, 1, _itemCandyAdd, new Vector3(-0.92f, -0.34f, 0f), new Vector3(0.91f, 0.91f, 1f), 6f);

			/* ***回傳參數補充說明***
			 * 對應參數：
			 * 第一:是否外環item；第二:index、第三:number；第四:位置；第五:大小、第六:displayTime
			 */

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2;
			_dynExternalOrderList.Remove(1);

			/* ***呼叫AddNumberAnimAt時，仍需處理相對應的賦值動作***
			 * 補充說明：item更新後，需進行(Refresh相對應資料)
			 * 對應參數：
			 * 第一:是否外環item；第二:index；第三:number(更新後被賦值的新number)
			 */

			timer = 0f;
			while (timer < 6f) {
				yield return 0;
				timer += Time.deltaTime;
			}

			// After the 6-second popup, the hand gesture is shown for 3 seconds before step two
			// begins.
			_tutorialItem.HandClockwise(false);

			timer = 0f;
			while (timer < 3f) {
				yield return 0;
				timer += Time.deltaTime;
			}
			
			_tutorialNumber = TutorialNumber.TWO;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			break;

		case TutorialNumber.TWO:
			timer = 0f;
			while (timer < 0.5f) {
				yield return 0;
				timer += Time.deltaTime;
			}

			AddNumberAnimAt(true, 7, 2);
			_dynExternalIntList[7] = 2;
			_dynExternalOrderList.Remove(7);
			
			/* ***呼叫AddNumberAnimAt時，仍需處理相對應的賦值動作***
			 * 補充說明：item更新後，需進行(Refresh相對應資料)
			 * 對應參數：
			 * 第一:是否外環item；第二:index；第三:number(更新後被賦值的新number)
			 */

			timer = 0f;
			while (timer < 1f) {
				yield return 0;
				timer += Time.deltaTime;
			}

			_tutorialNumber = TutorialNumber.THREE;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			// Steps two and three light up the flip control, prompting a flip as the next move.
			_tutorialItem.FlipLightOn();

			break;

		case TutorialNumber.THREE:
			timer = 0f;
			while (timer < 1f) {
				yield return 0;
				timer += Time.deltaTime;
			}

			AddNumberAnimAt(true, 1, 2);
			_dynExternalIntList[1] = 2; 
			_dynExternalOrderList.Remove(1);
			 
			/* ***呼叫AddNumberAnimAt時，仍需處理相對應的賦值動作***
			 * 補充說明：item更新後，需進行(Refresh相對應資料)
			 * 對應參數：
			 * 第一:是否外環item；第二:index；第三:number(更新後被賦值的新number)
			 */

			_tutorialNumber = TutorialNumber.FOUR;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			_tutorialItem.FlipLightOn();

			break;
		
		case TutorialNumber.FOUR:
			timer = 0f;
			while(timer < 1f) {
				yield return 0;
				timer += Time.deltaTime;
			}

			// Staggers the popups so all of them close together. With 4 objects, the limits are 5,
			// 4.5, 4 and 3.5 seconds, started 0.5 seconds apart, so each ends 5 seconds after the
			// first.
			float timeLimit = (_tutorialItem.PopupObject.Length * 0.5f) + 3f;
			for (int i = 0; i < _tutorialItem.PopupObject.Length; i++) {
				_tutorialItem.ObjectPopUp(i, timeLimit);
				timeLimit -= 0.5f;
				timer = 0f;
				while(timer < 0.5f) {
					yield return 0;
					timer += Time.deltaTime;
				}
			}

			timer = 0;
			while (timer < 3f) {
				yield return 0;
				timer += Time.deltaTime;
			}
			// The end plane is handled by ButtonSwitch, where touching it resumes the saved game.
			_tutorialItem.TutorialEndPlaneOn(true);
			_tutorialNumber = TutorialNumber.END;
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;

			break;
		}

	}

	/// <summary>
	/// Shows the win overlay for the first 5 seconds of _gameOverTimer. After that, it shows the
	/// new-game detector and routes released touches to ButtonSwitch.
	/// </summary>
	protected void WinGame() {
		if (_gameOverTimer <= 5f) {
			_winGame.gameObject.SetActive(true);
			_gameOverPlane.gameObject.SetActive(true);
		} else {
			_winGame.gameObject.SetActive(false);
			_gameOverPlane.gameObject.SetActive(false);
			_gameOverNewGameDetect.gameObject.SetActive(true);
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Ended) {
					ButtonSwitch(Input.GetTouch(0).position);
				}
			}
		}
	}

	/// <summary>
	/// Frame-driven form of the game-over sequence: the overlay stays while _gameOverTimer is at
	/// most 1.5, then the achievement screen opens.
	/// </summary>
	public override void SetGameOver() {
		if(_gameOverTimer <= 1.5f) {
			_gameOver.gameObject.SetActive(true);
			_gameOverPlane.gameObject.SetActive(true);
		}
		else {
			_gameOver.gameObject.SetActive(false);
			_gameOverPlane.gameObject.SetActive(false);
			StartCoroutine(DisplayAchievement());
			_gameState = GameState.ACHIEVEMENT;
		}
	}

	/// <summary>
	/// Coroutine form of the same sequence, timed with its own local counter instead of
	/// _gameOverTimer.
	/// </summary>
	public override IEnumerator SetGameOverCoroutine() {
		_gameOver.gameObject.SetActive(true);
		_gameOverPlane.gameObject.SetActive(true);
		float time = 0f;
		while (time < 1.5f) {
			yield return 0;
			time += Time.deltaTime;
		}
		_gameOver.gameObject.SetActive(false);
		_gameOverPlane.gameObject.SetActive(false);
		StartCoroutine(DisplayAchievement());
		_gameState = GameState.ACHIEVEMENT;
	}

	IEnumerator DisplayAchievement() {
		_footer.gameObject.SetActive(false);
		_achievementPlane.gameObject.SetActive(true);
		// A highest number of 8 gives 3, which selects texture index 2.
		int achievement = (int)Mathf.Log(_currentHighest, 2);
		// Tablets use their own texture set, indexed the same way.
		if (IsTablet()) {
			_achievementPlane.renderer.material.mainTexture = _achievementTexturesForPad[achievement - 1];
		} else {
			_achievementPlane.renderer.material.mainTexture = _achievementTextures[achievement - 1];
		}
		float time = 0f;
		while (time < 2f) {
			yield return 0;
			time += Time.deltaTime;
		}
	}

	/// <summary>
	/// Casts a ray from the released touch with no layer mask and dispatches on the name of the
	/// object it hits.
	/// </summary>
	public override void ButtonSwitch(Vector3 inputPos) {
		RaycastHit hit;
		if (Physics.Raycast (Camera.main.ScreenPointToRay (inputPos), out hit, 15f)) {
			Collider hitInfo = hit.collider;
			switch(hitInfo.gameObject.name) {
			case "Footer":
				AdsControl.Instance.ShowBanner();
				break;
			case "Share":
				// Moves the footer so its lower edge meets the screen bottom: with scale y 1 and
				// full height 10, y becomes -4.5.
				_footer.localPosition = new Vector3(_footer.localPosition.x, _footer.localScale.y / 2f - _dynScreenFullHeight / 2f, _footer.localPosition.z);
				StartCoroutine(_ringShare.ScreenCapture());
				shareEnable = true;
				break;
			case "Menu":
				if (!_dynIsGameOver) {
					// Hands the current game and tutorial states to the pause menu before
					// switching to PAUSE.
					_pauseMenu.PauseGame(_gameState, _tutorialState);
					_gameState = GameState.PAUSE;
				}
				break;
			case "Leaderboard":
	Debug.Log("Leaderboard");
				_leaderboard.ShowLeaderboard();
				break;
			case "AchievementPlane":
				// Leaves the achievement screen, restores the footer and the input collider, and
				// starts a new round.
				_dynIsGameOver = false;
				_footer.gameObject.SetActive(true);
				_achievementPlane.gameObject.SetActive(false);
				_inputDetector.GetComponent<BoxCollider>().enabled = true;
				if (_isMultiplayer) {
					_gameState = GameState.MULTI_ROUND_INTI;
				} else {
					_gameState = GameState.ROUND_INTI;
				}
				break;

			case "score_txt":
				break;
			case "GameOverNewGameDetect":
				_gameOverNewGameDetect.gameObject.SetActive(false);
				_inputDetector.GetComponent<BoxCollider>().enabled = true;
				if (_isMultiplayer) {
					_gameState = GameState.MULTI_ROUND_INTI;
				} else {
					_gameState = GameState.ROUND_INTI;
				}
				break;
            
			case "TutorialEndPlane":
				_tutorialItem.TutorialEndPlaneOn(false);

				ResumeSavedGame();
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds both rings from scratch: it zeroes their rotation, destroys the old items and
	/// creates _numOfDivision items per ring. Both lists are cleared at once, so later lookups by
	/// index only see the new items.
	/// </summary>
	public override void InitItem() {
			_externalRing.localEulerAngles = Vector3.zero;
			_internalRing.localEulerAngles = Vector3.zero;

			for (int i = 0; i < _externalItemList.Count; i++) {
					Destroy(_externalItemList[i].gameObject);
			}
			for (int i = 0; i < _internalItemList.Count; i++) {
					Destroy(_internalItemList[i].gameObject);
			}

			_externalItemList.Clear();
			_internalItemList.Clear();

			for (int i = 0; i < _numOfDivision; i++) {
				// Item i sits at angle i * _dynAnglePerDivison on its ring's radius and is rotated
				// by the negative of that angle; with 45 per division, item 3 sits at 135 and is
				// rotated by -135.
				Transform tmp = CreateTransform(_externalItemTransform, "item_" + i, _externalItemGameObject.transform, _externalItemTransformScale, RandomCircle(Vector3.zero, _externalItemPosRadius, i * _dynAnglePerDivison), new Vector3(0f, 0f, -i * _dynAnglePerDivison));
				_externalItemList.Add (tmp);

				tmp = CreateTransform(_internalItemTransform, "item_" + i, _internalItemGameObject.transform, _internalItemTransformScale, RandomCircle(Vector3.zero, _internalItemPosRadius, i * _dynAnglePerDivison), new Vector3(0f, 0f, -i * _dynAnglePerDivison));
				_internalItemList.Add (tmp);
			}
	}

	/// <summary>
	/// Plays the "add_" animation for the new number's exponent and enables its collider. The
	/// number lists are not changed here.
	/// </summary>
	public override void AddNumberAnimAt(bool external, int index, int number) {
		if (external) {
			int exponent = (int)Mathf.Log(number, 2);
			_externalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("add_" + exponent);
			_externalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		} else {
			int exponent = (int)Mathf.Log(number, 2);
			 _internalItemList[index].FindChild("img").GetComponent<Animator>().SetTrigger("add_" + exponent);
			_internalItemList[index].FindChild("img").GetComponent<BoxCollider>().enabled = true;
		}
	}
}
