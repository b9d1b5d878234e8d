/*
 * Runs a two-ring number puzzle in which the outer and inner ring each have _numOfDivision slots
 * (8 by default). Each slot holds a number, or -1 when empty, and the player either turns one ring
 * by dragging or flips three slot pairs between the rings; equal pairs merge, and then a 2 or a 4
 * is added to a free slot. Turns go from DetectInput and StartInput into OneStepDragging and
 * EndDrag, and flips go from OnSelectFlip into FlipAnim, OffFlip and Flip. Both paths hand any
 * merge to MergeFunction and otherwise set MOVE_INTI; AddNumberAnim then adds the number, pushes a
 * RingState to the move inspector and saves the profile. All of this shares public fields: the int
 * lists hold each slot's number, the order lists queue the free slots, and _gameState,
 * _tutorialState and _inputState decide what each frame may do. The empty virtual methods at the
 * end are the display hooks that subclasses fill in, and ReplayRingState replays saved RingStates
 * through those same hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveNo.Curious.Framework;
using VelveNo.Curious.Ring;
using TALVEFEN.Ring; 

/// <summary>
/// Base MonoBehaviour for the ring game screen. It holds the board model, input handling, move
/// animations, saving and loading, multiplayer turns and tutorial sequencing, and it leaves item
/// visuals to subclasses through its virtual hooks.
/// </summary>
public class RingBase : MonoBehaviour
{
	#region Properties
	/// <summary>
	/// Hidden in Start when _testing is false, so the auto-play controls only appear in testing
	/// builds.
	/// </summary>
	public GameObject _autoPlayButtons;	
	
	// Bg Data Saver
	public RingBgSaver _bgSaver;     
    /// <summary>
    /// Set when the app is paused. On resume the background saver is restarted only if this flag
    /// was set and the saver exists.
    /// </summary>
    public bool _isPaused = false;
	
	// Additional
	public float PlayTimeLimit{
		get { return _playTimeLimit; }
		set { _playTimeLimit = value; }
	}
	/// <summary>
	/// Reassigned from RingAppManager.Instance in Start, on pause and resume, and in OnDestroy, so
	/// each of those paths reads the current singleton.
	/// </summary>
	public RingAppManager _appMgr;
	public Feedback _feedback;
	public string lastResponse = string.Empty;
	public RingMenu _pauseMenu;
	public Camera _gameCamera;
	public Vector3 _camOrigin;
	/// <summary>
	/// Read once in Start. True enables the report's high-level attributes; false disables them and
	/// hides _autoPlayButtons.
	/// </summary>
	public bool _testing= true;
	/// <summary>
	/// Reset to false by InitRound and InitMultiplayer at the start of each game.
	/// </summary>
	public bool _isFirstInputReceived= false;
	
	// share
	public Transform _shareTransform;
    /// <summary>
    /// When the Share button is tapped, ButtonSwitch starts its ScreenCapture coroutine, and Update
    /// calls ScreenShot on the next frame through shareEnable.
    /// </summary>
    public RingShare _ringShare;
	public FacebookFunction FBlastResponse;
	
	/// <summary>
	/// One-frame flag. ButtonSwitch sets it on Share, and Update takes the screenshot and clears
	/// it, so the capture happens once per tap.
	/// </summary>
	public bool shareEnable = false;
	public bool _fbResultCheck = false;
	
	// Dynamic - General	
	public int _numOfDivision = 8;
	public Transform _externalRing;
	public Transform _internalRing;
	/// <summary>
	/// -1 is the default limit. It is persisted by Save and restored by Load.
	/// </summary>
	public float _playTimeLimit = -1;
	
	// Dynamic - ItemList and bg
	public GameObject _externalItemGameObject;
	public Transform _externalItemTransform;
	public float _externalItemPosRadius;
	public Vector3 _externalItemTransformScale = Vector3.zero;
	
	public GameObject _internalItemGameObject;
	public Transform _internalItemTransform;
	public float _internalItemPosRadius;
	public Vector3 _internalItemTransformScale = Vector3.zero;
	
	/// <summary>
	/// Display items per slot. ResetItemList and ReplayRingState rotate these lists one position
	/// per turn so they stay aligned with _dynExternalIntList and _dynInternalIntList.
	/// </summary>
	public List<Transform> _externalItemList;
	public List<Transform> _internalItemList;
	
	// Dynamic - Dragging
	public float _dynScreenFullWidth;
	public float _dynScreenFullHeight;
	public float _dynSense;
	/// <summary>
	/// Multiplied by the visible world width in Start to give _dynSense; with a width of 5.625 and
	/// 0.5 this is 2.8125.
	/// </summary>
	public float _sensitivity = 0.5f;
	/// <summary>
	/// Overwritten in Start with 360 / _numOfDivision, so with 8 slots each step of a ring turn is
	/// 45 degrees.
	/// </summary>
	public float _dynAnglePerDivison = 45f;
	
	/// <summary>
	/// Screen position where the drag began. OneStepDragging measures the rotation from the vector
	/// between this point and the ring centre.
	/// </summary>
	public Vector2 _dynStartDragInputPos;
	/// <summary>
	/// Slot index each ring showed when the drag began, found by rounding its z angle to the
	/// nearest division. ResetIntList compares it with the index after the turn.
	/// </summary>
	public int _dynStartDragExtIndex;
	public int _dynStartDragIntIndex;
	/// <summary>
	/// Slot index after a turn, computed in ResetIntList from the ring's final angle.
	/// </summary>
	public int _dynExtCurrentIndex;
	public int _dynIntCurrentIndex;
	
	/// <summary>
	/// Start angles snapped to whole divisions (index times 45 at 8 slots). Both the drag clamp and
	/// the EndDrag target are measured from these.
	/// </summary>
	public float _dynStartDragExtAngle;
	public float _dynStartDragIntAngle;
	/// <summary>
	/// Number of slot positions a ring moved, from 0 to _numOfDivision - 1. ResetIntList rotates
	/// the int list by it and ResetOrderList shifts the free-slot indices by it.
	/// </summary>
	public int _dynExtIndexChange;
	public int _dynIntIndexChange;
	public float _dynStartDragInputAngle;
	public float _dynDifferenceX;
	public float _dynDifferenceY;
	public float _dynLarger;
	/// <summary>
	/// Step chosen for a turn: -1 is one division clockwise, +1 one division anticlockwise, 0 no
	/// turn. OneStepDragging or AutoTurn sets it and EndDrag reads it.
	/// </summary>
	public float _dynAngleChange;
	/// <summary>
	/// Signed angle in degrees between the drag-start vector and the current pointer vector;
	/// positive means anticlockwise.
	/// </summary>
	public float _dynAngleDifferent;
	public float _dynMousePosAngle;
	public bool _dynDetectMousePosAngle;
	public Vector2 _dynDraggingMousePos;
	/// <summary>
	/// Snapped start angle of the ring being turned plus _dynAngleDifferent, so the ring follows
	/// the finger while dragging.
	/// </summary>
	public float _dynRingDifferentAngleSum;
	public bool _flipClockwise = true;
	
	/// <summary>
	/// Input phase. NoInput can move to Dragging or StartFlip, then to EndDragging or OffFlip while
	/// a move animates, and back to NoInput when the move finishes; DetectInput only starts new
	/// input from NoInput.
	/// </summary>
	public InputState _inputState;
	public Transform _inputDetector;
	public Transform _flipButton;
	/// <summary>
	/// Both are set true when a move's turn or flip and its merge handling are done. The base class
	/// only sets them; MergeFunction implementations and callers of the state machine read them.
	/// </summary>
	public bool _mergeEnd = false;
	public bool _flipEnd = false;
	/// <summary>
	/// Last committed move. It is stored in the next RingState and decides which item list
	/// ResetItemList rotates.
	/// </summary>
	public RingMove _ringMove = RingMove.NONE;
	public string _stringFlipMergeEN;
	/// <summary>
	/// Text for the flip-direction popup in tutorial step FOUR, in English or Chinese depending on
	/// Application.systemLanguage.
	/// </summary>
	public string _stringFlipDirEN;
	public string _stringFlipMergeZH;
	public string _stringFlipDirZH;
	/// <summary>
	/// Tutorial helper that provides the indicating animations, the flip light and the hand and
	/// plane popups used throughout the tutorial branches.
	/// </summary>
	public TutorialItem _tutorialItem;
	public TutorialState _tutorialState;
	public TutorialNumber _tutorialNumber;
	/// <summary>
	/// Persisted as HelpShown. ResumeSavedGame starts a fresh round instead of loading when it is
	/// false, and InitRound and InitMultiplayer set it true.
	/// </summary>
	public bool _isTutorialShown = false;
	public bool _isBattleTutorialShown = false;
	/// <summary>
	/// Set true by StartTutorial and StartBattleTutorial.
	/// </summary>
	public bool _initTutorial = true;
	
	// Dynamic - otherMovements
	public MoveInspector _moveInspector;  
	
	// Dynamic - Footer
	public Transform _footer;
	/// <summary>
	/// World point reached by offsetting the screen centre by the banner's pixel size. SetupFooter
	/// derives _bannerPos and the footer position from its y.
	/// </summary>
	public Vector3 _bannerSize = new Vector3(0, 0, 0);
	public Vector3 _footerPos;
	public Vector3 _bannerPos = new Vector3(0, 0, 0);
	/// <summary>
	/// Footer scale factors used by SetupFooter; _footerLocalScaleX is a divisor there, so it must
	/// be non-zero for a finite footer x.
	/// </summary>
	public float _footerLocalScaleX;
	public float _footerLocalScaleY;
	public Transform _displayTransform;
	public Transform _scoreTransform;
	public Transform _scoreImageTransform;
	public Transform _topLeftTransform;
	public Transform _topRightTransform;
	public Transform _lowerLeftTransform;
	public Transform _gameOver;
	public Transform _gameOverPlane;
	/// <summary>
	/// Full-screen catcher shown after game over. A tap on it goes through ButtonSwitch, which
	/// hides it and starts a new round.
	/// </summary>
	public Transform _gameOverNewGameDetect;
	/// <summary>
	/// Number of banners shown by ShowBannerCountdown. The chain stops once it reaches 3.
	/// </summary>
	public int _bannerCount = 0;
		
	// Dynamic - Multi player
	public bool _isMultiplayer = false;
	/// <summary>
	/// True while player one moves. TurnPlaneFlip toggles it after each added number, and Merge
	/// credits merged points to the player it names.
	/// </summary>
	public bool _playerOneTurn = true;
	/// <summary>
	/// Chooses the multiplayer layout: true moves the turn plane and input detector along y (plane
	/// at ±10, detector at ±6), false moves them along x.
	/// </summary>
	public bool _splitPortrait = true;
	/// <summary>
	/// True covers the waiting player's half with the turn plane; false leaves the plane hidden and
	/// toggles the TurnIndicator children on the score set instead.
	/// </summary>
	public bool _isSplit = true;
	/// <summary>
	/// Per-player totals of merged points. The score labels show them as a signed difference, not
	/// as totals.
	/// </summary>
	public int _playerOneScore = 0;
	public int _playerTwoScore = 0;
	public Transform _scoreSetOne;
	public Transform _scoreSetTwo;
	public Transform _turnPlaneTransform;
	public bool _canOnlineBattle = true;
	
	//virtual properties
	internal bool IsGameOver{
		get { return _dynIsGameOver; }
		set { _dynIsGameOver = value; }
	}
	
	// Dynamic - Merging
	public bool _dynMergeOccur = false;
	/// <summary>
	/// Slot indices where both rings hold the same non-empty number, rebuilt by InitMergeList
	/// before each merge.
	/// </summary>
	public List<int> _dynMergeIndexList;
	
	// Dynamic - Flipping
	public float _dynFlipTimer;
	/// <summary>
	/// Pointer angle around the ring centre in degrees, in (-180, 180] as returned by Atan2.
	/// OnSelectFlip maps it to a flip direction.
	/// </summary>
	public float _dynAngle;
	/// <summary>
	/// The three slot indices the chosen flip direction affects. FlipDirection fills it and
	/// InitFlipList consumes and clears it.
	/// </summary>
	public List<int> _dynFlipIndexList;
	/// <summary>
	/// Flip classification per slot: exchange when both rings hold different numbers,
	/// inner-to-outer when only the inner slot is filled, outer-to-inner when only the outer slot
	/// is filled.
	/// </summary>
	public List<int> _dynFlipExchangeIndexList;
	public List<int> _dynFlipIntToExtIndexList;
	public List<int> _dynFlipExtToIntIndexList;
	/// <summary>
	/// Flip-direction indicator, rotated to 0, -90, -180 or -270 degrees for down, left, up and
	/// right.
	/// </summary>
	public Transform _flipY;
	public Transform _flipArrow;
	/// <summary>
	/// True sets the indicator rotation instantly; false animates it with the YAnim coroutine.
	/// </summary>
	public bool _flipSnap = false;
	/// <summary>
	/// Current flip direction: -1 none, 0 down, 1 left, 2 up, 3 right. OnSelectFlip commits the
	/// move from this value when the pointer is released.
	/// </summary>
	public int _dynFlipState = -1;
	public bool _dynStopFlip = false;
	
	public Transform _flipArrowUp;
	public Transform _flipArrowDown;
	public Transform _flipArrowLeft;
	public Transform _flipArrowRight;
	/// <summary>
	/// Scale passed to the tutorial helper when it pulses a flip arrow.
	/// </summary>
	public Vector3 _arrowScale = new Vector3(2.5f, 3.0f, 1);
	/// <summary>
	/// Set when the pointer leaves the centre during a tutorial flip, so the arrow pulse restarts
	/// once it returns.
	/// </summary>
	public bool _arrowHidden = false;
	
	// Dynamic - Add Number
	public float _dynProb;
	public float _dynAddNumberChooser;
	
	// Dynamic - Game Over
	public bool _dynIsGameOver = false;
	/// <summary>
	/// Set by PrepareGameOver once the game has ended and been saved.
	/// </summary>
	public bool _setGameOver = false;
    /// <summary>
    /// Seconds since game over. PrepareGameOver resets it, gameOverTimerIncrease advances it, and
    /// SetGameOver switches views at 1.5.
    /// </summary>
    public float _gameOverTimer;
    /// <summary>
    /// Overlay shown while ReplayRingState runs.
    /// </summary>
    public GameObject _replayGameObject = null;
    /// <summary>
    /// When false, ReplayRingState stops after the first replayed step and resumes the saved game;
    /// when true it plays the whole range.
    /// </summary>
    public bool _replay = false;
	public bool _cleanPlay = false;
	
	// Dynamic - Auto play
	public Transform _playButton;
	public Transform _pauseButton;
	/// <summary>
	/// Guards the Play button so only one AutoMoveCoroutine chain runs; the Stop button clears it.
	/// </summary>
	public bool _isAutoPlayRun = false;
	/// <summary>
	/// Fixed list of six moves built by AutoMoveSequence and played one per round.
	/// </summary>
	public List<RingMove> _moveSequence;
	
	// Dynamic - Number schema data 
	public int[] _preRingState;
	public RingState _ringState;
	/// <summary>
	/// Slot that received the new number: 0..7 on the outer ring, or the inner index plus 8.
	/// </summary>
	public int _addIndex;
	public int _addNumber;
	/// <summary>
	/// Score parsed from the score TextMesh when a number is added, so that text must always hold
	/// an integer.
	/// </summary>
	public int _stateScore;
	/// <summary>
	/// Set true after every added number.
	/// </summary>
	public bool _BoolServiceSave = false;
	/// <summary>
	/// Flip directions tried and moves made since the last added number, paired index by index with
	/// their response times in _virtualMoveRts. Both lists are copied into the next RingState and
	/// cleared after the number is added.
	/// </summary>
	public List<RingMove> _virtualMoves = new List<RingMove>();
    public List<float> _virtualMoveRts = new List<float>();
	/// <summary>
	/// While false, Update accumulates _virtualMoveRt. Pressing the flip button sets it false,
	/// committing a flip or adding a number sets it true, and EndDrag logs a turn as a virtual move
	/// only while it is false.
	/// </summary>
	public bool _recordVirtualMoveRt = true;
	
	// Dynamic - Indicator
	public bool _dynIndicatorInner = false;
	public Transform _indicatorTransform;
	/// <summary>
	/// Indicator transforms per slot on three radii, built by InitIndicator. Slots 2 and 6 get zero
	/// scale and are skipped by every indicator animation.
	/// </summary>
	public Transform[] _indicatorArr;
	public Transform[] _indicatorArrMid;
	public Transform[] _indicatorArrOut;
	
	/// <summary>
	/// Radii of the inner, middle and outer indicator circles.
	/// </summary>
	public float _indicatorPosRadius1;
	public float _indicatorPosRadius2;
	public float _indicatorPosRadius3;
	public Vector3 _indicatorScale;
	
	// Dynamic - Add number help
	internal GameState gameState
	{
		get { return _gameState; }
		set { _gameState = value; }
	}
	/// <summary>
	/// Main state machine value. Subclasses drive it, and this class moves it between
	/// WAIT_FOR_INPUT, MOVE_ACTIVE, MOVE_INTI, END, REPLAY and the others.
	/// </summary>
	public GameState _gameState;
	/// <summary>
	/// Which ring a drag turns; loaded from the user profile at the start of each round.
	/// </summary>
	public bool _isTurnExternal = false;
	/// <summary>
	/// Number in each slot, indexed by slot from the ring's zero angle, with -1 for empty.
	/// ResetIntList re-indexes them after a turn.
	/// </summary>
	public List<int> _dynExternalIntList;
	public List<int> _dynInternalIntList;
	/// <summary>
	/// Queues of free slot indices per ring. AddNumber fills the head slot, and slots freed by a
	/// merge or flip are appended at the end.
	/// </summary>
	public List<int> _dynExternalOrderList;
	public List<int> _dynInternalOrderList;
	internal bool IsTurnExternal
	{
		get { return _isTurnExternal; }
		set { _isTurnExternal = value; }
	}
	internal Transform InputDetector 
	{ 
		get { return _inputDetector; }
		set { _inputDetector = value; } 
	}
	internal Transform Footer { 
		get { return _footer; }
		set { _footer = value; } 
	}
	internal Vector3 FooterPos 
	{ 
		get { return _footerPos; }
		set { _footerPos = value; } 
	}
	internal Transform ScoreTransform { 
		get { return _scoreTransform; }
		set { _scoreTransform = value; } 
	}
	internal Transform ScoreImageTransform { 
		get { return _scoreImageTransform; }
		set { _scoreImageTransform = value; } 
	}

	internal bool CanOnlineBattle
	{ 
		get { return _canOnlineBattle; }
		set { _canOnlineBattle = value; } 
	}
	internal bool IsMultiplayer
	{ 
		get { return _isMultiplayer; }
		set { _isMultiplayer = value; } 
	}
	internal bool PlayerOneTurn
	{ 
		get { return _playerOneTurn; }
		set { _playerOneTurn = value; } 
	}
	internal bool SplitPortrait
	{ 
		get { return _splitPortrait; }
		set { _splitPortrait = value; } 
	}
	internal bool IsSplit
	{ 
		get { return _isSplit; }
		set { _isSplit = value; } 
	}
	public int PlayerOneScore { 
		get { return _playerOneScore; }
		set { _playerOneScore = value; } 
	}
	public int PlayerTwoScore { 
		get { return _playerTwoScore; }
		set { _playerTwoScore = value; } 
	}
	internal Transform ScoreSetOne { 
		get { return _scoreSetOne; }
		set { _scoreSetOne = value; } 
	}
	internal Transform ScoreSetTwo { 
		get { return _scoreSetTwo; }
		set { _scoreSetTwo = value; } 
	}
	internal Transform TurnPlaneTransform { 
		get { return _turnPlaneTransform; }
		set { _turnPlaneTransform = value; } 
	}
	
	// Dynamic - Game Number schema Save
	public RingReport _ringReport;
	
	/// <summary>
	/// Per-game move counters. InitRound and InitMultiplayer reset them, Save copies them into the
	/// profile and history, and Load restores them.
	/// </summary>
	public int _NumOfRound = 0;
	public int _TurnAntiClockwise = 0;
	public int _TurnClockwise = 0;
	public int _TurnNone = 0;
	public int _OffFlipDown = 0;
	public int _OffFlipLeft = 0;
	public int _OffFlipUp = 0;
	public int _OffFlipRight = 0;
	public int _OffFlipNone = 0;
	public int _NumOfMerge = 0;
	public int _TotalNumOfMove = 0;
	/// <summary>
	/// Seconds of play in the current game, advanced by Update except while paused, in a tutorial
	/// or on the report.
	/// </summary>
	public float _GameDuration = 0;
	/// <summary>
	/// While false, Update accumulates _responseTime. A committed turn or flip sets it true, so the
	/// time stops at the move; AddNumberAnim clears both for the next round.
	/// </summary>
	public bool _recordRT = false;
	public float _responseTime = 0;
	/// <summary>
	/// Time since the last virtual move was logged; it is stored into _virtualMoveRts and reset
	/// each time one is recorded.
	/// </summary>
	public float _virtualMoveRt = 0;

	// Session Game Data
	public int _sTurnAntiClockwise = 0;
	/// <summary>
	/// Session counters behind the summary sent to the analytics agent on pause and destroy. They
	/// are never loaded or saved with the game, so they accumulate across games in one session.
	/// </summary>
	public int _sTurnClockwise = 0;
	public int _sTurnNone = 0;
	public int _sOffFlipDown = 0;
	public int _sOffFlipLeft = 0;
	public int _sOffFlipUp = 0;
	public int _sOffFlipRight = 0;
	public int _sOffFlipNone = 0;
	public int _sNumOfMerge = 0;
	public int _sTotalNumOfMove = 0;
	public float _sessionDuration = 0;
	
	internal TutorialState TutorialState
	{ 
		get { return _tutorialState; }
		set { _tutorialState = value; } 
	}
	
    internal bool isTutorialShown
	{
		get { return _isTutorialShown; }
		set { _isTutorialShown = value; }
	}
	
    internal bool isBattleTutorialShown
	{
		get { return _isBattleTutorialShown; }
		set { _isBattleTutorialShown = value; }
	}
	
	// Leaderboard
	public Transform _leaderboardBtn;
	public Leaderboard<RingUserProfile> _leaderboard;
	#endregion
	/// <summary>
	///  Monobehaviour method.
	///  Below are all monobehaviours' methods and called from 
	///  the separated classes which inherits this RingBase class.
	/// </summary>
	#region Monobehaviour Methods
	public virtual void Start()
	{
		// The background saver is created with 5000 and started before anything else, so auto-save
		// runs during the rest of setup.
		_appMgr = RingAppManager.Instance;
		_bgSaver = new RingBgSaver(5000);
		_bgSaver.StartAutoSave();
		
		// Dynamic - dragging
		_dynScreenFullHeight = Camera.main.orthographicSize * 2.0f; // map height on screen
		_dynScreenFullWidth = _dynScreenFullHeight * Screen.width / Screen.height;
		_dynSense = _dynScreenFullWidth * _sensitivity;
		
		// Inititate the gameState and inputState
		_gameState = GameState.FEEDBACK;
		_inputState = InputState.NoInput;
		_ringMove = RingMove.NONE;
		
		// The analytics agent may be absent, so every use of it is null-checked.
		if(_appMgr.FlurryAgent != null)
		{
			_appMgr.FlurryAgent.StartSession();
			_appMgr.FlurryAgent.LogEvent("Start timer", true);
		}
		// Requires a GameObject tagged "feedback" and a child named "PauseMenu"; without them
		// these lookups throw.
		_feedback = GameObject.FindGameObjectWithTag("feedback").GetComponent<Feedback>(); 
		_pauseMenu = gameObject.transform.FindChild("PauseMenu").GetComponent<RingMenu>();
		_leaderboard = new Leaderboard<RingUserProfile>(_appMgr.DataMgr.SelectedUserProfile);
		
		// Dynamic - General
		_dynAnglePerDivison = 360F/_numOfDivision;
		
		// The lists get capacity only here; the Init calls below fill them. InitIndicator needs
		// _dynAnglePerDivison to be set first, and InitItem is the subclass hook that builds the
		// visual items.
		_dynExternalIntList = new List<int>(_numOfDivision);
		_dynInternalIntList = new List<int>(_numOfDivision);
		_dynExternalOrderList = new List<int>(_numOfDivision);
		_dynInternalOrderList = new List<int>(_numOfDivision);
		
		InitIndicator();
		InitOrderList();
		InitIntList();
		InitItem();
		_gameCamera.enabled = true;
	   
		// In testing mode the report shows its high-level attributes; otherwise the auto-play
		// buttons are hidden as well.
		if(_testing){
			_ringReport.SetEnableHighLevelAttribute(true);
		}else{
			_ringReport.SetEnableHighLevelAttribute(false);
			_autoPlayButtons.SetActive(false);
		}
		// SetupFooter uses the screen sizes computed above, so it must come after them.
		SetupFooter();
		StartCoroutine(ShowBannerCountdown());
	}
	
	public virtual void Update()
	{
		// The whole frame is skipped while the social connection status is past Connect_Success in
		// enum order.
		if(_appMgr._facebook.FBStatus > FacebookConnectStatus.Connect_Success)
		{
			return;
		}
		// The screenshot runs one frame after ButtonSwitch started ScreenCapture and moved the
		// footer.
		if(shareEnable)
		{
			_ringShare.ScreenShot();
			shareEnable = false;
		}
		// No timers advance while time is frozen, during a tutorial or on the report.
		if(Time.timeScale == 0)return;
		if(_gameState == GameState.TUTORIAL) return;
		if(_gameState == GameState.REPORT) return;
		
		// Response time counts until a move is committed; virtual move time counts only after the
		// flip button has been pressed.
		_sessionDuration += Time.deltaTime;
		_GameDuration += Time.deltaTime;
        if (!_recordRT)
            _responseTime += Time.deltaTime;
        if (!_recordVirtualMoveRt)
            _virtualMoveRt += Time.deltaTime;
	}
	
	public virtual void OnApplicationPause(bool pauseStatus)
    {
        // Going to background: stop auto-save, save the user, send the session summary and end the
        // analytics session.
        if (pauseStatus)
        {
            _isPaused = true;
            if (_bgSaver != null)
            {
                _bgSaver.StopAutoSave();
            }
            _appMgr = RingAppManager.Instance;
            _appMgr.DataMgr.SaveCompleteCurrentUser();
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Anti-clockwise: ", "" + _sTurnAntiClockwise);
			parameters.Add("clockwise: ", "" + _sTurnClockwise);
			parameters.Add("Flip Down: ", "" + _sOffFlipDown);
			parameters.Add("Flip Left: ", "" + _sOffFlipLeft);
			parameters.Add("Flip Up: ", "" + _sOffFlipUp);
			parameters.Add("Flip Right: ", "" + _sOffFlipRight);
			parameters.Add("Flip None: ", "" + _sOffFlipNone);
			// The total adds the four flips and two turn directions but leaves out Flip None and
			// the no-turn count.
			parameters.Add("Total move: ", "" + ( _sTurnAntiClockwise + _sTurnClockwise + _sOffFlipDown + _sOffFlipLeft + _sOffFlipUp + _sOffFlipRight));
			parameters.Add("No. Of Merge: ", "" + _sNumOfMerge);
			// Float division, so with zero moves this gives NaN or infinity as text instead of
			// throwing.
			parameters.Add("Ave. No. Of Merge Per Move: ", ""+ (_sNumOfMerge) /((float) (_sTurnAntiClockwise + _sTurnClockwise + _sOffFlipDown + _sOffFlipLeft + _sOffFlipUp + _sOffFlipRight)));
			parameters.Add("Session Duration: ", "" + _sessionDuration);
			
			if(_appMgr.FlurryAgent != null)
			{
				_appMgr.FlurryAgent.LogEvent("Gameplay input", parameters, false);
				_appMgr.FlurryAgent.LogEvent("Home", false);
				_appMgr.FlurryAgent.EndTimedEvent("Start timer");
				_appMgr.FlurryAgent.EndSession();
			}
        }
        else
        {
            // Coming back: save again, restart auto-save only if a pause was seen, and restart
            // analytics only when the app manager reports it was paused.
            _appMgr = RingAppManager.Instance;
            _appMgr.DataMgr.SaveCompleteCurrentUser();
            if (_isPaused&&_bgSaver!=null)
            {
                _bgSaver.RestartAutoSave();
            }
			
			if(_appMgr.IsPasued && _appMgr.FlurryAgent != null)
			{
			_appMgr.FlurryAgent.StartSession();
			_appMgr.FlurryAgent.LogEvent("Resume", false);
			_appMgr.FlurryAgent.LogEvent("Start timer", true);
			}
        }
    }

	public virtual void OnDestroy()
	{
		// Same shutdown as a pause: stop auto-save, save the user, then log the session summary.
		_appMgr = RingAppManager.Instance; 
		if(_bgSaver!=null){
			_bgSaver.StopAutoSave();
		}
		_appMgr.DataMgr.SaveCompleteCurrentUser();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Anti-clockwise: ", "" + _sTurnAntiClockwise);
		parameters.Add("clockwise: ", "" + _sTurnClockwise);
		parameters.Add("Flip Down: ", "" + _sOffFlipDown);
		parameters.Add("Flip Left: ", "" + _sOffFlipLeft);
		parameters.Add("Flip Up: ", "" + _sOffFlipUp);
		parameters.Add("Flip Right: ", "" + _sOffFlipRight);
		parameters.Add("Flip None: ", "" + _sOffFlipNone);
		parameters.Add("Total move: ", "" + ( _sTurnAntiClockwise + _sTurnClockwise + _sOffFlipDown + _sOffFlipLeft + _sOffFlipUp + _sOffFlipRight));
		parameters.Add("No. Of Merge: ", "" + _sNumOfMerge);
		parameters.Add("Ave. No. Of Merge Per Move: ", ""+ (_sNumOfMerge) /((float) (_sTurnAntiClockwise + _sTurnClockwise + _sOffFlipDown + _sOffFlipLeft + _sOffFlipUp + _sOffFlipRight)));
		parameters.Add("Session Duration: ", "" + _sessionDuration);
		
		if(_appMgr.FlurryAgent != null)
		{
			_appMgr.FlurryAgent.LogEvent("Gameplay input", parameters, false);
			_appMgr.FlurryAgent.EndSession();
			_appMgr.FlurryAgent.EndTimedEvent("Start timer");
		}
	}
	#endregion
	#region Footer

	// Show banner every 5 seconds, 3 times
	public IEnumerator ShowBannerCountdown()
	{
		// Waits 5 seconds of scaled time (so it stalls while timeScale is 0), shows a banner and
		// restarts itself. _bannerCount caps the chain at three banners.
		float timer = 5;     
		
		while(timer >= 0)
		{         
			yield return 0;
		 	timer -= Time.deltaTime; 
		}
		
		if (_bannerCount < 3) 
		{
			AdsControl.Instance.ShowBanner();
			_bannerCount ++;
			StartCoroutine(ShowBannerCountdown());
		}
	}
 
 #endregion
 
     //setup footer coordinates
	public void SetupFooter()
	{
		// Screen.dpi can report 0, so 160 is used then. Pixel offsets are given at 160 dpi and
		// scaled by dpi / 160; at 320 dpi, 50 becomes 100 pixels.
		float dpi = (Screen.dpi==0)? 160 : Screen.dpi;
		
		// Tablets use the larger offset. The result is a world point, and with the camera at the
		// origin its y is the world height of the banner's pixel height.
		_bannerSize = IsTablet() ? Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2 + 800 * dpi / 160, Screen.height/2 + 90 * dpi / 160, 1)) 
							: Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2 + 320 * dpi / 160, Screen.height/2 + 50 * dpi / 160, 1));

		// TR
		_bannerPos = new Vector3(0, _bannerSize.y/2 - _dynScreenFullHeight / 2, 0);
		// The banner sits at the bottom edge, and the footer goes right of centre and above the
		// banner, 4 units toward the camera.
		_footerPos = _bannerPos + new Vector3(_dynScreenFullWidth / 2 - 3 / _footerLocalScaleX, _bannerSize.y/2 + _footerLocalScaleY/2, -4);
		_footer.position = _footerPos;
		// Mirrors the footer's x to the left side, with small fixed offsets.
		_lowerLeftTransform.position = new Vector3(-_footerPos.x+0.9f, _footerPos.y + 0.4f, _footerPos.z);
	}
    //is tablet
	protected bool IsTablet()
	{	
		//android and iOS only
		if((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) )
		{
			// Screen size in inches from pixels over dpi; the diagonal decides. For example
			// 1536x2048 at 264 dpi is 5.82 by 7.76 inches, a diagonal of about 9.7, so it counts
			// as a tablet. Platforms other than Android and iOS always return false.
			float Width = (float)Screen.width/Screen.dpi,
			Height = (float)Screen.height/Screen.dpi;
			
			double Size = Mathf.Sqrt(Mathf.Pow(Width, 2) + Mathf.Pow(Height, 2));
			if(Size >=6)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	#region Multi-player Methods
	/// <summary>
	/// Shows whose turn it is: with a split layout it moves the turn plane over the waiting
	/// player's half and the input detector to the active half; otherwise it lights TurnIndicator_1
	/// or TurnIndicator_2 on the layout's score set. It then writes the score difference labels.
	/// </summary>
	public void DisplayMulitplayer()
	{
		// Player one's turn: in the portrait split layout the plane sits at y -10 and the detector
		// at y 6; player two's turn mirrors both.
		if(_playerOneTurn)
		{
			if(_splitPortrait)
			{
				if(_isSplit)
				{
					_turnPlaneTransform.localPosition = new Vector3(0, -10, _turnPlaneTransform.localPosition.z);
					_inputDetector.localPosition = new Vector3(0, 6, _inputDetector.localPosition.z);
					_turnPlaneTransform.gameObject.SetActive(true);
				}
				else
				{
					_scoreSetTwo.FindChild("TurnIndicator_1").gameObject.SetActive(true);
					_scoreSetTwo.FindChild("TurnIndicator_2").gameObject.SetActive(false);
					_turnPlaneTransform.gameObject.SetActive(false);
				}
				_scoreSetTwo.gameObject.SetActive(true);
			}
			else
			{
				if(_isSplit)
				{
					_turnPlaneTransform.localPosition = new Vector3(10, 0, _turnPlaneTransform.localPosition.z);
					_inputDetector.localPosition = new Vector3(-6, 0, _inputDetector.localPosition.z);
					_turnPlaneTransform.gameObject.SetActive(true);
				}
				else
				{
					_scoreSetOne.FindChild("TurnIndicator_1").gameObject.SetActive(true);
					_scoreSetOne.FindChild("TurnIndicator_2").gameObject.SetActive(false);
					_turnPlaneTransform.gameObject.SetActive(false);
				}
				_scoreSetOne.gameObject.SetActive(true);
			}
		}
		else
		{
			if(_splitPortrait)
			{
				if(_isSplit)
				{
					_turnPlaneTransform.localPosition = new Vector3(0, 10, _turnPlaneTransform.localPosition.z);
					_inputDetector.localPosition = new Vector3(0, -6, _inputDetector.localPosition.z);
					_turnPlaneTransform.gameObject.SetActive(true);
				}
				else
				{
					_scoreSetTwo.FindChild("TurnIndicator_1").gameObject.SetActive(false);
					_scoreSetTwo.FindChild("TurnIndicator_2").gameObject.SetActive(true);
					_turnPlaneTransform.gameObject.SetActive(false);
				}
				_scoreSetTwo.gameObject.SetActive(true);
			}
			else
			{
				if(_isSplit)
				{
					_turnPlaneTransform.localPosition = new Vector3(-10, 0, _turnPlaneTransform.localPosition.z);
					_inputDetector.localPosition = new Vector3(6, 0, _inputDetector.localPosition.z);
					_turnPlaneTransform.gameObject.SetActive(true);
				}
				else
				{
					_scoreSetOne.FindChild("TurnIndicator_1").gameObject.SetActive(false);
					_scoreSetOne.FindChild("TurnIndicator_2").gameObject.SetActive(true);
					_turnPlaneTransform.gameObject.SetActive(false);
				}
				_scoreSetOne.gameObject.SetActive(true);
			}
		}

		// Each label shows the signed lead. With 12 against 8, player one reads "+4" and player
		// two "-4"; equal scores show "0" for both.
		int dif = _playerOneScore - _playerTwoScore;
		int negDif = _playerTwoScore - _playerOneScore;
		
		_scoreSetOne.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = (dif > 0) ? ("+"+dif.ToString()) : (dif.ToString());
		_scoreSetOne.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = (negDif > 0) ? ("+"+negDif.ToString()) : (negDif.ToString());
		
		_scoreSetTwo.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = (dif > 0) ? ("+"+dif.ToString()) : (dif.ToString());
		_scoreSetTwo.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = (negDif > 0) ? ("+"+negDif.ToString()) : (negDif.ToString());

	}
	#endregion
	/// <summary>
	/// Scales x and y between origin and end while keeping z. With toOrigin it grows over the first
	/// half of timeLimit and shrinks back over the second; otherwise it grows once over the full
	/// time.
	/// </summary>
	protected IEnumerator ItemEnlarge (Transform transform, float origin, float end, float timeLimit, bool toOrigin) {
		if(toOrigin)
		{
			float time = 0;
			while (time < timeLimit/2) {
				// 2 * time / timeLimit reaches 1 at half of timeLimit, so each leg runs at double
				// speed; for example timeLimit 0.4 gives two legs of 0.2 s.
				transform.localScale = Vector3.Lerp(new Vector3(origin, origin, transform.localScale.z), new Vector3(end, end, transform.localScale.z), 2*(time * 1 / timeLimit));
				yield return 0;
				time += Time.deltaTime;
			}
			time = 0;
			while (time < timeLimit/2) {
				transform.localScale = Vector3.Lerp(new Vector3(end, end, transform.localScale.z), new Vector3(origin, origin, transform.localScale.z), 2*(time * 1 / timeLimit));
				yield return 0;
				time += Time.deltaTime;
			}
		}
		else
		{
			float time = 0;
			while (time < timeLimit) {
				transform.localScale = Vector3.Lerp(new Vector3(origin, origin, transform.localScale.z), new Vector3(end, end, transform.localScale.z), time * 1 / timeLimit);
				yield return 0;
				time += Time.deltaTime;
			}
		}
		
	}
	
	/// <summary>
	///  Input Detector
	///  Below are all methods which are called for the script checking input.
	///  DetectInput() ds direct called from Update() in RingScreen.cs
	/// </summary>
	#region Input Detector
	protected void DetectInput(AllowedInput allowedInput)
	{
		// Only the first touch is read. Began starts input only from NoInput, Ended completes a
		// drag and checks buttons, and any other phase updates an active drag.
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if(_inputState == InputState.NoInput)
				{
					StartInput(Input.GetTouch(0).position, allowedInput);
				}
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				if(_inputState == InputState.Dragging)
				{
					// A drag released before passing the threshold still runs EndDrag; with
					// _dynAngleChange 0 it returns the ring to its start angle.
					StartCoroutine(EndDrag(0.2f));	  
				}
				ButtonSwitch(Input.GetTouch(0).position);
			}
			else
			{
				if(_inputState == InputState.Dragging)
				{	
					OneStepDragging(Input.GetTouch(0).position, allowedInput);  
					// As soon as a step is decided, EndDrag starts and switches the state to
					// EndDragging, so later frames of the same touch no longer drag. One drag
					// turns at most one division.
					if(_dynAngleChange != 0)
					{
						StartCoroutine(EndDrag(0.2f));
					}
				}	
			}
		}
	}
	#endregion
	
	/// <summary>
	///  StartInput() Methods.
	///  Below are all methods which are called for the script checking input.
	///  StartInput() ds direct called from DetectInput() above
	/// </summary>
	#region StartInput Methods
	protected void StartInput(Vector3 inputPos, AllowedInput allowedInput)	// StartInput(), get mouse position from DetectInput() 
	{
		RaycastHit hit;
		
		// create the layer of the area that cannot be hit
		int layerMask = 1<<8;
		
		// only invert the area that cannot be hit
		layerMask = ~layerMask;
		
		// Layer 8 is excluded from this ray, which reaches 15 units.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(inputPos), out hit, 15, layerMask))
		{
			Collider other = hit.collider;
			
			// The collider's GameObject name selects the action.
			switch(other.name)  // different switch function of different GameObject
			{
				// The flip button is honoured only when Flip is allowed. It starts the flip
				// gesture, starts virtual-move timing and, in tutorial steps THREE, FOUR,
				// BATTLE_THREE and BATTLE_FOUR, pulses the arrow the step expects.
				case "Flip":
					if((allowedInput & AllowedInput.Flip) == AllowedInput.Flip)
					{
						_inputState = InputState.StartFlip; 
						_recordVirtualMoveRt = false;
						if(_gameState == GameState.TUTORIAL)
						{
							_tutorialItem.FlipLightEnd = true;
							switch(_tutorialNumber)
							{
								case TutorialNumber.THREE:
									_tutorialItem.IndicatingStop = false;
									StartCoroutine(_tutorialItem.Indicating(_flipArrowDown, _arrowScale, 0.2f));
								break;
								case TutorialNumber.FOUR:
									_tutorialItem.IndicatingStop = false;
									StartCoroutine(_tutorialItem.Indicating(_flipArrowRight, _arrowScale, 0.2f));
								break;
								case TutorialNumber.BATTLE_THREE:
									_tutorialItem.IndicatingStop = false;
									StartCoroutine(_tutorialItem.Indicating(_flipArrowDown, _arrowScale, 0.2f));
								break;
								case TutorialNumber.BATTLE_FOUR:
									_tutorialItem.IndicatingStop = false;
									StartCoroutine(_tutorialItem.Indicating(_flipArrowRight, _arrowScale, 0.2f));
								break;
							}
						}
						_flipButton.GetComponent<Animator>().SetTrigger("OnFlip");
						if(_gameState != GameState.TUTORIAL)
						{
							_gameState = GameState.MOVE_ACTIVE;
						}
						else
						{
							_tutorialState = TutorialState.TUTORIAL_MOVE_ACTIVE;
						}
					}
				break;
				// A drag on the ring area is allowed when either turn direction is allowed.
				case "InputDetector":
					if(((allowedInput & AllowedInput.Clockwise) == AllowedInput.Clockwise)
						|| ((allowedInput & AllowedInput.AntiClockwise) == AllowedInput.AntiClockwise))
					{
						_inputState = InputState.Dragging;
						_dynStartDragInputPos = inputPos;
						Vector3 thisPos = Input.mousePosition;
						thisPos.z = 5.23f;
						Vector3 externalRingPos = Camera.main.WorldToScreenPoint(_externalRing.position);
						thisPos.x-=externalRingPos.x;
						thisPos.y-=externalRingPos.y;
						
						// The start angle comes from Input.mousePosition around the ring centre
						// projected to screen space.
						_dynStartDragInputAngle = Mathf.Atan2(thisPos.y, thisPos.x ) * Mathf.Rad2Deg;
						 
						// Rounding to the nearest division: at 8 slots, angle 44 gives floor(66.5
						// / 45) = 1, and angle 350 gives floor(372.5 / 45) = 8, which % 8 makes 0.
						_dynStartDragExtIndex = Mathf.FloorToInt((_externalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision;
						_dynStartDragIntIndex = Mathf.FloorToInt((_internalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision; 
						
						_dynStartDragExtAngle = _dynStartDragExtIndex * _dynAnglePerDivison;
						_dynStartDragIntAngle = _dynStartDragIntIndex * _dynAnglePerDivison;
					}
				break;
				// Play starts the auto-move loop only if none is running; Next performs one move
				// suggested by the move inspector.
				case "AutoPlay_Play":
					if(!_isAutoPlayRun)
					{
						_isAutoPlayRun = true;
						StartCoroutine(AutoMoveCoroutine());
					}
				break;
				case "AutoPlay_Next":
					AutoMove(_moveInspector.TargetMove.RingMove);
				break;
			}
		}
	}
	/// <summary>
	/// Handles taps on UI objects when a touch ends. This ray has no layer mask, unlike
	/// StartInput's.
	/// </summary>
	public virtual void ButtonSwitch(Vector3 inputPos)
	{
		RaycastHit hit;
		
		if(Physics.Raycast(Camera.main.ScreenPointToRay(inputPos), out hit, 15))
		{
			Collider other = hit.collider;
			
			switch(other.name)  // different switch function of different GameObject
			{
				// Footer taps show the banner again.
				case "Footer":
					AdsControl.Instance.ShowBanner();
				break;
				case "Share":
					// Share moves the footer to the bottom edge before capturing, and the
					// screenshot itself is taken in the next Update.
					_footer.localPosition = new Vector3(_footer.localPosition.x, _footer.localScale.y /2 - _dynScreenFullHeight / 2, _footer.localPosition.z);
					StartCoroutine(_ringShare.ScreenCapture());
					shareEnable = true;
				break;
				// The pause menu opens only during a game; it receives both current states, and
				// the game state becomes PAUSE.
				case "Menu":
					if(!_dynIsGameOver)
					{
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
				// Starting a new game after game over re-enables the ring input collider that
				// PrepareGameOver disabled and picks the single or multiplayer round-start state.
				case "GameOverNewGameDetect":
					_gameOverNewGameDetect.gameObject.SetActive(false);
					_inputDetector.GetComponent<BoxCollider>().enabled = true;
					if(_isMultiplayer)
					{
						_gameState = GameState.MULTI_ROUND_INTI;
					}
					else
					{
						_gameState = GameState.ROUND_INTI;
					}
				break;
				// Closing the tutorial's end plane resumes the saved game, or starts a new round
				// if the tutorial flag is still unset.
				case "TutorialEndPlane":
					_tutorialItem.TutorialEndPlaneOn(false);
					ResumeSavedGame();
				break;
			}
		}
	}
	#endregion
	
	/// <summary>
	///  EndDrag() Methods.
	///  Below are methods executed when the dragging end.
	///  OneStepDragging() ds used durig hand on screen
	///  EndDrag() ds a coroutine that running after InputState.EndDragging
	/// </summary>
	#region EndDrag Methods
	protected void OneStepDragging(Vector3 inputPos, AllowedInput dragState)
	{
		// Pointer position relative to the ring centre in screen pixels. The z value does not
		// affect the Atan2 angles below.
		Vector3 thisPos = inputPos;
		thisPos.z = 5.23f;
		Vector3 externalRingPos = Camera.main.WorldToScreenPoint(_externalRing.position);
		thisPos.x-=externalRingPos.x;
		thisPos.y-=externalRingPos.y;
		
		_dynDraggingMousePos = new Vector2(thisPos.x,thisPos.y);
		_dynMousePosAngle = Mathf.Atan2(thisPos.y, thisPos.x ) * Mathf.Rad2Deg;
		 
		Vector2 U = new Vector2(_dynStartDragInputPos.x - externalRingPos.x, _dynStartDragInputPos.y - externalRingPos.y);
		// Signed angle between the start vector U and the current vector via Atan2(cross, dot).
		// For example U = (100, 0) and current (0, 100) give Atan2(10000, 0) = 90 degrees, an
		// anticlockwise quarter turn.
		_dynAngleDifferent = Mathf.Atan2(U.x*thisPos.y - thisPos.x*U.y, U.x*thisPos.x + U.y*thisPos.y) * Mathf.Rad2Deg;
		
		// The ring being turned follows the finger from its snapped start angle.
		_dynRingDifferentAngleSum = _isTurnExternal ? (_dynAngleDifferent + _dynStartDragExtAngle) : (_dynAngleDifferent + _dynStartDragIntAngle);
		
		
		// Atan2 of two zero vectors can give NaN, so NaN is replaced with 0 before it reaches the
		// transform.
		if(_isTurnExternal)
			_externalRing.localEulerAngles = new Vector3(0, 0,(float.IsNaN(_dynRingDifferentAngleSum) ? 0 : _dynRingDifferentAngleSum));
		else
			_internalRing.localEulerAngles = new Vector3(0, 0,(float.IsNaN(_dynRingDifferentAngleSum) ? 0 : _dynRingDifferentAngleSum));
		
		// The clamp only applies when exactly one turn direction is allowed; when both flags are
		// passed, dragState equals neither value and the ring moves freely.
		if(Mathf.Abs(_dynAngleDifferent) > 0)  
		{
			// Clockwise only: the ring must stay strictly between one division below its start
			// angle and the start angle; otherwise it snaps back and the frame ends with no step.
			// With start 90, angles in (45, 90) are kept and 100 snaps back.
			if(dragState == AllowedInput.Clockwise)
			{	
				if(_isTurnExternal) 
				{
					if(_dynStartDragExtAngle != 0)
					{ 
						if(!(_externalRing.localEulerAngles.z > _dynStartDragExtAngle - _dynAnglePerDivison
							&& _externalRing.localEulerAngles.z < _dynStartDragExtAngle))					
						{
							Debug.Log(_externalRing.localEulerAngles.z);
							_externalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragExtAngle);
							_dynAngleChange = 0;
							return;
						}
					}
					else
					{
						// Start 0 needs its own case because localEulerAngles reads back in [0,
						// 360); a clockwise drag from 0 reads near 360, so anything below 315 at 8
						// slots snaps back.
						if(_externalRing.localEulerAngles.z < 360 - _dynAnglePerDivison)
						{
							Debug.Log(_externalRing.localEulerAngles.z);
							_externalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragExtAngle);
							_dynAngleChange = 0;
							return;
						}
					}
				} 
				else
				{
					if(_dynStartDragIntAngle != 0)
					{ 
						if(!(_internalRing.localEulerAngles.z > _dynStartDragIntAngle - _dynAnglePerDivison
							&& _internalRing.localEulerAngles.z < _dynStartDragIntAngle))					
						{
							_internalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragIntAngle);
							_dynAngleChange = 0;
							return;
						}
					}
					else
					{
						if(_internalRing.localEulerAngles.z < 360 - _dynAnglePerDivison)
						{
							_internalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragIntAngle);
							_dynAngleChange = 0;
							return;
						}
					}
				}
			}
			else if(dragState == AllowedInput.AntiClockwise)
			{
				// Anticlockwise only: the angle must stay in (start, start + 45); from start 0,
				// anything above 45 snaps back.
				if(_isTurnExternal)
				{ 
					if(_dynStartDragExtAngle != 0)
					{ 
						if(!(_externalRing.localEulerAngles.z < _dynStartDragExtAngle +  _dynAnglePerDivison
							&& _externalRing.localEulerAngles.z > _dynStartDragExtAngle))					
						{
							_externalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragExtAngle);
							_dynAngleChange = 0;
							return;
						}
					}
					else
					{
						if(_externalRing.localEulerAngles.z > _dynAnglePerDivison)
						{
							_externalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragExtAngle);
							_dynAngleChange = 0;
							return;
						}
					}
				} 
				else
				{
					if(_dynStartDragIntAngle != 0)
					{ 
						if(!(_internalRing.localEulerAngles.z < _dynStartDragIntAngle +  _dynAnglePerDivison
							&& _internalRing.localEulerAngles.z > _dynStartDragIntAngle))					
						{
							_internalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragIntAngle);
							_dynAngleChange = 0;
							return;
						}
					}
					else
					{
						if(_internalRing.localEulerAngles.z > _dynAnglePerDivison)
						{
							_internalRing.localEulerAngles = new Vector3(0, 0, _dynStartDragIntAngle);
							_dynAngleChange = 0;
							return;
						}
					}
				}
			}
		}
				
		// A step counts once the drag passes a third of a division, 15 degrees at 8 slots. For
		// example -20 degrees gives -1, a clockwise step, and both clockwise counters increase.
		if(Mathf.Abs(_dynAngleDifferent) > _dynAnglePerDivison / 3f) 
		{
			if(_dynAngleDifferent > 0)
			{
				_dynAngleChange = 1;
			} 
			else
			{
				_dynAngleChange = -1;
			}
			
			if(_dynAngleChange == -1)
			{
                _sTurnClockwise++;
				_TurnClockwise++;
                _recordRT = true;
			}
			else if(_dynAngleChange == 1)
			{
				_TurnAntiClockwise++;
                _sTurnAntiClockwise++;
                _recordRT = true;
			}
		}
		else
		{
			_dynAngleChange = 0;
		}
	}
	
	/// <summary>
	/// Finishes a turn: animates the ring to the snapped target, rotates the model, then either
	/// hands over to merging or ends the move.
	/// </summary>
	public IEnumerator EndDrag( float timerLimit)
	{
		// EndDragging stops DetectInput from starting or updating input while the ring settles.
		_inputState = InputState.EndDragging;
		if(_gameState != GameState.TUTORIAL)
		{
			_gameState = GameState.MOVE_ACTIVE;
		}
		else
		{
			_tutorialState = TutorialState.TUTORIAL_MOVE_ACTIVE;
		}

		
		// LerpAngle takes the shortest way round, so going from 350 to a target of 0 passes
		// through 360 instead of sweeping back.
		float StartAngle = _isTurnExternal ? _externalRing.localEulerAngles.z : _internalRing.localEulerAngles.z;
		
		float _timerMultiple = 1 / timerLimit;
		
		float timer = 0;
		
		while (timer < timerLimit) 
		{	
			
			if(_isTurnExternal)
			{
				// The target is the start angle plus one division in the chosen direction; start
				// 90 with change -1 ends at 45, and change 0 returns to 90.
				_externalRing.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(StartAngle, _dynStartDragExtAngle+_dynAngleChange*_dynAnglePerDivison, (timer*_timerMultiple)));
			}
			else
			{
				 _internalRing.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(StartAngle, _dynStartDragIntAngle+_dynAngleChange*_dynAnglePerDivison, (timer*_timerMultiple)));
			}
			yield return 0;
			timer += Time.deltaTime;
		}
		
		// Subclass hook run once the turn animation finishes.
		MoveBGItem();    // Move BG items

		// The move is recorded, and logged as a virtual move with its time only while virtual-move
		// timing is running.
		if (_isTurnExternal)
		{
			if (_dynAngleChange == -1)
			{
				_ringMove = RingMove.TURN_CLOCKWISE_EXT;
                if (!_recordVirtualMoveRt)
                {
                    _virtualMoves.Add(RingMove.TURN_CLOCKWISE_EXT);
                    _virtualMoveRts.Add(_virtualMoveRt);
                    _virtualMoveRt = 0;
                }
			}
			else if (_dynAngleChange == 1)
			{
				_ringMove = RingMove.TURN_ANTICLOCKWISE_EXT;
                if (!_recordVirtualMoveRt)
                {
                    _virtualMoves.Add(RingMove.TURN_ANTICLOCKWISE_EXT);
                    _virtualMoveRts.Add(_virtualMoveRt);
                    _virtualMoveRt = 0;
                }
			}
			// The final angle is set exactly, as a rounded integer, so later index rounding in
			// ResetIntList is not thrown off by lerp drift.
			_externalRing.localEulerAngles = new Vector3(0, 0,(Mathf.RoundToInt(_dynStartDragExtAngle+_dynAngleChange*_dynAnglePerDivison)));
		}
		else
		{
			if (_dynAngleChange == -1)
			{
				_ringMove = RingMove.TURN_CLOCKWISE_INT;
                if (!_recordVirtualMoveRt)
                {
                    _virtualMoves.Add(RingMove.TURN_CLOCKWISE_INT);
                    _virtualMoveRts.Add(_virtualMoveRt);
                    _virtualMoveRt = 0;
                }
			}
			else if (_dynAngleChange == 1)
			{
				_ringMove = RingMove.TURN_ANTICLOCKWISE_INT;
                if (!_recordVirtualMoveRt)
                {
                    _virtualMoves.Add(RingMove.TURN_ANTICLOCKWISE_INT);
                    _virtualMoveRts.Add(_virtualMoveRt);
                    _virtualMoveRt = 0;
                }
			}
			_internalRing.localEulerAngles = new Vector3(0, 0,(Mathf.RoundToInt(_dynStartDragIntAngle+_dynAngleChange*_dynAnglePerDivison)));
		}
		
		// When the angle change exist
		if(_dynAngleChange != 0)
		{
			//Merge Helpers
			ResetItemList(_ringMove);
			// ResetItemList rotates the visuals, then MergeHelper re-indexes the int and order
			// lists from the ring's new angle set above and finds equal pairs; the rotation must
			// happen first.
			MergeHelper();  
			
			// Chooser
			_flipEnd = true; 
			
			// With merges, MergeFunction takes over the state transition, taking 0.25 s, or 1 s in
			// the tutorial while the indicators on slots other than 2 and 6 pulse. Without merges
			// the move ends here with MOVE_INTI, which leads to adding a number.
			if(_dynMergeIndexList.Count > 0)
			{	
				if(_gameState != GameState.TUTORIAL)
				{
					MergeFunction(0.25f);
				}
				else
				{
					for(int i=0; i<_numOfDivision; i++)
					{
						if(i!=2&&i!=6)
						{
							_tutorialItem.IndicatingStop = false;
							StartCoroutine(_tutorialItem.Indicating(_indicatorArr[i], new Vector3(_indicatorScale.x, Mathf.Sign(_indicatorArr[0].localScale.y) * Mathf.Abs(_indicatorScale.y), _indicatorScale.z) , 0.2f));
						}
					}
					MergeFunction(1.0f);
				}
			}
			else
			{
				if(_gameState != GameState.TUTORIAL)
				{
					_mergeEnd = true;
					_gameState = GameState.MOVE_INTI;
				}
				else
				{
					_mergeEnd = true;
					_tutorialState = TutorialState.TUTORIAL_MOVE_INTI;
				}
			}
		}
		else
		{
			// A drag that did not reach a step counts as a no-turn and returns to waiting for
			// input without adding a number.
			if(_gameState != GameState.TUTORIAL)
			{
				_sTurnNone ++;
				_TurnNone ++;
				_gameState = GameState.WAIT_FOR_INPUT;
			}
			else
			{	
				_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
			}
		}
		_inputState = InputState.NoInput;
	}

    /// <summary>
    /// Replay-only turn animation: one division from the current angle with no counters, state
    /// changes or list updates; ReplayRingState rotates the item lists itself.
    /// </summary>
    public IEnumerator CleanEndDrag(bool turnExt, bool clockwise, float timeLimit)
    {
        float StartAngle = turnExt ? _externalRing.localEulerAngles.z : _internalRing.localEulerAngles.z;

        int angleChange = clockwise ? -1 : 1;

        float _timerMultiple = 1 / timeLimit;

        float timer = 0;

        while (timer < timeLimit)
        {
            if (turnExt)
            {
                _externalRing.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(StartAngle, StartAngle + angleChange * _dynAnglePerDivison, (timer * _timerMultiple)));
            }
            else
            {
                _internalRing.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(StartAngle, StartAngle + angleChange * _dynAnglePerDivison, (timer * _timerMultiple)));
            }
            yield return 0;
            timer += Time.deltaTime;
        }
		
        if (turnExt)
        {
            _externalRing.localEulerAngles = new Vector3(0, 0, (Mathf.RoundToInt(StartAngle + angleChange * _dynAnglePerDivison)));
        }
        else
        {
            _internalRing.localEulerAngles = new Vector3(0, 0, (Mathf.RoundToInt(StartAngle + angleChange * _dynAnglePerDivison)));
        }
    }
	#endregion
	
	/// <summary>
	///  OnSelectFlip() Methods.
	///  Below are methods which are called when the Flip get selected.
	///  OnSelectFlip() ds direct called from RingScreen.cs
	/// </summary>
	#region OnSelectFlip Methods
	protected void OnSelectFlip(Vector3 inputPos)
	{
		// Works in world space from Input.mousePosition, relative to the outer ring's centre.
		Vector3 thisPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		thisPos.x-=_externalRing.position.x;
		thisPos.y-=_externalRing.position.y;
		
		// Dynamic - pass the arrow
		_dynAngle = Mathf.Atan2(thisPos.y, thisPos.x ) * Mathf.Rad2Deg;
		// The centre dead zone has a radius of one eighth of the ring's rendered height; a ring 4
		// units tall gives 0.5.
		Vector3 circleSize = _externalRing.renderer.bounds.size;
		
		// When move out from the circle
		if((thisPos.x * thisPos.x + thisPos.y * thisPos.y) > (circleSize.y/8) * (circleSize.y/8))
		{
			// Outside the dead zone the pointer angle picks a direction: Down in (-125, -45], Left
			// at -125 or below or above 125, Up in (45, 125], Right in (-45, 45].
			_flipArrow.gameObject.SetActive(false);  // Close the arrow
			if(_gameState != GameState.TUTORIAL)
			{
				// Each direction is applied only when it changes, because FlipDirection logs a
				// virtual move on every call.
				if(_dynAngle <= -45 && _dynAngle > -125 && _dynFlipState != 0){
					FlipDirection("Down"); 
				} 
				if(_dynAngle <= -125 || _dynAngle > 125)
				{
					if(_dynFlipState != 1)
					{
						FlipDirection("Left"); 
					}
				}
				if(_dynAngle <= 125 && _dynAngle > 45){
					if(_dynFlipState != 2)
					{
						FlipDirection("Up"); 
					}
				}
				if(_dynAngle <= 45 && _dynAngle > -45){
					if(_dynFlipState != 3)
					{ 
						FlipDirection("Right"); 
					}
				}
				
				// After the first direction, _flipSnap is false, so later changes animate the
				// indicator through YAnim.
				_flipSnap = false;
			}
			else
			{
				// In the tutorial only the direction the current step expects is accepted, and the
				// arrow pulse stops while the pointer is outside.
				_arrowHidden = true;
				_tutorialItem.SetIndicatingStop();
				switch(_tutorialNumber)
				{
					case TutorialNumber.THREE:
						if(_dynAngle <= -45 && _dynAngle > -125 && _dynFlipState != 0){
							FlipDirection("Down");
						}
					break;
					case TutorialNumber.FOUR:
						if(_dynAngle <= 45 && _dynAngle > -45){
							if(_dynFlipState != 3)
							{ 
								FlipDirection("Right");
							}
						}
					break;
					case TutorialNumber.BATTLE_THREE:
						if(_dynAngle <= -45 && _dynAngle > -125 && _dynFlipState != 0){
							FlipDirection("Down");
						}
					break;
					case TutorialNumber.BATTLE_FOUR:
						if(_dynAngle <= 45 && _dynAngle > -45){
							if(_dynFlipState != 3)
							{ 
								FlipDirection("Right");
							}
						}
					break;
				}
			}
		}
		else
		{			
			// Back in the dead zone the chosen direction is cancelled, the arrow returns, and the
			// affected slot list is emptied.
			_flipSnap = true;
			_dynFlipState = -1;
			_flipArrow.gameObject.SetActive(true);
			if(_arrowHidden && _gameState == GameState.TUTORIAL)
			{
				switch(_tutorialNumber)
				{
					case TutorialNumber.THREE:
						_tutorialItem.IndicatingStart(_flipArrowDown, _arrowScale, 0.2f);
					break;
					case TutorialNumber.FOUR:
						_tutorialItem.IndicatingStart(_flipArrowRight, _arrowScale, 0.2f);
					break;
					case TutorialNumber.BATTLE_THREE:
						_tutorialItem.IndicatingStart(_flipArrowDown, _arrowScale, 0.2f);
					break;
					case TutorialNumber.BATTLE_FOUR:
						_tutorialItem.IndicatingStart(_flipArrowRight, _arrowScale, 0.2f);
					break;
				}
				_arrowHidden = false;
			}
			_flipY.gameObject.SetActive(false);
			
			_dynFlipIndexList.Clear();
		}
		
		// try to know the button status is released
		if(Input.GetMouseButtonUp(0))
		{
			// Release inside the dead zone cancels the flip: it counts as Flip None, returns to
			// waiting for input and logs a NONE virtual move.
			if((thisPos.x * thisPos.x + thisPos.y * thisPos.y) < (circleSize.y/8) * (circleSize.y/8))
			{
				if(_gameState == GameState.TUTORIAL)
				{
					_tutorialItem.FlipLightOn();
				}
				else
				{
	                _sOffFlipNone ++;
					_OffFlipNone ++;
				}
				
				_inputState = InputState.NoInput;
				if(_gameState != GameState.TUTORIAL)
				{
					_gameState = GameState.WAIT_FOR_INPUT;
				}
				else
				{
					_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
				}
                _virtualMoves.Add(RingMove.NONE);
                _virtualMoveRts.Add(_virtualMoveRt);
                _virtualMoveRt = 0;
			}
			else
			{
                // Release outside commits the chosen direction: it stops response-time counting,
                // records the move and counters, and runs FlipAnim.
                _recordRT = true;
				switch(_dynFlipState)
				{
					case 2:
						// Up
						_ringMove = RingMove.FLIP_UP;
		                _sOffFlipUp ++;
						_OffFlipUp ++;
						StartCoroutine(FlipAnim());
                        _recordVirtualMoveRt = true;
						break;
					case 3:
						// Right
						_ringMove = RingMove.FLIP_RIGHT;
		                _sOffFlipRight ++;
						_OffFlipRight ++;
						StartCoroutine(FlipAnim());
                        _recordVirtualMoveRt = true;
						break;
					case 0:
						// Down
						_ringMove = RingMove.FLIP_DOWN;
		                _sOffFlipDown ++;
						_OffFlipDown ++;
						StartCoroutine(FlipAnim());
                        _recordVirtualMoveRt = true;
						break;
					case 1:
						// Left
						_ringMove = RingMove.FLIP_LEFT;
		                _sOffFlipLeft ++;
						_OffFlipLeft ++;
						StartCoroutine(FlipAnim());
                        _recordVirtualMoveRt = true;
						break;
					// Outside but with no direction chosen (possible in the tutorial), the gesture
					// just ends without a move.
					case -1:
						if(_gameState == GameState.TUTORIAL)
						{
							_tutorialItem.FlipLightOn();
						}


						
						_inputState = InputState.NoInput;
						if(_gameState != GameState.TUTORIAL)
						{
							_gameState = GameState.WAIT_FOR_INPUT;
						}
						else
						{
							_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
						}
						break;
				}
			}
			
			// Whatever the outcome, the flip indicator, arrow and button animation are reset.
			_dynStopFlip = false;
			
			_flipY.gameObject.SetActive(false);
			_flipArrow.gameObject.SetActive(false);
			_flipButton.GetComponent<Animator>().SetTrigger("OffFlip");
		}
	}
	#endregion
	
	/// <summary>
	///  Flip Method.
	///  Below are methods and coroutine for flipping.
	///  FlipAnim() ds a coroutine using RingMoveAgent and Inspector of RingMove
	/// </summary>
	
	#region Flip Methods
	protected IEnumerator FlipAnim()
	{	
		// Sequence: OffFlip classifies the slots, starts translate animations and any merge; after
		// the delay, Flip(false) updates the model, and SetFlipItems reads the still-filled flip
		// lists to place the items.
		_inputState = InputState.OffFlip;
		bool _merge = false;
		// Tutorial flips animate for 1 second, normal flips for 0.2.
		float _timerLimit = _gameState == GameState.TUTORIAL ? 1f : 0.2f;
		// The merge list is taken before the model is flipped. That works because a flip only
		// moves values between the two rings at the same slot, which never changes whether a slot
		// pair is equal.
		_merge = OffFlip(true, _timerLimit);
		
		float timer = 0;
		while(timer < _timerLimit)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		
		// Actually flipping
		Flip(false);
		// Really Set the field
		SetFlipItems();
		
		// Tutorial step FOUR waits 4 seconds, shows the arrow with the direction popup in the
		// system language for another 4, then hides it.
		if(_gameState == GameState.TUTORIAL)
		{
			switch(_tutorialNumber)
			{
				case TutorialNumber.FOUR:
					timer = 0;
					while(timer < 4.0f)
					{
						yield return 0;
						{
							timer += Time.deltaTime;
						}
					}
					_flipArrow.gameObject.SetActive(true);
					switch(Application.systemLanguage)
					{
						case SystemLanguage.Chinese:
							_tutorialItem.StringPopUp(false, 6, _stringFlipDirZH, new Vector3(0.07f, 0.8f, -0.5f), new Vector3(0.9f, -0.9f, 1f), 4.0f);
						break;
						default:
							_tutorialItem.StringPopUp(false, 6, _stringFlipDirEN, new Vector3(0.07f, 0.8f, -0.5f), new Vector3(0.9f, -0.9f, 1f), 4.0f);
						break;
					}
					timer = 0;
					while(timer < 4.0f)
					{
						yield return 0;
						{
							timer += Time.deltaTime;
						}
					}
					_flipArrow.gameObject.SetActive(false);
				break;
			}
		}
		
		// Must change back to NoInput, onece judge dragging end
		_inputState = InputState.NoInput;
		
		_flipEnd = true;
		// If OffFlip started a merge, _mergeEnd is left for MergeFunction to set.
		if(!_merge)
		{
			_mergeEnd = true;
		}
		
        if (_gameState != GameState.TUTORIAL)
        {
            _gameState = GameState.MOVE_INTI;
        }
        else
        {
            _tutorialState = TutorialState.TUTORIAL_MOVE_INTI;
        }
	}
	
	/// <summary>
	/// Replay-only flip visual. Direction codes 0, 2, 4 and 6 mean up, right, down and left,
	/// matching FlipDirection(int), and the button and indicator each show for 0.25 s.
	/// </summary>
	public IEnumerator CleanFlip(int dir)
	{
		_flipButton.GetComponent<Animator>().SetTrigger("OnFlip");
		float timer = 0;
		while(timer < 0.25f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		
		switch(dir)
		{
			case 0:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -180);
				break;
			case 4:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, 0);
				break;
			case 6:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -90);
				break;
			case 2:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -270);
				break;
		}
		_flipY.gameObject.SetActive(true);
		
		timer = 0;
		while(timer < 0.25f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		
		_flipY.gameObject.SetActive(false);
		_flipButton.GetComponent<Animator>().SetTrigger("OffFlip");
	}
	#endregion
	
	/// <summary>
	///  AddNumberAnim() methods.
	///  Below are methods and coroutines of generating new Number after doing all possible Drag/Flip
	///  AddNumberAnim() ds coroutine executed after InputState.NoInput
	/// </summary>
	
	#region AddNumberAnim() Methods
	public IEnumerator AddNumberAnim()
	{	
		// Chooser values: -1 no free slot (game over), 0 outer ring, 1 inner ring, 2 tutorial
		// handling.
		int _chooser = 0;
		if(_gameState != GameState.TUTORIAL)
		{
			_chooser = AddNumberHelper();
		}
		else
		{
			_chooser = 2;
		}
		if(_chooser == -1)
		{
			PrepareGameOver();
		}
		else if(_chooser == 2)
		{
			StartCoroutine(AddNumberTutorial());
		}
		else 
		{
			int k = 0;
			// Random.Range with ints excludes the upper bound, so the exponent is 1 or 2 and the
			// number is 2 or 4 with equal chance.
			int number = (int) Mathf.Pow(2, UnityEngine.Random.Range(1, 3));
			
			// Push the data to the inspector
			_stateScore = int.Parse(_scoreTransform.GetComponent<TextMesh>().text);
            
			// The state is pushed before AddNumber, so its pre-state is still the board from
			// before this number, while AddNumber refreshes _preRingState for the next move.
			if(_chooser == 0)
			{
				// External
				k = _dynExternalOrderList[0];
				_addIndex = k;
				_addNumber = number;
				PushRingStateToInspector(_addIndex , _addNumber, _stateScore);	
				AddNumberAnimAt(true, k, number);
				AddNumber(true, number);
			}
			else if(_chooser == 1)
			{
				// Internal
				k = _dynInternalOrderList[0];
				// Inner slots are stored with an offset of 8, so inner slot 3 is recorded as 11.
				_addIndex = k+8;
				_addNumber = number;
				PushRingStateToInspector(_addIndex , _addNumber, _stateScore);
				AddNumberAnimAt(false, k, number);
				AddNumber(false, number);
			}
			
			// In multiplayer the turn passes to the other player after each added number.
			if(_isMultiplayer)
			{
				TurnPlaneFlip();
			}
			
			// Appends this round's RingState to the saved history without ending the game.
			Save(false, false);
			
			// Stop
			float timer = 0;
			// After a short pause the round ends, and the response and virtual-move timers are
			// reset for the next move.
			while(timer < 0.05f)
			{
				yield return 0;
				{
					timer += Time.deltaTime;
				}
			}
			// 1 Round finish, wait for input again
			_gameState = GameState.WAIT_FOR_INPUT; 
            _responseTime = 0;
            _recordRT = false;
            
			// Clear VirtualMoves
			_virtualMoveRts.Clear();
			_virtualMoves.Clear();
			_virtualMoveRt = 0;
			_recordVirtualMoveRt = true;
			
			// Enable previous console
			_BoolServiceSave = true;
		}
	}
	
	/// <summary>
	/// Replay-only: shows the added number, then waits 0.05 s.
	/// </summary>
	public IEnumerator CleanAddNumberAnim(bool external, int index, int number) {
		AddNumberAnimAt(external, index, number);
		float timer = 0;
		while(timer < 0.05f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Replay-only merge: each number first slides across from the other ring, then after timeLimit
	/// shows doubled on the keeping ring; a 4 shows as 8. Nothing happens when the lists are empty
	/// or differ in length.
	/// </summary>
	public IEnumerator CleanMergeAnim(bool external, List<int> indexes, List<int> numbers, float timeLimit)
	{
		if(indexes.Count > 0 && numbers.Count == indexes.Count)
		{
			for(int i=0; i<indexes.Count; i++)
			{
				MergeTranslateAnimAt(!external, indexes[i], numbers[i], timeLimit);
			}
			float timer = 0;
			while(timer < timeLimit)
			{
				yield return 0;
				{
					timer += Time.deltaTime;
				}
			}
			for(int i=0; i<numbers.Count; i++)
			{
				MergeAnimAt(external, indexes[i], numbers[i] * 2);					
			}
		}
	}
	#endregion
	/// <summary>
	///  Auto turn and flip
	///  AutoTurn() works same as OffFlip() or Merge
	///  AutoFlip() works same as EndDrag() or AddNumber()
	/// </summary>  
	#region Auto turn and flip
	public virtual void AutoTurn(bool clockwise)
	{
		
		// Recomputes the snapped start indices and angles the way StartInput does, so EndDrag and
		// ResetIntList work from the ring's current position.
		_dynStartDragInputAngle = 0;
		_dynStartDragExtIndex = Mathf.FloorToInt((_externalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision;
		_dynStartDragIntIndex = Mathf.FloorToInt((_internalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision; 
		
		_dynStartDragExtAngle = _dynStartDragExtIndex * _dynAnglePerDivison;
		_dynStartDragIntAngle = _dynStartDragIntIndex * _dynAnglePerDivison;
		
		// Clockwise is -1; the ring turned is whichever _isTurnExternal selects.
		_dynAngleChange = clockwise ? -1 : 1;
		// EndDrag runs with a 0.1 s settle; the counters below are updated in the same frame it
		// starts.
		StartCoroutine(EndDrag( 0.1f));
		
		if(_dynAngleChange == -1)
		{
			_sTurnClockwise++;
			_TurnClockwise++;
			_recordRT = true;
		}
		else if(_dynAngleChange == 1)
		{
			_TurnAntiClockwise++;
			_sTurnAntiClockwise++;
			_recordRT = true;
		}
	}
	
	/// <summary>
	/// Direction codes 0, 2, 4 and 6 mean up, right, down and left; only the per-game flip counters
	/// are increased here.
	/// </summary>
	public virtual void AutoFlip(int dir)
	{
		switch(dir)
		{
		case 0:
			_ringMove = RingMove.FLIP_UP;
			_OffFlipUp++;
			break;
		case 2:
			_ringMove = RingMove.FLIP_RIGHT;
			_OffFlipRight++;
			break;
		case 4:
			_ringMove = RingMove.FLIP_DOWN;
			_OffFlipDown++;
			break;
		case 6:
			_ringMove = RingMove.FLIP_LEFT;
			_OffFlipLeft++;
			break;
		}
		StartCoroutine(AutoFlipCoroutine(dir));
        _recordRT = true;
	}
	
	/// <summary>
	/// Scripted flip: the button animation plays, then after 0.25 s the direction is set instantly,
	/// and after another 0.25 s FlipAnim runs with the slot list FlipDirection just filled.
	/// </summary>
	public IEnumerator AutoFlipCoroutine(int dir)
	{
		_flipButton.GetComponent<Animator>().SetTrigger("OnFlip");
		_gameState = GameState.MOVE_ACTIVE;
		_inputState = InputState.NoInput;
		
		float timer = 0;
		while(timer < 0.25f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		
		// Actually start flipping
		_flipSnap = true;
		FlipDirection(dir); // Override the dir in the method
		
		timer = 0;
		while(timer < 0.25f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		
		_dynStopFlip = false;
		
		_flipY.gameObject.SetActive(false);
		_flipArrow.gameObject.SetActive(false);
		_flipButton.GetComponent<Animator>().SetTrigger("OffFlip");
		
		StartCoroutine(FlipAnim());
	}
	#endregion
	
	/// <summary>
	///  AutoMove() methods.
	///  Inspector of ring moves
	///  AutoMove() ds Refferd in the main Loop
	/// </summary>   
	#region AutoMove Methods
	public virtual void AutoMove(RingMove ringMove)
	{
		// Turn moves for either ring map to AutoTurn, which turns the ring selected by
		// _isTurnExternal.
		switch (ringMove)
		{
			case RingMove.FLIP_UP:
				AutoFlip(0);
			break;
			case RingMove.FLIP_RIGHT:
				AutoFlip(2);
			break;
			case RingMove.FLIP_DOWN:
				AutoFlip(4);
			break;
			case RingMove.FLIP_LEFT:
				AutoFlip(6);
			break;
			
			case RingMove.TURN_CLOCKWISE_EXT:
			case RingMove.TURN_CLOCKWISE_INT:
				AutoTurn(true);
			break;
			
			case RingMove.TURN_ANTICLOCKWISE_EXT:
			case RingMove.TURN_ANTICLOCKWISE_INT:
				AutoTurn(false);
			break;
		}
	}
	
	// The main auto-move loop for auto-play function
	private IEnumerator AutoMoveCoroutine()
	{
		// Waits for WAIT_FOR_INPUT while checking mouse clicks for the Stop button; reaching END
		// or Stop ends the chain.
		while(_gameState != GameState.WAIT_FOR_INPUT)
		{
			if(Input.GetMouseButtonDown(0))
			{
				int layerMask = 1<<8;
				layerMask = ~layerMask;
				
				RaycastHit hit;
				if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, layerMask))
				{
					Collider other = hit.collider;
					
					switch(other.name)  // different switch function of different GameObject
					{
						case "AutoPlay_Stop":
							_isAutoPlayRun = false;
							yield break;
					} // end of switch-case
				} // end of if-else 
			}
			
			if(_gameState == GameState.END)
			{
				yield break;	
			}		
			else
			{
				yield return 0;	
			}
		}
		
		// One move per round: the inspector's suggested move is played, and a new loop waits for
		// the next round.
		AutoMove(_moveInspector.TargetMove.RingMove);
		
		StartCoroutine(AutoMoveCoroutine());
	}
	
	/// <summary>
	/// Plays turn clockwise, turn anticlockwise, then flip up, right, down and left, one per round.
	/// </summary>
	public virtual void AutoMoveSequence()
	{
		_moveSequence = new List<RingMove>();
		
		_moveSequence.Add(_isTurnExternal ? RingMove.TURN_CLOCKWISE_EXT : RingMove.TURN_CLOCKWISE_INT);
		_moveSequence.Add(_isTurnExternal ? RingMove.TURN_ANTICLOCKWISE_EXT : RingMove.TURN_ANTICLOCKWISE_INT);
		_moveSequence.Add(RingMove.FLIP_UP);
		_moveSequence.Add(RingMove.FLIP_RIGHT);
		_moveSequence.Add(RingMove.FLIP_DOWN);
		_moveSequence.Add(RingMove.FLIP_LEFT);
		
		StartCoroutine(AutoMoveSequenceCoroutine(0));
	}
	
	// Debug Purpose for designer.
	private IEnumerator AutoMoveSequenceCoroutine(int index)
	{
		while(_gameState != GameState.WAIT_FOR_INPUT)
		{
			if(Input.GetMouseButtonDown(0))
			{
				int layerMask = 1<<8;
				layerMask = ~layerMask;
				
				RaycastHit hit;
				if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, layerMask))
				{
					Collider other = hit.collider;
					
					switch(other.name)  // different switch function of different GameObject
					{
						case "AutoPlay_Stop":
							_isAutoPlayRun = false;
							yield break;
					} // end of switch-case
				} // end of if-else 
			}
			
			if(_gameState == GameState.END)
			{
				yield break;	
			}		
			else
			{
				yield return 0;	
			}
		}
		
		// Stops once the index passes the end of the sequence.
		if(_moveSequence != null && index < _moveSequence.Count)
		{
			AutoMove(_moveSequence[index]);	
			StartCoroutine(AutoMoveSequenceCoroutine(index+1));
		}
	}
	#endregion
	
	/// <summary>
	///  ReplaceSchema() methods.
	///  Real operation to replace the schema when replay
	/// </summary>   
	#region Serialized Schema
	public IEnumerator ReplayRingState(RingState[] ringStates, int start, int end)
	{
		// Requires start <= end < ringStates.Length; otherwise the replay does nothing.
		if(ringStates == null || ringStates.Length <= end || end < start)
			yield break;
		
		_gameState = GameState.REPLAY;
		_replayGameObject.SetActive(true);
		// The board is rebuilt and shown from the start state; each step then replays its move,
		// flips, merges and added number with 0.5 s between steps.
		InitItem();
		DisplayRingState(ringStates[start]);
		for(int i=start; i<=end; i++)
		{
			const float timeLimit = 0.5f;
			float timer = 0;
			while(timer < timeLimit)
			{
				yield return 0;
				{
					timer += Time.deltaTime;
				}
			}
			RingMove ringMove = ringStates[i].UsedMove;
			// The flip slot sets match FlipDirection's: up 0, 3, 5; right 2, 5, 7; down 1, 4, 7;
			// left 1, 3, 6.
			int[] flipList = new int[3];
			switch(ringMove)
			{
				case RingMove.FLIP_UP:
					yield return StartCoroutine(CleanFlip(0));
					flipList[0] = 0;
					flipList[1] = 3;
					flipList[2] = 5;
					break;
				case RingMove.FLIP_RIGHT:
					yield return StartCoroutine(CleanFlip(2));
					flipList[0] = 2;
					flipList[1] = 5;
					flipList[2] = 7;
					break;
				case RingMove.FLIP_DOWN:
					yield return StartCoroutine(CleanFlip(4));
					flipList[0] = 4;
					flipList[1] = 7;
					flipList[2] = 1;
					break;
				case RingMove.FLIP_LEFT:
					yield return StartCoroutine(CleanFlip(6));
					flipList[0] = 6;
					flipList[1] = 1;
					flipList[2] = 3;
					break;
				case RingMove.TURN_CLOCKWISE_EXT:
					yield return StartCoroutine(CleanEndDrag(true, true, 0.35f));
					// A clockwise turn moves the last item to the front, and an anticlockwise turn
					// moves the first item to the back, as ResetItemList does for live play.
					_externalItemList.Insert(0, _externalItemList[_externalItemList.Count-1]);
					_externalItemList.RemoveAt(_externalItemList.Count-1);
					break;
				case RingMove.TURN_CLOCKWISE_INT:
					yield return StartCoroutine(CleanEndDrag(false, true, 0.35f));
					_internalItemList.Insert(0, _internalItemList[_internalItemList.Count-1]);
					_internalItemList.RemoveAt(_internalItemList.Count-1);
					break;
				case RingMove.TURN_ANTICLOCKWISE_EXT:
					yield return StartCoroutine(CleanEndDrag(true, false, 0.35f));
					_externalItemList.Add(_externalItemList[0]);
					_externalItemList.RemoveAt(0);
					break;
				case RingMove.TURN_ANTICLOCKWISE_INT:
					yield return StartCoroutine(CleanEndDrag(false, false, 0.35f));
					_internalItemList.Add(_internalItemList[0]);
					_internalItemList.RemoveAt(0);
					break;
			}
			// Flip moves are recognised by the enum name prefix FLIP.
			if(ringMove.ToString().StartsWith("FLIP"))
			{
				List<int> flipExchange = new List<int>();
				List<int> flipIntToExt = new List<int>();
				List<int> flipExtToInt = new List<int>();
				for(int j=0; j<3; j++)
				{
					int index = flipList[j];
					// Classified like InitFlipList, but on PreMoveState, where empty is 0 and
					// inner values are at index + 8.
					if(ringStates[i].PreMoveState[index] != 0 
						&& ringStates[i].PreMoveState[index+8] != 0 
						&& ringStates[i].PreMoveState[index] != ringStates[i].PreMoveState[index+8])
					{
						FlipTranslateAnimAt(true, index, ringStates[i].PreMoveState[index], 0.25f);
						FlipTranslateAnimAt(false, index, ringStates[i].PreMoveState[index+8], 0.25f);
						flipExchange.Add(index);
					}
					else if(ringStates[i].PreMoveState[index] == 0 
						&& ringStates[i].PreMoveState[index+8] != 0)
					{
						FlipTranslateAnimAt(false, index, ringStates[i].PreMoveState[index+8], 0.25f);
						flipIntToExt.Add(index);
					}
					else if(ringStates[i].PreMoveState[index] != 0 
						&& ringStates[i].PreMoveState[index+8] == 0)
					{
						FlipTranslateAnimAt(true, index, ringStates[i].PreMoveState[index], 0.25f);	
						flipExtToInt.Add(index);
					}
				}
				timer = 0;
				while(timer < 0.25f)
				{
					yield return 0;
					{
						timer += Time.deltaTime;
					}
				}
				// After the 0.25 s slide, items are set from PosState, the board after the move.
				for(int j=0; j<flipExchange.Count; j++)
				{
					SetItem(true, flipExchange[j], ringStates[i].PosState[flipExchange[j]]);
					SetItem(false, flipExchange[j], ringStates[i].PosState[flipExchange[j]+8]);
				}
				for(int j=0; j<flipIntToExt.Count; j++)
				{
					SetItem(true, flipIntToExt[j], ringStates[i].PosState[flipIntToExt[j]]);
				}
				for(int j=0; j<flipExtToInt.Count; j++)
				{
					SetItem(false, flipExtToInt[j], ringStates[i].PosState[flipExtToInt[j]+8]);
				}
			}
			List<int> indexs = new List<int>();
			List<int> numbers = new List<int>();
			bool merge = false;
			// MergeSlot holds merged values, outer at k and inner at k + 8. Halving gives the
			// value before merging, so MergeSlot[3] = 8 animates a 4 into slot 3.
			for(int k=0; k<8; k++)
			{
				// External
				if(ringStates[i].MergeSlot[k] > 0)
				{
					indexs.Add(k);
					numbers.Add(ringStates[i].MergeSlot[k] / 2);
					merge = true;
				}
				if(ringStates[i].MergeSlot[k+8] > 0)
				{
					indexs.Add(k);
					numbers.Add(ringStates[i].MergeSlot[k+8] / 2);
					merge = true;
				}
			}
			// PreMergeIn picks the receiving ring, and the indicators flip after any merge.
			yield return StartCoroutine(CleanMergeAnim(!ringStates[i].PreMergeIn, indexs, numbers, 0.25f));
			if(merge)
			{
				StartCoroutine(IndicatorAnim(1.0f));
			}
			// AddNum 0 means no number was added, as in the final game-over state; slots 8 and
			// above are inner and are shifted back by 8.
			if(ringStates[i].AddNum != 0)
			{
				if(ringStates[i].AddSloat < 8)
				{
					yield return StartCoroutine(CleanAddNumberAnim(true, ringStates[i].AddSloat, ringStates[i].AddNum));
				}
				else
				{
					yield return StartCoroutine(CleanAddNumberAnim(false, ringStates[i].AddSloat-8, ringStates[i].AddNum));
				}
			}
			
			// Without _replay, only the first step is shown before the saved game is resumed.
			if(!_replay)
			{
				_replayGameObject.SetActive(false);
				_flipY.gameObject.SetActive(false);
				_flipButton.GetComponent<Animator>().SetTrigger("OffFlip");
				ResumeSavedGame();
				break;
			}
		}
		if(!_replay)
			yield break;
		
		// A full replay keeps its last frame on screen for 2 seconds.
		float timer2 = 0;
		while(timer2 < 2)
		{			
			yield return 0;
			timer2 += Time.deltaTime;
		}
		_replayGameObject.SetActive(false);
	}
	#endregion
	/// <summary>
	///  Protected methods and coroutines, which are used in all child classes.
	///  Ususally ds building blocks such as animation or operation
	/// </summary>
	#region Protected / private / Implementations of interfaces
	

	protected IEnumerator YAnim(int state)
	{
		// Moves the indicator toward the target angle each frame, starting from its current angle,
		// so it eases in and then snaps exactly to 0, -90, -180 or -270 for states 0 to 3.
		float _timerLimit = 0.3f; // Change this value to adjust the time

		float timer = 0;
		while(timer < _timerLimit) 
		{
			switch(state)
			{
				case 0:
					_flipY.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_flipY.transform.localEulerAngles.z, 0, timer * 1 / _timerLimit));
					break;
				case 1:
					_flipY.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_flipY.transform.localEulerAngles.z, -90, timer * 1 / _timerLimit));
					break;
				case 2:
					_flipY.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_flipY.transform.localEulerAngles.z, -180, timer * 1 / _timerLimit));
					break;
				case 3:
					_flipY.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_flipY.transform.localEulerAngles.z, -270, timer * 1 / _timerLimit));
					break;
			}
			yield return 0;
			timer += Time.deltaTime;
		}
		switch(state)
		{
			case 0:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, 0);
				break;
			case 1:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -90);
				break;
			case 2:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -180);
				break;
			case 3:
				_flipY.transform.localEulerAngles = new Vector3(0, 0, -270);
				break;
		}
	}
	
	/// <summary>
	/// Sets one flip direction by name, updating _dynFlipState, the indicator angle (instant when
	/// snapping, otherwise through YAnim), and the affected slot list, then logs a virtual move
	/// with its time.
	/// </summary>
	private void FlipDirection(string dir)
	{
		switch(dir)
		{
			case "Up":
				_dynFlipState = 2;
				// YAnim is started by name so that StopCoroutine("YAnim") can cancel a running one
				// before the next starts.
				if(_flipSnap)
				{					
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -180);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipArrow.gameObject.SetActive(false);
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(0);
				_dynFlipIndexList.Add(3);
				_dynFlipIndexList.Add(5);
				_virtualMoves.Add(RingMove.FLIP_UP);
				break;
			case "Down":
				_dynFlipState = 0;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, 0);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(1);
				_dynFlipIndexList.Add(4);
				_dynFlipIndexList.Add(7);
				_virtualMoves.Add(RingMove.FLIP_DOWN);
				break;
			case "Left":
				_dynFlipState = 1;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -90);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(1);
				_dynFlipIndexList.Add(3);
				_dynFlipIndexList.Add(6);
				_virtualMoves.Add(RingMove.FLIP_LEFT);
				break;
			case "Right":
				_dynFlipState = 3;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -270);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(2);
				_dynFlipIndexList.Add(5);
				_dynFlipIndexList.Add(7);
				_virtualMoves.Add(RingMove.FLIP_RIGHT);
				break;
			
		}
		
        _virtualMoveRts.Add(_virtualMoveRt);
        _virtualMoveRt = 0;
	}
	
	/// <summary>
	/// Same as the string overload, with the codes 0, 4, 6 and 2 standing for up, down, left and
	/// right.
	/// </summary>
	private void FlipDirection(int dir)
	{
		switch(dir)
		{
			case 0:
				_dynFlipState = 2;
				if(_flipSnap)
				{					
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -180);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipArrow.gameObject.SetActive(false);
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(0);
				_dynFlipIndexList.Add(3);
				_dynFlipIndexList.Add(5);
				_virtualMoves.Add(RingMove.FLIP_UP);
				break;
			case 4:
				_dynFlipState = 0;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, 0);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(1);
				_dynFlipIndexList.Add(4);
				_dynFlipIndexList.Add(7);
				_virtualMoves.Add(RingMove.FLIP_DOWN);
				break;
			case 6:
				_dynFlipState = 1;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -90);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(1);
				_dynFlipIndexList.Add(3);
				_dynFlipIndexList.Add(6);
				_virtualMoves.Add(RingMove.FLIP_LEFT);
				break;
			case 2:
				_dynFlipState = 3;
				if(_flipSnap)
				{
					StopCoroutine("YAnim");
					_flipY.transform.localEulerAngles = new Vector3(0, 0, -270);
				}
				else
				{
					StopCoroutine("YAnim");
					StartCoroutine("YAnim", _dynFlipState);
				}
				_flipY.gameObject.SetActive(true);
				_dynFlipIndexList.Clear();
				_dynFlipIndexList.Add(2);
				_dynFlipIndexList.Add(5);
				_dynFlipIndexList.Add(7);
				_virtualMoves.Add(RingMove.FLIP_RIGHT);
				break;
			
		}
		
        _virtualMoveRts.Add(_virtualMoveRt);
        _virtualMoveRt = 0;
	}
	
	// Flip SubMethods
	protected void FlipHelper()
	{	
		// Prepare MergeList
		InitMergeList();
		
		// Init intLists
		InitFlipList();
	}
	
	/// <summary>
	/// Sorts the slots in _dynFlipIndexList into the three flip lists. Equal pairs and empty pairs
	/// are left out, and the input list is cleared, so the lists must be refilled before another
	/// call.
	/// </summary>
	protected void InitFlipList()
	{
		_dynFlipExchangeIndexList.Clear();
		_dynFlipIntToExtIndexList.Clear();
		_dynFlipExtToIntIndexList.Clear();
		for(int i=0; i<_dynFlipIndexList.Count; i++)
		{
			int index = _dynFlipIndexList[i];
			if(_dynExternalIntList[index] != -1 
				&& _dynInternalIntList[index] != -1 
				&& _dynExternalIntList[index] != _dynInternalIntList[index])
			{
				_dynFlipExchangeIndexList.Add(index);
			}
			else if(_dynExternalIntList[index] == -1 
				&& _dynInternalIntList[index] != -1)
			{
				_dynFlipIntToExtIndexList.Add(index);
			}
			else if(_dynExternalIntList[index] != -1 
				&& _dynInternalIntList[index] == -1)
			{
				_dynFlipExtToIntIndexList.Add(index);
			}
		}
		_dynFlipIndexList.Clear();
	}

	/// <summary>
	/// Applies a flip to the model. Exchanges swap values; a one-sided move empties the source slot
	/// and adds it to that ring's free queue, while the target slot is removed from its ring's
	/// queue.
	/// </summary>
	protected void Flip(bool clear)
	{
		for(int i=0; i<_dynFlipExchangeIndexList.Count; i++)
		{
			int index = _dynFlipExchangeIndexList[i];
			int intTmp = _dynExternalIntList[index];
			_dynExternalIntList[index] = _dynInternalIntList[index];
			_dynInternalIntList[index] = intTmp;
		}
		for(int i=0; i<_dynFlipIntToExtIndexList.Count; i++)
		{
			int index = _dynFlipIntToExtIndexList[i];
			_dynExternalIntList[index] = _dynInternalIntList[index];
			_dynInternalIntList[index] = -1;
			
			// Freed slots go to the end of the queue, so they receive new numbers after the slots
			// that were already free.
			_dynInternalOrderList.Add(index);
			_dynExternalOrderList.Remove(index);
		}
		for(int i=0; i<_dynFlipExtToIntIndexList.Count; i++)
		{
			int index = _dynFlipExtToIntIndexList[i];
			_dynInternalIntList[index] = _dynExternalIntList[index];
			_dynExternalIntList[index] = -1;
			
			_dynInternalOrderList.Remove(index);
			_dynExternalOrderList.Add(index);
		}
		
		// FlipAnim passes false so SetFlipItems can still read the classified lists after the
		// model changes.
		if(clear)
		{
			_dynFlipExchangeIndexList.Clear();
			_dynFlipIntToExtIndexList.Clear();
			_dynFlipExtToIntIndexList.Clear();
		}
	}
	
	/// <summary>
	/// With check, it classifies the flip, starts a translate animation for every value that moves,
	/// starts any merge and returns whether one started; without check it only returns to waiting
	/// for input.
	/// </summary>
	protected virtual bool OffFlip(bool check, float timeLimit)
	{
		if(check)
		{
			// Animation
			FlipHelper();
			if(_dynFlipExchangeIndexList.Count != 0 
				|| _dynFlipIntToExtIndexList.Count != 0
				|| _dynFlipExtToIntIndexList.Count != 0)
			{
				for(int i=0; i<_dynFlipExchangeIndexList.Count; i++)
				{
					int index = _dynFlipExchangeIndexList[i];
					FlipTranslateAnimAt(true, index, _dynExternalIntList[index], timeLimit);
					FlipTranslateAnimAt(false, index, _dynInternalIntList[index], timeLimit);
				}
				for(int i=0; i<_dynFlipIntToExtIndexList.Count; i++)
				{
					int index = _dynFlipIntToExtIndexList[i];
					FlipTranslateAnimAt(false, index, _dynInternalIntList[index], timeLimit);
				}
				for(int i=0; i<_dynFlipExtToIntIndexList.Count; i++)
				{
					int index = _dynFlipExtToIntIndexList[i];
					FlipTranslateAnimAt(true, index, _dynExternalIntList[index], timeLimit);
				}
			}
			
			// Merge The flipped number together
			if(_dynMergeIndexList.Count > 0)
			{	
				// Normal merges take 0.25 s; tutorial merges take 1 s with the indicators pulsing.
				if(_gameState != GameState.TUTORIAL)
				{
					MergeFunction(0.25f);
				}
				else
				{
					for(int i=0; i<_numOfDivision; i++)
					{
						if(i!=2&&i!=6)
						{
							_tutorialItem.IndicatingStart(_indicatorArr[i], new Vector3(_indicatorScale.x, Mathf.Sign(_indicatorArr[1].localScale.y) * _indicatorScale.y, _indicatorScale.z) , 0.2f);
						}
					}
					MergeFunction(1.0f);
				}
				return true;

			}
			return false;
		}

		if(_gameState != GameState.TUTORIAL)
		{
			_gameState = GameState.WAIT_FOR_INPUT;
		}
		else
		{
			_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
		}
		return false;
	}
	
	// Merge SubMethods
	protected void MergeHelper ()
	{
		// Order matters: ResetIntList computes the index changes that ResetOrderList uses, and the
		// merge list must be built from the re-indexed lists.
		ResetIntList();
		ResetOrderList();
		InitMergeList();
	}

	protected void InitMergeList()
	{
		_dynMergeOccur = false;
		_dynMergeIndexList.Clear();
		for(int i=0; i<_numOfDivision; i++)
		{
			// A slot merges only when both rings hold the same non-empty number.
			if(_dynExternalIntList[i] != -1 && _dynInternalIntList[i] != -1 && _dynExternalIntList[i] == _dynInternalIntList[i])
			{
				_dynMergeIndexList.Add(i);
				_dynMergeOccur = true;
			}
		}
	}
	
	/// <summary>
	/// Applies the merges in _dynMergeIndexList: it adds each merged value to the score, credits
	/// the current player in multiplayer, and doubles the value on the ring given by
	/// _dynIndicatorInner while emptying the other.
	/// </summary>
	protected void Merge(bool clear)
	{	
		_sNumOfMerge += _dynMergeIndexList.Count;
		_NumOfMerge  += _dynMergeIndexList.Count;
		for(int i=0; i<_dynMergeIndexList.Count; i++)
		{
			int index = _dynMergeIndexList[i];
			TextMesh tmpTextMesh = _scoreTransform.GetComponent<TextMesh>();
			int number = int.Parse(tmpTextMesh.text);
			// The score text is parsed and rewritten for each slot; merging two 4s adds 8.
			number += _dynInternalIntList[index] * 2;
			tmpTextMesh.text = number.ToString();
			
			// Save score in Multiplayer Label
			if(_isMultiplayer)
			{
				if(_playerOneTurn)
				{
					_playerOneScore += _dynInternalIntList[index] * 2;
				}
				else
				{
					
					_playerTwoScore += _dynInternalIntList[index] * 2;
				}
				
				int dif = _playerOneScore - _playerTwoScore;
				int negDif = _playerTwoScore - _playerOneScore;
				
				_scoreSetOne.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = (dif > 0) ? ("+"+dif.ToString()) : (dif.ToString());
				_scoreSetOne.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = (negDif > 0) ? ("+"+negDif.ToString()) : (negDif.ToString());
				
				_scoreSetTwo.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = (dif > 0) ? ("+"+dif.ToString()) : (dif.ToString());
				_scoreSetTwo.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = (negDif > 0) ? ("+"+negDif.ToString()) : (negDif.ToString());
			}
			
			//No.1 indiactorInner
			if(_dynIndicatorInner)
			{
				// The emptied slot is appended to that ring's free queue.
				_dynExternalIntList[index] = -1;
				_dynInternalIntList[index] *= 2;
				
				_dynExternalOrderList.Add(index);
			}
			else
			{
				_dynInternalIntList[index] = -1;
				_dynExternalIntList[index] *= 2;
				
				_dynInternalOrderList.Add(index);
			}
			
		}
		if(clear)
		{
			_dynMergeIndexList.Clear();
		}
	}
	
	// AddNumber SubMethods
	protected int AddNumberHelper()
	{
		// Picks a ring with probability proportional to its free slots. With 3 outer and 5 inner
		// free, _dynProb is 0.375, so a draw of 0.2 picks outer.
		if(_dynExternalOrderList.Count != 0 && _dynInternalOrderList.Count != 0)
		{
			_dynAddNumberChooser = UnityEngine.Random.Range(0f, 1f);
			float outProb = _dynExternalOrderList.Count;
			float totalProb = _dynExternalOrderList.Count + _dynInternalOrderList.Count;
			_dynProb = outProb / totalProb;
			if(_dynAddNumberChooser < _dynProb)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		else if(_dynExternalOrderList.Count == 0 && _dynInternalOrderList.Count != 0)
		{
			return 1;
		}
		else if(_dynExternalOrderList.Count != 0 && _dynInternalOrderList.Count == 0)
		{
			return 0;
		}
		else
		{
			// Both rings full means no place for a new number, which AddNumberAnim treats as game
			// over.
			return -1;
		}
	}
	
	/// <summary>
	/// Fills the head of the chosen ring's free queue, so that queue must not be empty; it then
	/// refreshes _preRingState.
	/// </summary>
	protected void AddNumber(bool _external, int number)
	{
		if(_external)
		{
			_dynExternalIntList[_dynExternalOrderList[0]] = number;			
			_dynExternalOrderList.RemoveAt(0);
		}
		else
		{
			_dynInternalIntList[_dynInternalOrderList[0]] = number;			
			_dynInternalOrderList.RemoveAt(0);
		}
		ResetPreRingState();
	}
	
	/*--------- Pushing State to Inspector-----------*/
	protected void PushRingStateToInspector(int addSloat, int addNum, int score)
	{
		// The merge flag is true when _dynMergeOccur differs from _dynIndicatorInner; for example,
		// a merge with the inner indicator gives false.
		_ringState = new RingState(_preRingState, 
			addSloat,
		 	addNum, 
		 	_dynMergeOccur == _dynIndicatorInner ? false : true, 
		 	_isTurnExternal, 
		 	_ringMove,
            _responseTime,
			score
		);
        // Virtual moves and their times are copied in pairs, so _virtualMoveRts must be at least
        // as long as _virtualMoves; every logging site adds to both together.
        int vCount = _virtualMoves.Count;



        if (vCount > 0)
        {
            _ringState.VirtualMoves = new RingMove[vCount];
            _ringState.VirtualRts = new float[vCount];
            for (int i = 0; i < vCount; i++)
            {
                _ringState.VirtualMoves[i] = _virtualMoves[i];
                _ringState.VirtualRts[i] = _virtualMoveRts[i];
            }
        }
		if(_isMultiplayer)
		{
			_moveInspector.PushRingState(_ringState, true);
		}
		else
		{
			_moveInspector.PushRingState(_ringState, false);
		}
	}
	
	// InitItem Methods
	protected void ResetIntList()
	{
		// Index change is current minus start wrapped into [0, 8). A clockwise step from slot 0 to
		// slot 7 gives 7, and seven left rotations equal one step the other way.
		_dynExtCurrentIndex = Mathf.FloorToInt((_externalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision;
		_dynExtIndexChange = Modular(_dynExtCurrentIndex, _dynStartDragExtIndex, _numOfDivision);
		for(int i=0; i<_dynExtIndexChange; i++)
		{
			_dynExternalIntList.Add(_dynExternalIntList[0]);
			_dynExternalIntList.RemoveAt(0);
		}
		
		_dynIntCurrentIndex = Mathf.FloorToInt((_internalRing.localEulerAngles.z + _dynAnglePerDivison / 2) / _dynAnglePerDivison) % _numOfDivision;
		_dynIntIndexChange = Modular(_dynIntCurrentIndex, _dynStartDragIntIndex, _numOfDivision);
		for(int i=0; i<_dynIntIndexChange; i++)
		{
			_dynInternalIntList.Add(_dynInternalIntList[0]);
			_dynInternalIntList.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Free-slot indices shift the same way as the int list: with a change of 1, slot 0 becomes
	/// Modular(0, 1, 8) = 7.
	/// </summary>
	protected void ResetOrderList()
	{	
		if(_dynExternalOrderList.Count != 0)
		{
			for(int i=0; i<_dynExternalOrderList.Count; i++)
			{
				_dynExternalOrderList[i] = Modular(_dynExternalOrderList[i], _dynExtIndexChange, _numOfDivision); 
			}
		}
		if(_dynInternalOrderList.Count != 0)
		{
			for(int i=0; i<_dynInternalOrderList.Count; i++)
			{
				_dynInternalOrderList[i] = Modular(_dynInternalOrderList[i], _dynIntIndexChange, _numOfDivision); 
			}
		}
	}
	
	/// <summary>
	/// Rotates the item list of the turned ring by one, matching the rotation of its int list.
	/// </summary>
	protected void ResetItemList(RingMove ringMove)
	{
		switch(ringMove)
		{
			case RingMove.TURN_CLOCKWISE_EXT:
				_externalItemList.Insert(0, _externalItemList[_externalItemList.Count-1]);
				_externalItemList.RemoveAt(_externalItemList.Count-1);
				break;
			case RingMove.TURN_CLOCKWISE_INT:
				_internalItemList.Insert(0, _internalItemList[_internalItemList.Count-1]);
				_internalItemList.RemoveAt(_internalItemList.Count-1);
				break;
			case RingMove.TURN_ANTICLOCKWISE_EXT:
				_externalItemList.Add(_externalItemList[0]);
				_externalItemList.RemoveAt(0);
				break;
			case RingMove.TURN_ANTICLOCKWISE_INT:
				_internalItemList.Add(_internalItemList[0]);
				_internalItemList.RemoveAt(0);
				break;
		}
	}
	
	/// <summary>
	/// Clears the shared score text, and in multiplayer also both players' totals and all four
	/// difference labels.
	/// </summary>
	protected void ResetScore()
	{
		if(!_isMultiplayer)
		{
			TextMesh tmpTextMesh = _scoreTransform.GetComponent<TextMesh>();
			tmpTextMesh.text = "0";
		}
		else
		{
			TextMesh tmpTextMesh = _scoreTransform.GetComponent<TextMesh>();
			tmpTextMesh.text = "0";
			
			_playerOneScore = 0;
			_playerTwoScore = 0;
			
			_scoreSetOne.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = "0";
			_scoreSetOne.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = "0";
			
			_scoreSetTwo.FindChild("Player_1").FindChild("Score").GetComponent<TextMesh>().text = "0";
			_scoreSetTwo.FindChild("Player_2").FindChild("Score").GetComponent<TextMesh>().text = "0";
		}
	}
	
	public void ResetIndicator(bool mergeIn)
	{
		// The indicators' y-scale sign shows which ring keeps merges: positive for inner.
		int valSign = mergeIn ? 1 : -1;
		for(int i=0; i<_numOfDivision; i++)
		{
			_indicatorArr[i].localScale = new Vector3(_indicatorArr[i].localScale.x, _indicatorScale.y * valSign, _indicatorArr[i].localScale.z);
			_indicatorArrMid[i].localScale = new Vector3(_indicatorArrMid[i].localScale.x, _indicatorScale.y * valSign, _indicatorArrMid[i].localScale.z);
			_indicatorArrOut[i].localScale = new Vector3(_indicatorArrOut[i].localScale.x, _indicatorScale.y * valSign, _indicatorArrOut[i].localScale.z);
		}
	}
	
	/// <summary>
	/// Converts the int lists into the 16-entry pre-move snapshot, with -1 stored as 0.
	/// </summary>
	public void ResetPreRingState()
	{
		// For push validation
		_preRingState = new int[16];
		for(int i=0; i<8; i++)
		{
			_preRingState[i] = (_dynExternalIntList[i]==-1)?0:_dynExternalIntList[i];
		}
		for(int i=0; i<8; i++)
		{
			_preRingState[i+8] = (_dynInternalIntList[i]==-1)?0:_dynInternalIntList[i];
		}
	}
	
	/// <summary>
	/// Fills both free queues with every slot, then shuffles each independently with a Fisher-Yates
	/// pass.
	/// </summary>
	protected void InitOrderList()
	{
		_dynExternalOrderList.Clear();
		_dynInternalOrderList.Clear();
		for(int i=0; i<_numOfDivision; i++)
		{
			_dynExternalOrderList.Add(i);
			_dynInternalOrderList.Add(i);
		}
		
		for (int i = 0; i < _numOfDivision; i++)
		{ 
	        // Swaps slot i with a random slot from i to the end; for example i = 0 with a draw of
	        // 0.5 at 8 slots gives index 4.
	        int tmpIndex = (int)(i + UnityEngine.Random.Range(0f,1f) * (_numOfDivision - i));
	        int valueOfIndex = _dynExternalOrderList[tmpIndex];
			_dynExternalOrderList[tmpIndex] = _dynExternalOrderList[i];
			_dynExternalOrderList[i] = valueOfIndex;
			
			tmpIndex = (int)(i + UnityEngine.Random.Range(0f,1f) * (_numOfDivision - i));
			valueOfIndex = _dynInternalOrderList[tmpIndex];
			_dynInternalOrderList[tmpIndex] = _dynInternalOrderList[i];
			_dynInternalOrderList[i] = valueOfIndex;
		}
	}
	
	/// <summary>
	/// Builds three rings of indicator arrows around the centre, one per slot, placed clockwise
	/// from the top and rotated to face their slot.
	/// </summary>
	protected void InitIndicator()
	{
		// Array initiate
		_indicatorArr = new Transform[_numOfDivision];
		_indicatorArrMid = new Transform[_numOfDivision];
		_indicatorArrOut = new Transform[_numOfDivision];
		
		// Initiate gameobject
		GameObject indicator = CreateGameObject("indicator", _displayTransform, Vector3.one, new Vector3(0, 0, -3));
		// Three parent objects hold the inner, middle and outer indicators at z -3.
		GameObject indicatorMid = CreateGameObject("indicatorMid", _displayTransform, Vector3.one, new Vector3(0, 0, -3));
		GameObject indicatorOut = CreateGameObject("indicatorOut", _displayTransform, Vector3.one, new Vector3(0, 0, -3));
	
		for(int i=0; i<_numOfDivision; i++)
		{
			// Initiate the indiactor
			Vector3 scale = _indicatorScale;
			// Slots 2 and 6 get zero scale, so they never show an indicator.
			if(i == 2 || i == 6)
				scale = Vector3.zero;

			Transform indicateTransform = CreateTransform(_indicatorTransform, "indicator_"+i, indicator.transform, scale,
			                                              RandomCircle(Vector3.zero, _indicatorPosRadius1, i * _dynAnglePerDivison), 
			                                              new Vector3(0, 0, -_dynAnglePerDivison*i));
			
			Transform indicateTransformMid = CreateTransform(_indicatorTransform, "indicatorMid_"+i, indicatorMid.transform, scale,
			                                              RandomCircle(Vector3.zero, _indicatorPosRadius2, i * _dynAnglePerDivison), 
			                                              new Vector3(0, 0, -_dynAnglePerDivison*i));
			// Only the inner indicator ring starts visible.
			indicateTransformMid.gameObject.SetActive(false);
			Transform indicateTransformOut = CreateTransform(_indicatorTransform, "indicatorOut_"+i, indicatorOut.transform, scale, 
			                                              RandomCircle(Vector3.zero, _indicatorPosRadius3, i * _dynAnglePerDivison), 
			                                              new Vector3(0, 0, -_dynAnglePerDivison*i));
			indicateTransformOut.gameObject.SetActive(false);			
			
			_indicatorArr[i] = indicateTransform;
			_indicatorArrMid[i] = indicateTransformMid;
			_indicatorArrOut[i] = indicateTransformOut;
		}
	}
	
	/// <summary>
	/// Every slot starts empty (-1) on both rings.
	/// </summary>
	protected void InitIntList()
	{
		// External
		_dynExternalIntList.Clear();
		_dynInternalIntList.Clear();
		for(int i=0; i<_numOfDivision; i++)
		{
			_dynExternalIntList.Add(-1);
			_dynInternalIntList.Add(-1);
		}
	}
	#endregion
	
	#region Public Method
	/// <summary>
	/// Re-enables the ring input and requests a new single or multiplayer round; the subclass loop
	/// acts on that state.
	/// </summary>
	public void InitNewGame()
	{	
		_inputDetector.GetComponent<BoxCollider>().enabled = true;

		if(_isMultiplayer)
		{
			_gameState = GameState.MULTI_ROUND_INTI;
		}
		else
		{
			_gameState = GameState.ROUND_INTI;
		}
	}
	
	public void InitMultiplayer() { 
		// Starts a new two-player game: it resets all board and score state, places a 2 on each
		// ring, records the first state as the only history entry, and waits for player one.
		SettingOn(true);
		
		_isFirstInputReceived = false;
		_dynIsGameOver = false;
		// The turned ring comes from the user's profile setting.
		_isTurnExternal = _appMgr.DataMgr.SelectedUserProfile.TurnExternal; 
		_tutorialState = TutorialState.TUTORIAL_OFF;
		_tutorialItem.FlipLightOff();
		_isTutorialShown = true;
		
		_isMultiplayer = true;
		_playerOneTurn = true;
		DisplayMulitplayer();
		
		// ResetVariables
		ResetScore();
		_dynIndicatorInner = true;
		ResetIndicator(_dynIndicatorInner);
		// The queues and int lists must be reset before InitFirstRingState, which reads the queue
		// heads, and before AddNumber fills those same slots.
		InitOrderList();
		InitIntList();
		InitItem();
		
		// AddNumber initiate
		InitFirstRingState();
		// The starting board is always a 2 on each ring, in each queue's head slot.
		AddNumber(true, 2);
		AddNumber(false, 2);
		DisplayItem();
		
		// Session count reset
		_responseTime = 0;
		_GameDuration = 0;
        _virtualMoveRt = 0;
			
		// Counter Reset
		_NumOfMerge = 0;
		_TurnAntiClockwise = 0;
		_TurnClockwise = 0;
		_OffFlipUp = 0;
		_OffFlipDown = 0;
		_OffFlipLeft = 0;
		_OffFlipRight = 0;
		_TotalNumOfMove = 0;
		_NumOfMerge = 0;
		
		// Save again (due to the NumberSchema)
		Save(false, true);
		// Save(false, true) replaces the saved history with the first state only.
		_gameState = GameState.WAIT_FOR_INPUT;
	}
	
	/// <summary>
	/// Starts a new single-player game like InitMultiplayer, and also hides the multiplayer
	/// objects, centres the input detector and stamps the game start time.
	/// </summary>
	public void InitRound()
	{
		SettingOn(true);

		_isFirstInputReceived = false;
		_isAutoPlayRun = false;
		_dynIsGameOver = false;
		// The turned ring comes from the user's profile setting.
		_isTurnExternal = _appMgr.DataMgr.SelectedUserProfile.TurnExternal; 
		_tutorialState = TutorialState.TUTORIAL_OFF;
		_tutorialItem.FlipLightOff();
		_isTutorialShown = true;
		
		_isMultiplayer = false;
		_turnPlaneTransform.gameObject.SetActive(false);
		_scoreSetOne.gameObject.SetActive(false);
		_scoreSetTwo.gameObject.SetActive(false);
		_inputDetector.localPosition = new Vector3(0, 0, _inputDetector.localPosition.z);
		
		// ResetVariables
		ResetScore();
		_dynIndicatorInner = true;
		ResetIndicator(_dynIndicatorInner);
		InitOrderList();
		InitIntList();
		InitItem();
		
		// AddNumber initiate
		InitFirstRingState();
		AddNumber(true, 2);
		AddNumber(false, 2);
		DisplayItem();
		
		// Preset ringStates
		ResetPreRingState();
		
		// Session count reset
		RingAppManager.Instance.SelectedUserProfile.StartGameTimestamp = GetCurrentTimestamp(0);
		// Response timing restarts for the first move.
		_responseTime = 0;
        _recordRT = false;
		_GameDuration = 0;
        _virtualMoveRt = 0;
		// Counter Reset
		_NumOfMerge = 0;
		_TurnAntiClockwise = 0;
		_TurnClockwise = 0;
		_OffFlipUp = 0;
		_OffFlipDown = 0;
		_OffFlipLeft = 0;
		_OffFlipRight = 0;
		_TotalNumOfMove = 0;
		_NumOfMerge = 0;
		
		// Save again (due to the NumberSchema)
		Save(false, true);
		_gameState = GameState.WAIT_FOR_INPUT;
	}
	
	/// <summary>
	/// Records the opening state before the starting numbers are added. The outer queue head is the
	/// slot that holds 2 in the pre-state, and the inner queue head plus 8 is the add slot.
	/// </summary>
	protected void InitFirstRingState()	
	{
		_moveInspector.Init();
		int addSloat = _dynInternalOrderList[0]+8;
		int addNum = _dynExternalOrderList[0];
		
		// For push validation
		int[] _newPreRingState = new int[16];
		
		for(int i=0; i<8; i++)
		{
			_newPreRingState[i] = 0;
		}
		for(int i=0; i<8; i++)
		{
			_newPreRingState[i+8] = 0;
		}
		
		_newPreRingState[addNum] = 2;
		
		_ringState = new RingState(_newPreRingState, 
			addSloat,
			2, 
			_dynIndicatorInner,
			_isTurnExternal, 
			RingMove.NONE,
            0,
			0
		);
		// Pushed with the same second argument as a single-player state, even when called from
		// InitMultiplayer.
		_moveInspector.PushRingState(_ringState, false);
	}
	
	/// <summary>
	/// Sets up the solo tutorial: it turns the inner ring, disables the settings and report
	/// buttons, shows the start plane for 1.5 s, then a fixed board with the hand hint, and waits
	/// for input after 3 s.
	/// </summary>
	protected IEnumerator InitTutorial()
	{
		_isTurnExternal = false;
		_tutorialItem.FlipLightOff();
		_isMultiplayer = false;
		SettingOn(false);
		ReportOn(false);
		
		// ResetVariables
		_dynIndicatorInner = true;
		ResetIndicator(_dynIndicatorInner);
		ResetScore();
		InitOrderList();
		InitIntList();
		InitItem();
		_turnPlaneTransform.gameObject.SetActive(false);
		_scoreSetOne.gameObject.SetActive(false);
		_scoreSetTwo.gameObject.SetActive(false);

		_tutorialItem.TutorialStartPlaneOn(true);
		
		// Timers here use scaled time, so the sequence stalls while timeScale is 0.
		float timer = 0;
		while(timer < 1.5f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		_tutorialItem.TutorialStartPlaneOn(false);
		_inputDetector.localPosition = new Vector3(0, 0, _inputDetector.localPosition.z);
		
		// AddNumber initiate
		_dynInternalIntList[7] = 2;
		_dynInternalOrderList.Remove(0);
		
		_dynExternalIntList[6] = 2;
		_dynExternalOrderList.Remove(6);
		
		// The fixed tutorial board is drawn before the hand hint appears.
		DisplayItem();
		_tutorialItem.HandAntiClockwise(false);

		timer = 0;
		while(timer < 3)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}

		// Initiate Tutorial State
		_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
	}
	
	/// <summary>
	/// Same as InitTutorial for the two-player tutorial, adding the turn display, a 3 s score popup
	/// and the hand hint before input is accepted.
	/// </summary>
	protected IEnumerator InitBattleTutorial()
	{
		_isTurnExternal = false;
		_tutorialItem.FlipLightOff();
		_isMultiplayer = true;
		SettingOn(false);
		ReportOn(false);
		
		_isTutorialShown = true;
		
		_isMultiplayer = true;
		_playerOneTurn = true;
		
		// ResetVariables
		_dynIndicatorInner = true;
		ResetIndicator(_dynIndicatorInner);
		ResetScore();
		InitOrderList();
		InitIntList();
		InitItem();
		_turnPlaneTransform.gameObject.SetActive(false);
		_scoreSetOne.gameObject.SetActive(false);
		_scoreSetTwo.gameObject.SetActive(false);
		
		_tutorialItem.BattleTutorialStartPlaneOn(true);
		
		float timer = 0;
		while(timer < 1.5f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		_tutorialItem.BattleTutorialStartPlaneOn(false);
		_inputDetector.localPosition = new Vector3(0, 0, _inputDetector.localPosition.z);
		
		// AddNumber initiate
		_dynInternalIntList[7] = 2;
		_dynInternalOrderList.Remove(0);
		
		_dynExternalIntList[6] = 2;
		_dynExternalOrderList.Remove(6);
		
		DisplayItem();
		DisplayMulitplayer();
		
		
		// Initiate player one multiplayer
		_tutorialItem.ObjectPopUp(4, 3.0f); // Display the two set of scores
		

		timer = 0;
		while(timer < 3)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		// Popup tutorial hand
		_tutorialItem.HandAntiClockwise(true);
		
		timer = 0;
		while(timer < 3)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}

		// Initiate Tutorial State
		_tutorialState = TutorialState.TUTORIAL_WAIT_FOR_INPUT;
	}
	
	/// <summary>
	/// Subclass hook that builds the slot items; the base does nothing.
	/// </summary>
	public virtual void InitItem(){}
	
	/*--------- Save & Load -----------*/
	public void Save(bool saveGameOver, bool resetRingState)
	{
		// Copy all the data to the RingProduct structure
		RingUserProfile tmpUserProfile = _appMgr.DataMgr.SelectedUserProfile;
		// Saved board arrays are reallocated when missing or sized differently from the ring, then
		// overwritten slot by slot.
		if(tmpUserProfile.ExternalIntArr == null 
			|| tmpUserProfile.InternalIntArr == null
			|| tmpUserProfile.ExternalIntArr.Length != _numOfDivision
			|| tmpUserProfile.InternalIntArr.Length != _numOfDivision)
		{
			tmpUserProfile.ExternalIntArr = new int[_numOfDivision];
			tmpUserProfile.InternalIntArr = new int[_numOfDivision];
		}
		for(int i=0; i<(_numOfDivision); i++)
		{
			tmpUserProfile.ExternalIntArr[i] = _dynExternalIntList[i];
			tmpUserProfile.InternalIntArr[i] = _dynInternalIntList[i];
		}
		tmpUserProfile.Score = _scoreTransform.GetComponent<TextMesh>().text;
		// Both scores are kept as text, so both must parse as integers.
		if(int.Parse(tmpUserProfile.HighestScore) < int.Parse(tmpUserProfile.Score))
		{
			tmpUserProfile.HighestScore = tmpUserProfile.Score;
		}
		tmpUserProfile.IndicatorInner = _dynIndicatorInner;
		tmpUserProfile.TurnExternal = _isTurnExternal;
		tmpUserProfile.HelpShown = _isTutorialShown;
		tmpUserProfile.BattleTutorialShown = _isBattleTutorialShown;
		// The free queues are stored in order with their counts, which Load uses to rebuild them.
		tmpUserProfile.ExternalOrderArrCount = _dynExternalOrderList.Count;
		tmpUserProfile.InternalOrderArrCount = _dynInternalOrderList.Count;
		tmpUserProfile.ExternalOrderArr = new int[_dynExternalOrderList.Count];
		tmpUserProfile.InternalOrderArr = new int[_dynInternalOrderList.Count];
		for(int i=0; i<_dynExternalOrderList.Count; i++)
		{
			tmpUserProfile.ExternalOrderArr[i] = _dynExternalOrderList[i];
		}
		for(int i=0; i<_dynInternalOrderList.Count; i++)
		{
			tmpUserProfile.InternalOrderArr[i] = _dynInternalOrderList[i];
		}
		// The state history is replaced at game start, started when absent, and otherwise grown by
		// copying into an array one longer for each added number.
		if(resetRingState)
		{
			tmpUserProfile.RingState = new RingState[]{_ringState}; 
		}
		else if(tmpUserProfile.RingState == null)
		{
			tmpUserProfile.RingState = new RingState[]{_ringState};
		}
		else
		{
			int origLength = tmpUserProfile.RingState.Length;
			RingState[] tmpRSArr = new RingState[origLength+1];
			for(int i=0; i<origLength; i++)
			{
				tmpRSArr[i] = tmpUserProfile.RingState[i];
			}
			tmpRSArr[origLength] = _ringState;
			tmpUserProfile.RingState = tmpRSArr;
		}
		
		// New Data
		tmpUserProfile.IsMultiplayer = _isMultiplayer;
		tmpUserProfile.PlayerOneTurn = _playerOneTurn;
		tmpUserProfile.SplitPortrait = _splitPortrait;
		tmpUserProfile.IsSplit = _isSplit;
		tmpUserProfile.PlayerOneScore = _playerOneScore;
		tmpUserProfile.PlayerTwoScore = _playerTwoScore;
		
		// Game Over
		tmpUserProfile.IsGameOver = _dynIsGameOver;
		
		// Save game play data
		tmpUserProfile.TurnAntiClockwise = _TurnAntiClockwise;
		tmpUserProfile.TurnClockwise = _TurnClockwise;
		tmpUserProfile.OffFlipDown = _OffFlipDown;
		tmpUserProfile.OffFlipLeft = _OffFlipLeft;
		tmpUserProfile.OffFlipUp = _OffFlipUp;
		tmpUserProfile.OffFlipRight = _OffFlipRight;
		tmpUserProfile.NumOfMerge = _NumOfMerge;
		// The saved total adds the four flips and two turn directions; no-turns and cancelled
		// flips are not counted.
		tmpUserProfile.TotalNumOfMove = _TurnAntiClockwise + _TurnClockwise 
			+ _OffFlipUp + _OffFlipDown + _OffFlipLeft + _OffFlipRight;
		tmpUserProfile.GameDuration = _GameDuration;
		tmpUserProfile.PlayTimeLimit = _playTimeLimit;
		
		// Save PlayHistoryItem
		if(saveGameOver)
		{
			// At game over a history item takes the profile's timestamps, which are then cleared
			// for the next game, along with counters, states, settings and device info.
			RingPlayHistoryItemProxy saveProduct = new RingPlayHistoryItemProxy();
			
			// ReportTime
			saveProduct.ReportTimestamp = tmpUserProfile.StartGameTimestamp;
			saveProduct.FirstMoveTimestamp = tmpUserProfile.FirstMoveGameTimestamp;
			saveProduct.GameOverTimestamp = tmpUserProfile.GameOverTimestamp;
			tmpUserProfile.StartGameTimestamp = string.Empty;
			tmpUserProfile.FirstMoveGameTimestamp = string.Empty;
			tmpUserProfile.GameOverTimestamp = string.Empty;
			
			saveProduct.Score = tmpUserProfile.Score;
			saveProduct.TurnAntiClockwise = _TurnAntiClockwise;
			saveProduct.TurnClockwise = _TurnClockwise;
			saveProduct.OffFlipDown = _OffFlipDown;
			saveProduct.OffFlipLeft = _OffFlipLeft;
			saveProduct.OffFlipUp = _OffFlipUp;
			saveProduct.OffFlipRight = _OffFlipRight;
			saveProduct.NumOfMerge = _NumOfMerge;
			saveProduct.TotalNumOfMove = _TurnAntiClockwise + _TurnClockwise 
			     + _OffFlipUp + _OffFlipDown + _OffFlipLeft + _OffFlipRight;
			saveProduct.GameDuration = _GameDuration;
			saveProduct.RingState = tmpUserProfile.RingState;
			// Float division, so a game with zero moves gives NaN or infinity rather than an
			// error.
			saveProduct.AveMergePerMove = (float)_NumOfMerge/saveProduct.TotalNumOfMove;
			saveProduct.IsUploaded = false;
			saveProduct.IsReported = false;
			saveProduct.ReportJSON = string.Empty;
			saveProduct.ReportReference = string.Empty;
			saveProduct.IsSubmitted = false;
			saveProduct.IsSubmitting = false;
			saveProduct.EmployerRefStr = string.Empty;
			saveProduct.Comment = string.Empty;
			
			// Device Info
			DeviceInfo deviceInfo = new DeviceInfo();
			// Game Setting
			RingGameSetting ringGameSetting = new RingGameSetting();
			ringGameSetting.isTurnExternal = _isTurnExternal;
			ringGameSetting.musicVolume = _appMgr.DataMgr.UserMaster.MusicVolume;
			ringGameSetting.soundVolume = _appMgr.DataMgr.UserMaster.SoundVolume;
			ringGameSetting.gameTimeLimit = _playTimeLimit;
			saveProduct.GameSettingItem = ringGameSetting;
			saveProduct.DeviceInfoItem = deviceInfo;
			
			float tmpAveResponseTime = 0;
			for(int i=0; i<saveProduct.RingState.Length; i++)
			{
				tmpAveResponseTime += saveProduct.RingState[i].ResponseTime;
			}
			// Average response time is the sum over all stored states divided by the move count.
			saveProduct.AveResponseTime = tmpAveResponseTime / saveProduct.TotalNumOfMove;
			
			saveProduct.IsDirty = true;
			saveProduct.IsComplete = true; 
			saveProduct.IsLoaded = false;
			
			tmpUserProfile.AddPlayHistoryItem(saveProduct);
			RingAppManager.Instance.DisplayAddHistory();
		}
	}
	
	/// <summary>
	/// Restores a saved game into the lists. The lists must already have _numOfDivision entries
	/// (ResumeSavedGame runs InitIntList first), and nothing happens if no board was saved.
	/// </summary>
	public void Load()
	{
		RingUserProfile tmpUserProfile = _appMgr.DataMgr.SelectedUserProfile;
		if(tmpUserProfile.ExternalIntArr == null){return;}
		// Copy all the data to the RingProduct structure
		for(int i=0; i<_numOfDivision; i++)
		{
			_dynExternalIntList[i] = tmpUserProfile.ExternalIntArr[i];
			_dynInternalIntList[i] = tmpUserProfile.InternalIntArr[i];
		}
		_scoreTransform.GetComponent<TextMesh>().text = tmpUserProfile.Score;
		_dynIndicatorInner = tmpUserProfile.IndicatorInner;
		_isTurnExternal = tmpUserProfile.TurnExternal;
		_isTutorialShown = tmpUserProfile.HelpShown;
		_isBattleTutorialShown = tmpUserProfile.BattleTutorialShown;
		_dynExternalOrderList.Clear();
		_dynInternalOrderList.Clear();
		// Queues are rebuilt from the stored counts, not from the array lengths.
		for(int i=0; i<tmpUserProfile.ExternalOrderArrCount; i++)
		{
			_dynExternalOrderList.Add(tmpUserProfile.ExternalOrderArr[i]);
		}
		for(int i=0; i<tmpUserProfile.InternalOrderArrCount; i++)
		{
			_dynInternalOrderList.Add(tmpUserProfile.InternalOrderArr[i]);
		}
		if(tmpUserProfile.RingState != null)
		{
			for(int i=0; i<tmpUserProfile.RingState.Length; i++)
			{
				// Every stored state is replayed into the move inspector, with true as the second
				// argument whatever mode was saved.
				_moveInspector.PushRingState(tmpUserProfile.RingState[i], true);
			}
		}
		
		// New Data
		_dynIsGameOver = tmpUserProfile.IsGameOver;
		_isMultiplayer = tmpUserProfile.IsMultiplayer;
		_playerOneTurn = tmpUserProfile.PlayerOneTurn;
		_splitPortrait = tmpUserProfile.SplitPortrait;
		_isSplit = tmpUserProfile.IsSplit;
		_playerOneScore = tmpUserProfile.PlayerOneScore;
		_playerTwoScore = tmpUserProfile.PlayerTwoScore;
		
		_TurnAntiClockwise = tmpUserProfile.TurnAntiClockwise;
		_TurnClockwise = tmpUserProfile.TurnClockwise;
		_OffFlipDown = tmpUserProfile.OffFlipDown;
		_OffFlipLeft = tmpUserProfile.OffFlipLeft;
		_OffFlipUp = tmpUserProfile.OffFlipUp;
		_OffFlipRight = tmpUserProfile.OffFlipRight;
		_NumOfMerge = tmpUserProfile.NumOfMerge;
		_GameDuration = tmpUserProfile.GameDuration;
		_playTimeLimit = tmpUserProfile.PlayTimeLimit;
		
		// The snapshot is refreshed so the next pushed state starts from the loaded board.
		ResetPreRingState();
	}
	#endregion
	#region Timer
	protected void FlipTimerIncrease()
	{
		_dynFlipTimer += Time.deltaTime;
	}
	
	protected void gameOverTimerIncrease()
	{
		_gameOverTimer += Time.deltaTime;
	}
	#endregion
	#region Static Initiator
	/// <summary>
	/// The nested initializer sets parent, local scale and local position on the new object's own
	/// transform, in that order.
	/// </summary>
	protected GameObject CreateGameObject(string name, Transform parent, Vector3 scale, Vector3 position)
	{	
		return new GameObject(name){transform = {
						parent = parent,
						localScale = scale,
						localPosition = position
					}};
	}
	
	/// <summary>
	/// Instantiates the prefab and sets the name, parent, then local position, rotation and scale,
	/// so the local values apply under the new parent.
	/// </summary>
	protected Transform CreateTransform(Transform prefab, string name
	                                    , Transform parent
	                                    , Vector3 localScale
	                                    , Vector3 localPosition
	                                    , Vector3 localEulerAngles)
	{
		Transform createTransform = Instantiate(prefab) as Transform;
		createTransform.name = name;
		createTransform.parent = parent;
		createTransform.localPosition = localPosition;
		createTransform.localEulerAngles = localEulerAngles;
		createTransform.localScale = localScale;
		return createTransform;
	}
	
	// Sin for x and Cos for y, so the angle (in degrees) runs clockwise from the top
	protected Vector3 RandomCircle( Vector3 center, float radius, float ang){ 
		// For example ang 90 with radius 2 around the origin gives (2, 0); z is fixed at -0.1
		// whatever the centre's z.
		Vector3 pos; 
		pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad); 
		pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
		pos.z = -.1f; 
		return pos; 
	} 
	#endregion
	
	#region Coroutines
	/// <summary>
	/// Moves a transform from origin toward endpt in local space over timeLimit seconds.
	/// </summary>
	protected IEnumerator ItemTranslate(Transform transform, Vector3 origin, Vector3 endpt, float timeLimit)
	{
		float time = 0;
		while(time < timeLimit)
		{
			transform.localPosition = Vector3.Lerp(origin, endpt, time * 1 / timeLimit);
			yield return 0;
			time += Time.deltaTime;
		}
	}
	
	#endregion
	#region Methods
	/// <summary>
	/// Returns a - b raised by mod until it is not negative. With both inputs in [0, mod) the
	/// result stays in that range; for example Modular(1, 3, 8) = 6.
	/// </summary>
	protected int Modular(int a, int b, int mod){
		int amb = (a-b);
		while(amb < 0){
			amb = amb + mod;
		}
		return amb;
	}
	#endregion
	/// <summary>
	/// Flips the y-scale sign of the inner indicators over 0.2 * factor seconds, starting from the
	/// sign indicator 0 has now, and skips slots 2 and 6.
	/// </summary>
	protected IEnumerator IndicatorAnim(float factor)
	{
		Vector3 originScale = new Vector3(_indicatorScale.x, Mathf.Sign(_indicatorArr[0].localScale.y) * Mathf.Abs(_indicatorScale.y), _indicatorScale.z);
		Vector3 endScale = new Vector3(originScale.x, originScale.y * (-1), originScale.z);
		
		float timeLimit = 0.2f;
		float time = 0;
		while(time < timeLimit*factor)
		{
			for(int i=0; i<_numOfDivision; i++)
			{
				if(i!=2 && i!=6)
				{
	 				_indicatorArr[i].localScale = Vector3.Lerp(originScale, endScale, time * 1 / (timeLimit*factor));
				}
			}
			yield return 0;
			time += Time.deltaTime;
		}
		for(int i=0; i<_numOfDivision; i++)
		{
			if(i!=2 && i!=6)
			{
				_indicatorArr[i].localScale = endScale;
			}
		}
	}
	
	#region Game Over and check autoSave 
	/// <summary>
	/// Ends the game: shows an interstitial, blocks ring input, logs the score, pushes a final
	/// state with add slot and number 0, saves it with a history item, and switches to END.
	/// </summary>
	public virtual void PrepareGameOver()
	{
		if(AdsControl.Instance != null)
		{	
		AdsControl.Instance.ShowInterstitialAd();
		}
		
		_dynIsGameOver = true;
		_inputDetector.GetComponent<BoxCollider>().enabled = false;
		
        // Counts finished games in this session.
        _NumOfRound++; // Add up the number of round 
        _gameOverTimer = 0;
		
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("Score: ", ""+ _appMgr.SelectedUserProfile.Score);
		if(_appMgr.FlurryAgent != null)
		{
		_appMgr.FlurryAgent.LogEvent("Game over", parameters, false);
		}
		//setting int as 0, so i should take the last one
		int stateScore = int.Parse(_scoreTransform.GetComponent<TextMesh>().text);
		// The final state uses slot 0 and number 0 to mean that no number was added.
		PushRingStateToInspector(0, 0, stateScore);
		RingUserProfile tmpUserProfile = _appMgr.SelectedUserProfile;
		tmpUserProfile.GameOverTimestamp = GetCurrentTimestamp(0);
		Save(true, false);
		_setGameOver = true;
		_gameState = GameState.END;
	}
	
	/// <summary>
	/// Meant to be called each frame after game over: the game-over art shows for the first 1.5 s
	/// of _gameOverTimer, then the new-game catcher appears and touch releases are routed to
	/// ButtonSwitch.
	/// </summary>
	public virtual void SetGameOver()
	{		
		
		if(_gameOverTimer <= 1.5f){
		_gameOver.gameObject.SetActive(true);
		_gameOverPlane.gameObject.SetActive(true);
		}
		else
		{
		_gameOver.gameObject.SetActive(false);
		_gameOverPlane.gameObject.SetActive(false);
		_gameOverNewGameDetect.gameObject.SetActive(true);
		
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				ButtonSwitch(Input.GetTouch(0).position);
			}
		}
		}
	}
	
	/// <summary>
	/// Coroutine version: after 1.5 s a single-player game opens the report, where Update stops
	/// timing, and multiplayer shows the new-game catcher.
	/// </summary>
	public virtual IEnumerator SetGameOverCoroutine()
	{	
		_gameOver.gameObject.SetActive(true);
		_gameOverPlane.gameObject.SetActive(true);
		
		float timer = 0;
		while(timer < 1.5f)
		{
			yield return 0;
			{
				timer += Time.deltaTime;
			}
		}
		_gameOver.gameObject.SetActive(false);
		_gameOverPlane.gameObject.SetActive(false);
		if(!_isMultiplayer)
		{   
            _ringReport.ShowReport();
			_gameState = GameState.REPORT;
		}
		else
			_gameOverNewGameDetect.gameObject.SetActive(true);

	}
	#endregion
	#region Multiplayer
	/// <summary>
	/// Passes the turn: it moves the plane and detector, or switches the indicators, to the layout
	/// for the other player, the reverse of DisplayMulitplayer, and then toggles _playerOneTurn.
	/// </summary>
	public void TurnPlaneFlip()
	{
		if(_playerOneTurn)
		{
			if(_splitPortrait)
			{
				if(_isSplit)
				{
				_turnPlaneTransform.localPosition = new Vector3(0, 10, _turnPlaneTransform.localPosition.z);
				_inputDetector.localPosition = new Vector3(0, -6, _inputDetector.localPosition.z);
				}
				else
				{
					_scoreSetTwo.FindChild("TurnIndicator_1").gameObject.SetActive(false);
					_scoreSetTwo.FindChild("TurnIndicator_2").gameObject.SetActive(true);
				}
			}
			else
			{
				if(_isSplit)
				{
				_turnPlaneTransform.localPosition = new Vector3(-10, 0, _turnPlaneTransform.localPosition.z);
				_inputDetector.localPosition = new Vector3(6, 0, _inputDetector.localPosition.z);
				}
				else
				{
					_scoreSetOne.FindChild("TurnIndicator_1").gameObject.SetActive(false);
					_scoreSetOne.FindChild("TurnIndicator_2").gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if(_splitPortrait)
			{
				if(_isSplit)
				{
				_turnPlaneTransform.localPosition = new Vector3(0, -10, _turnPlaneTransform.localPosition.z);
				_inputDetector.localPosition = new Vector3(0, 6, _inputDetector.localPosition.z);
				}
				else
				{
					_scoreSetTwo.FindChild("TurnIndicator_1").gameObject.SetActive(true);
					_scoreSetTwo.FindChild("TurnIndicator_2").gameObject.SetActive(false);
				}
			}
			else
			{
				if(_isSplit)
				{
				_turnPlaneTransform.localPosition = new Vector3(10, 0, _turnPlaneTransform.localPosition.z);
				_inputDetector.localPosition = new Vector3(-6, 0, _inputDetector.localPosition.z);
				}
				else
				{
					_scoreSetOne.FindChild("TurnIndicator_1").gameObject.SetActive(true);
					_scoreSetOne.FindChild("TurnIndicator_2").gameObject.SetActive(false);
				}
			}
		}
		_playerOneTurn = !_playerOneTurn;
	}
	#endregion
	#region Menu Setting
	/// <summary>
	/// Menu button 2 is enabled at full opacity or disabled at half opacity, in both its en and
	/// zh_TW labels.
	/// </summary>
	public void SettingOn(bool on)
	{
		if(on)
		{
			Color enColor = _pauseMenu._verticalButtonsMain[2].FindChild("en").renderer.material.color;
			Color zhTwColor = _pauseMenu._verticalButtonsMain[2].FindChild("zh_TW").renderer.material.color;
			_pauseMenu._verticalButtonsMain[2].FindChild("en").renderer.material.color = new Color(enColor.r, enColor.g, enColor.b, 1);
			_pauseMenu._verticalButtonsMain[2].FindChild("zh_TW").renderer.material.color = new Color(zhTwColor.r, zhTwColor.g, zhTwColor.b, 1);
			_pauseMenu._verticalButtonsMain[2].GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			Color enColor = _pauseMenu._verticalButtonsMain[2].FindChild("en").renderer.material.color;
			Color zhTwColor = _pauseMenu._verticalButtonsMain[2].FindChild("zh_TW").renderer.material.color;
			_pauseMenu._verticalButtonsMain[2].FindChild("en").renderer.material.color = new Color(enColor.r, enColor.g, enColor.b, 0.5f);
			_pauseMenu._verticalButtonsMain[2].FindChild("zh_TW").renderer.material.color = new Color(zhTwColor.r, zhTwColor.g, zhTwColor.b, 0.5f);
			_pauseMenu._verticalButtonsMain[2].GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	/// <summary>
	/// Same as SettingOn for menu button 3.
	/// </summary>
	public void ReportOn(bool on)
	{
		if(on)
		{
			Color enColor = _pauseMenu._verticalButtonsMain[3].FindChild("en").renderer.material.color;
			Color zhTwColor = _pauseMenu._verticalButtonsMain[3].FindChild("zh_TW").renderer.material.color;
			_pauseMenu._verticalButtonsMain[3].FindChild("en").renderer.material.color = new Color(enColor.r, enColor.g, enColor.b, 1);
			_pauseMenu._verticalButtonsMain[3].FindChild("zh_TW").renderer.material.color = new Color(zhTwColor.r, zhTwColor.g, zhTwColor.b, 1);
			_pauseMenu._verticalButtonsMain[3].GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			Color enColor = _pauseMenu._verticalButtonsMain[3].FindChild("en").renderer.material.color;
			Color zhTwColor = _pauseMenu._verticalButtonsMain[3].FindChild("zh_TW").renderer.material.color;
			_pauseMenu._verticalButtonsMain[3].FindChild("en").renderer.material.color = new Color(enColor.r, enColor.g, enColor.b, 0.5f);
			_pauseMenu._verticalButtonsMain[3].FindChild("zh_TW").renderer.material.color = new Color(zhTwColor.r, zhTwColor.g, zhTwColor.b, 0.5f);
			_pauseMenu._verticalButtonsMain[3].GetComponent<BoxCollider>().enabled = false;
		}
	}
	#endregion
	
	#region Tutorial and reset game
	/// <summary>
	/// Requests the solo tutorial from step ONE; the subclass loop runs InitTutorial when it sees
	/// TUTORIAL_INTI.
	/// </summary>
	public void StartTutorial()
	{
		_initTutorial = true;
		_gameState = GameState.TUTORIAL;
		_tutorialNumber = TutorialNumber.ONE;
		_tutorialState = TutorialState.TUTORIAL_INTI;	
	}
	
	/// <summary>
	/// Requests the battle tutorial from BATTLE_ONE.
	/// </summary>
	public void StartBattleTutorial()
	{
		_initTutorial = true;
		_gameState = GameState.TUTORIAL;
		_tutorialNumber = TutorialNumber.BATTLE_ONE;
		_tutorialState = TutorialState.TUTORIAL_INTI;
	}
	
	public void ResumeSavedGame()
	{
			// When the tutorial flag is unset a new round starts; otherwise the lists are reset to
			// full size before Load fills them, and the board, indicators and turn display are
			// redrawn.
			if(!_isTutorialShown)
			{
				InitRound();
			}
			else
			{
				//ResetVariables
				InitOrderList();
				InitIntList();
				InitItem();
				SettingOn(true);
				ReportOn(true);
				_tutorialItem.FlipLightOff();
				Load();
				ResetIndicator(_dynIndicatorInner);
				DisplayItem();
				if(_isMultiplayer)
				{
					DisplayMulitplayer();
				}
				_gameState = GameState.WAIT_FOR_INPUT;
				_tutorialState = TutorialState.TUTORIAL_OFF;
			}
	}
	
	public void TutorialWaitForInput()
	{
		// Each tutorial step allows only the input it teaches; Escape quits the app at any step.
		switch(_tutorialNumber)
		{
			case TutorialNumber.ONE:
				DetectInput(AllowedInput.AntiClockwise);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.TWO:
				DetectInput(AllowedInput.Clockwise);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.THREE:
				DetectInput(AllowedInput.Flip);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.FOUR:
				DetectInput(AllowedInput.Flip);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.BATTLE_ONE:
				DetectInput(AllowedInput.AntiClockwise);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.BATTLE_TWO:
				DetectInput(AllowedInput.Clockwise);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.BATTLE_THREE:
				DetectInput(AllowedInput.Flip);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.BATTLE_FOUR:
				DetectInput(AllowedInput.Flip);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
			case TutorialNumber.END:
				DetectInput(AllowedInput.None);
				if(Input.GetKeyDown(KeyCode.Escape)){  
					Application.Quit();
				}
				break;
		}
	}
	#endregion
	//provides a snapshot of the current UTC time, shifted back by offset seconds
	public string GetCurrentTimestamp(float offset = 0)
	{
		// Format has five fractional-second digits; an offset of 10 gives the time 10 seconds ago.
		return System.DateTime.UtcNow.AddSeconds(-offset).ToString("yyyy-MM-dd HH:mm:ss.fffff");
	}
	
	#region Virtual functions
	/// <summary>
	/// Empty display and merge hooks that subclasses override. EndDrag and OffFlip leave the state
	/// change after a merge to MergeFunction.
	/// </summary>
	public virtual void MergeFunction(float timeLimit){} // Merge
	public virtual void MoveBGItem() {} // EndDrag
	public virtual void AddNumberAnimAt(bool external, int index, int number){} // AddNumber
	public virtual void MergeAnimAt(bool external, int index, int number){} // Merge
	public virtual void MergeTranslateAnimAt(bool external, int index, int number, float timeLimit){} // Merge
	public virtual void FlipTranslateAnimAt(bool external, int index, int number, float timeLimit){} // Flip
	
	/// <summary>
	/// Base tutorial number step only waits one frame.
	/// </summary>
	public virtual IEnumerator AddNumberTutorial() {
		yield return 0;
	}
	/// <summary>
	/// Sets one slot's item to a number; ReplayRingState uses it after flips.
	/// </summary>
	public virtual void SetItem(bool external, int index, int number) {}
	/// <summary>
	/// Places items after a live flip, reading the flip lists FlipAnim keeps.
	/// </summary>
	public virtual void SetFlipItems() {}
	public virtual void DisplayItem() {} // the display of options depends on the skin different in gameplay & product
	/// <summary>
	/// Draws a whole RingState, used at the start of a replay.
	/// </summary>
	public virtual void DisplayRingState(RingState ringState) {} // the display of the replayed RingState
	#endregion
}
