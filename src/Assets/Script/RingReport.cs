/*
 * Drives the post-game report screen of the ring game. It takes a play-history item from the
 * selected user profile and runs RingCalculator and the per-game analysis objects (delay
 * gratification, risk response, hesitation, effort) on it. The results become scaled sprites,
 * instantiated wedge pieces and text meshes. Two RingStatistics sets are kept: one over all
 * history, which feeds the time-of-day and day-of-week charts, and one for the item being viewed,
 * which feeds the high-level graphics and, on the "last time" page, the lower charts. Touch input
 * is raycast onto page, tab, zoom and submit buttons, and also drives a rigidbody-backed scroll
 * view with drag, drift, edge easing and horizontal swipes between reports. Each report is
 * serialised by ToJSON without its outer braces, so fragments can be joined with profile and
 * upload fields before they are handed to BgRingReportDataUploadMgr.
 */
using TALVEFEN.Ring;
using VelveNo.Curious.Helper;
using VelveNo.Curious.Ring;
using VelveNo.Curious.Service;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Has to be wired in the scene with arrays of fixed sizes, because several loops use literal
/// counts. _hourCircle needs 24 entries, _timeTxt 6 and _goodTimeBadTimeRatioBar 8. _noOfMergeStack
/// needs at least 7, _noOfEmptySlotTriangles at least 14 and _dayOfWeekClocks 7.
/// _recognizePatternBalls may have any length, since its loops use the array's own length, but the
/// statistics must then hold at least that many pattern buckets.
/// </summary>
public class RingReport : MonoBehaviour
{
    private String RingReportVar = "------RingReportVar------";

    #region time trend const
    /// <summary>
    /// Full width, in local scale units, of the Type B hesitation empty bar. ShowHighLevelGraphics
    /// multiplies it by (1 - mean / 3), so a capped mean of 3 collapses the bar to zero and a mean
    /// of 0 leaves it at this width.
    /// </summary>
    public const float _hesitationTypeBEmptyBarScaleX = 6.355341f;
    #endregion

    #region time stamp

    public Vector3 _screenWorldFullScale;
    /// <summary>
    /// World-space point of the top-right screen corner, taken in Start through Camera.main. Its x
    /// is used as the right-hand edge and its negation as the left-hand edge when controls are
    /// placed. Twice its x is the width shared by the occupied-slot bars in GetBasicStat.
    /// </summary>
    public Vector3 _screenWorldScale;
    public Vector3 _bannerSize;
    public Vector3 _bannerPos;
    public Transform _footer;
    public Vector3 _footerPos;
    public Vector3 _footerSize;

    #endregion

    #region gameModeDependent
    /// <summary>
    /// Board whose state the report changes: debug mode sets it to REPORT in Start, and
    /// CancelReport either starts a new game on it or returns it to WAIT_FOR_INPUT.
    /// </summary>
    public RingBase _gameBoard;
    /// <summary>
    /// True when the report was opened through RunLoadReportFromMenu rather than ShowReport. It
    /// decides three things: whether the submit button reflects the item's submission state,
    /// whether the report JSON is stored and uploaded, and whether CancelReport starts a new game.
    /// </summary>
    public bool _isShowFromMenu;
    public bool _isLoadReportFromMenuDone;
    #endregion




    /// <summary>
    /// Cancel button and score block; Start pins them to the right and left screen edges by setting
    /// their local x to plus or minus _screenWorldScale.x.
    /// </summary>
    public Transform _cancelReport;
    public Transform _scoreTransform;

    /// <summary>
    /// Its enabled state doubles as the "report is open" flag: Update does nothing while it is off,
    /// and every raycast for buttons and drags goes through this camera.
    /// </summary>
    public Camera _reportCamera;

    /// <summary>
    /// Which metric the chart pages show: true for the RT pages, false for the count pages.
    /// ClickButton redraws only when the tab actually changes, and GetAllReport rewrites this flag
    /// along with the tab sprites.
    /// </summary>
    public bool _onPageRT;
    /// <summary>
    /// True when the lower charts draw from the all-history statistics, false when they draw from
    /// the item being viewed. The top time-of-day and day-of-week charts read all-history data
    /// whatever this flag says.
    /// </summary>
    public bool _onAllTime;

    #region page turner
    /// <summary>
    /// Tab and period buttons; each needs children named "normal" and "selected" with renderers,
    /// which are switched to show the current choice.
    /// </summary>
    public Transform _buttonTopAveRT;
    public Transform _buttonTopCount;
    public Transform _buttonAveRT;
    public Transform _buttonCount;

    public Transform _buttonLastTime;
    public Transform _buttonAllTime;

    /// <summary>
    /// Zero-based index of the play-history item being shown. ToPreReport, ToNextReport and the
    /// long-press stepping in Update keep it within 0 to PlayHistoryCount - 1. Submit, GetBasicStat
    /// and ToJSON(false) read it to pick the item.
    /// </summary>
    public int _playHistoryIndex;
    /// <summary>
    /// Holds PlayHistoryCount - 1, the last valid index, not the count itself. Every page label
    /// therefore prints index + 1 and this + 1, giving "3 / 5" for index 2 of five items.
    /// </summary>
    public int _playHistoryCount;
    public TextMesh _textMeshPlayHistoryIndex;
    public Transform _buttonPre;
    public Transform _buttonNext;
    /// <summary>
    /// Records which page button started the current press, so the long-press repeat in Update
    /// knows whether to step backwards (true) or forwards (false).
    /// </summary>
    public bool _pressPreButton;
    /// <summary>
    /// Seconds the page button has been held. Once it passes 1 second, Update sets
    /// _isButtonLongPressed and repeat stepping begins. It is cleared together with its start flag
    /// when the touch ends.
    /// </summary>
    public float _longPressTimer;
    public bool _longPressTimerStart;
    public bool _isButtonLongPressed;
    public bool _incrementTimerStart;
    /// <summary>
    /// Seconds since the last repeat step. While the long press is active, Update steps the index
    /// and clears this each time it exceeds 0.2 seconds, so holding moves roughly five items a
    /// second. It runs from the press itself, so the first step comes as soon as the long press is
    /// recognised.
    /// </summary>
    public float _incrementTimer;

    public Transform _buttonZoomIn;
    public Transform _buttonZoomOut;
    #endregion


    /// <summary>
    /// Shows the item's ReportTimestamp; a trailing dot is appended when the item's IsUploaded flag
    /// is set.
    /// </summary>
    public TextMesh _reportTimeStampText;

    /// <summary>
    /// Text shown in the OnGUI text area. It is reloaded from the item's ReportReference whenever a
    /// report is calculated. A trailing newline typed by the user commits it back to that item.
    /// </summary>
    public String _userInput = string.Empty;
    /// <summary>
    /// When true, Start and the non-menu report paths build report JSON and pass it to a new
    /// BgRingReportDataUploadMgr.
    /// </summary>
    public bool _isUploadJSON = true;

    #region scrollView
    /// <summary>
    /// Gates the detailed attribute labels, the trend labels and the occupied-slot bars.
    /// SetEnableHighLevelAttribute keeps it in step with the visibility of the related panels and
    /// page controls.
    /// </summary>
    public bool _enableHighLevelAttributeData = false;

    public Transform _scrollView;
    /// <summary>
    /// Physics body whose transform holds the real scroll position. Update eases it back inside
    /// _scrollViewStart.._scrollViewEnd and copies its local position onto _scrollView every frame,
    /// so drag and drift code moves this body, not _scrollView.
    /// </summary>
    public Rigidbody2D _scrollViewRigidbody;
    public bool _isDragging;
    public bool _isDrifting;
    public bool _isLastFrameTouchUp;
    /// <summary>
    /// World y of the touch when the drag began, converted through Camera.main.
    /// </summary>
    public float _draggingStartTouchHeight;
    /// <summary>
    /// World y of the touch on the latest Dragging call.
    /// </summary>
    public float _draggingInputHeight;
    /// <summary>
    /// Scroll y just before the latest Dragging move. On the frame after release, the current y
    /// minus this value, divided by Time.deltaTime, is the drift velocity.
    /// </summary>
    public float _scrollViewDragHeight;
    /// <summary>
    /// Offset from the touch's world y to the scroll y at drag start; adding it to each new touch
    /// height keeps the grabbed point under the finger.
    /// </summary>
    public float _scrollViewToTouchHeight;
    /// <summary>
    /// Lower scroll limit: a scroll below it eases back and snaps onto it within 0.1 units.
    /// </summary>
    public float _scrollViewStart;
    /// <summary>
    /// Upper scroll limit: ClickButton sets it to 0 when zoomed out and to 27.3 when the detail
    /// report is shown.
    /// </summary>
    public float _scrollViewEnd;

    public bool _isSwipping;
    /// <summary>
    /// Swipe tracking. The timer runs from the start of a scroll drag until the frame after
    /// release, and the start and end screen positions give the swipe speed in pixels per second.
    /// </summary>
    public bool _swippingTimerStart;
    public float _swippingTimer;
    public Vector3 _swippingStartTouch;
    public Vector3 _swippingEndTouch;
    #endregion

    #region loading
    /// <summary>
    /// True while CalculateLastHistoryItemCoroutine is between its start and its finish.
    /// </summary>
    public bool _isLoadingLastHistory;
    public bool _isLoading;
    /// <summary>
    /// Spinner object shown while a report builds; LoadingAnimation rotates it.
    /// </summary>
    public GameObject _loading;
    #endregion

    /// <summary>
    /// Raycast target for the reference text field. A press on it neither starts a scroll drag nor
    /// triggers a button, and OnGUI draws its text area over this transform's screen rectangle.
    /// </summary>
    public Transform _textFieldTransform;
    /// <summary>
    /// Whether the shown item has a non-empty ReportReference; set when a report loads and again
    /// when OnGUI commits text.
    /// </summary>
    public bool _isReferenced;

    /// <summary>
    /// Task running the current per-item recalculation. ToPreReport and ToNextReport stop it before
    /// starting a new one, so only the latest page change runs to the end.
    /// </summary>
    public Task _calculationTask;
    /// <summary>
    /// Kept apart from the calculation so a page change can stop the spinner of a calculation it
    /// interrupts, since a stopped calculation does not reach its own loadingTask.Stop() call.
    /// </summary>
    private Task _loadingTask;	// the loading animation of the last calculation started
    /// <summary>
    /// Task running CheckSubmission after Submit.
    /// </summary>
    public Task _checkSubmitCompleteTask;

    /// <summary>
    /// Computes RingStatistics either over the whole profile or for a single play-history item.
    /// </summary>
    public RingCalculator _ringCalculator = new RingCalculator();
    /// <summary>
    /// Statistics over every play-history item. ReportContent fills them, and both the top charts
    /// and the lower charts on the all-time page read them.
    /// </summary>
    public RingStatistics _allHistoryRingStatistics = new RingStatistics();
    /// <summary>
    /// Statistics for the item being viewed. CalculateLastHistoryItem rebuilds them, and the effort
    /// rank, the last-time charts and the occupied-count labels read them.
    /// </summary>
    public RingStatistics _lastHistoryRingStatistics = new RingStatistics();

    /// <summary>
    /// App manager singleton, fetched in Start; the selected user profile and the server address
    /// are read through it.
    /// </summary>
    public RingAppManager _appMgr;

    /// <summary>
    /// Submission form; while its OnSubmission is true, Update skips all report input.
    /// </summary>
    public RingReportSubmission _reportSubmission;
    public Transform _reportSubmitButton;
    public Transform _reportResubmitButton;
    public Transform _reportStatusContainer;
    /// <summary>
    /// Chooses between the Type A graphics (vertical bars and a wedge circle) and the Type B
    /// graphics (horizontal bars) in ShowHighLevelGraphics. Start sets it to true and activates the
    /// matching object.
    /// </summary>
    public bool _isTypeA;
    public GameObject _highLevelGraphicsTypeA;
    public GameObject _highLevelGraphicsTypeB;

    #region BasicStatVar

    String BasicStatVar = "------BasicStatVar------";

    public TextMesh _score;
    public TextMesh _durationMins;
    public TextMesh _durationSecs;

    /// <summary>
    /// Six move-count labels, in the order anticlockwise turn, clockwise turn, flip up, flip right,
    /// flip down, flip left, as GetBasicStat fills them.
    /// </summary>
    public TextMesh[] _moveCounts;
    public TextMesh _totalMove;
    public TextMesh _AveMerge;

    #endregion

    #region TimeOfDayVar

    String TimeOfDayVar = "------TimeOfDayVar------";

    /// <summary>
    /// Local positions captured in Start so ResetRigidBody can put the six time labels back before
    /// each redraw.
    /// </summary>
    public Vector3[] _timeTxtRigidBodyOriginPos;

    /// <summary>
    /// Starting positions of the 24 hour circles and of the three period images, restored by
    /// ResetRigidBody.
    /// </summary>
    public Vector3[] _hourRigidBodyOriginPos;
    public Vector3[] _periodRigidBodyOriginPos;

    /// <summary>
    /// Period images whose positions are saved and restored; the matching circles below are the
    /// ones that are scaled.
    /// </summary>
    public Transform _morningImg;
    public Transform _afternoonImg;
    public Transform _nightImg;

    public TextMesh _morningText;
    public TextMesh _afternoonText;
    public TextMesh _nightText;

    /// <summary>
    /// Period circles scaled from the three period values; ResetRigidBody returns them to unit
    /// scale.
    /// </summary>
    public Transform _morningCircle;
    public Transform _afternoonCircle;
    public Transform _nightCircle;

    /// <summary>
    /// Six time labels; only their positions are saved and restored.
    /// </summary>
    public Transform[] _timeTxt;

    /// <summary>
    /// 24 hour circles, where index i shows bucket i of RtVsTimeOfDay. The circle for a zero bucket
    /// is hidden until the next reset.
    /// </summary>
    public Transform[] _hourCircle;
    /// <summary>
    /// Scale legend for the hour circles. On the RT tab the large label shows the smallest RT,
    /// because a smaller RT draws a larger circle; on the count tab it shows the largest count.
    /// </summary>
    public TextMesh _TextMeshTimeOfDayScaleLarge;
    public TextMesh _TextMeshTimeOfDayScaleSmall;
    #endregion

    #region DayOfWeekVar

    String DayOfWeekVar = "------DayOfWeekVar------";

    /// <summary>
    /// Seven clock objects, one per RtVsDayOfWeek index. Each needs children named clock_red and
    /// clock_blue, under which the wedge pieces are instantiated.
    /// </summary>
    public Transform[] _dayOfWeekClocks;

    /// <summary>
    /// Prefabs for 30-degree wedge pieces: index 0 for a normal clock, index 1 for the highlighted
    /// one.
    /// </summary>
    public Transform[] _thirtyDegree;
    /// <summary>
    /// Prefabs for 2-degree wedge pieces, with the same index meaning as _thirtyDegree.
    /// </summary>
    public Transform[] _twoDegree;

    /// <summary>
    /// RT that fills a whole day-of-week clock on the RT tab: a day's wedge spans RT * 360 / this
    /// value, in degrees.
    /// </summary>
    public float _clockScale;

    /// <summary>
    /// Legend labels that are moved under the days holding the largest and smallest values.
    /// </summary>
    public TextMesh _TextMeshClockMaxScale;
    public TextMesh _TextMeshClockMinScale;
    #endregion

    #region NoOfMergeVar

    String NoOfMergeVar = "------NoOfMergeVar------";

    /// <summary>
    /// Seven stacks, one per RtVsNumOfMergeAfter index; their x scale shows the value.
    /// </summary>
    public Transform[] _noOfMergeStack;

    /// <summary>
    /// Indicator moved to the height of the smallest-RT stack or the largest-count stack, with its
    /// value as text.
    /// </summary>
    public Transform _noOfMergeRtIndicator;
    public TextMesh _noOfMergeRtIndicatorTextMesh;
    #endregion

    #region NoOfEmptySlotVar

    String NoOfEmptySlotVar = "------NoOfEmptySlotVar------";

    /// <summary>
    /// Fourteen triangles. Triangle i shows RtVsOccupiedCount[15 - i], so the first triangle is
    /// bucket 15 and the last is bucket 2.
    /// </summary>
    public Transform[] _noOfEmptySlotTriangles;

    /// <summary>
    /// Indicator placed over one triangle, at a height derived from that triangle's y scale.
    /// </summary>
    public Transform _noOfEmptySlotRtIndicator;
    public TextMesh _noOfEmptySlotRtIndicatorTextMesh;
    #endregion

    #region GoodTimeBadTimeVar

    String GoodTimeBadTimeVar = "------GoodTimeBadTimeVar------";

    /// <summary>
    /// Eight ratio bars with their starting positions and scales; ResetRatioBar restores the saved
    /// values before every redraw.
    /// </summary>
    public Vector3[] _goodTimeBadTimeRatioBarOriginPos;
    public Vector3[] _goodTimeBadTimeRatioBarOriginScale;
    public Transform[] _goodTimeBadTimeRatioBar;
    /// <summary>
    /// Markers above the bars with the smallest and largest non-zero RT, with two-decimal labels;
    /// they are hidden on the count tab.
    /// </summary>
    public Transform _goodIndicator;
    public Transform _badIndicator;
    public TextMesh _goodIndicatorTxt;
    public TextMesh _badIndicatorTxt;
    #endregion

    #region RecognizePatternVar

    String RecognizePatternVar = "------RecognizePatternVar------";

    /// <summary>
    /// Saved in Start so ResetPatternBall can move the balls back.
    /// </summary>
    public Vector3[] _recognizePatternBallOriginPos;
    public Transform[] _recognizePatternBalls;

    /// <summary>
    /// Scale legend for the pattern balls, swapped between tabs in the same way as the time-of-day
    /// legend.
    /// </summary>
    public TextMesh _TextMeshRecognizePatternScaleLarge;
    public TextMesh _TextMeshRecognizePatternScaleSmall;

    #endregion

    #region HighLevelAttribute

    String HighLevelAttribute = "------HighLevelAttribute------";

    /// <summary>
    /// Two side-by-side panels that the zoom buttons slide in and out by 60 units.
    /// </summary>
    public Transform _TransformHighLevelAttribute;
    public Transform _TransformDetailReport;

    /// <summary>
    /// High-level panels shown or hidden together by SetEnableHighLevelAttribute.
    /// </summary>
    public GameObject _GameObjectRingDelayGratification;
    public GameObject _GameObjectRingTrendResponse;
    public GameObject _GameObjectRingRiskResponse;


    #endregion

    #region DelayGratificationData

    String DelayGratificationData = "------DelayGratificationData------";

    /// <summary>
    /// Per-item analysis objects created in Start and refilled by CalculateLastHistoryItem.
    /// ShowHighLevelGraphics, GetBasicStat and ToJSON read whatever item they were last calculated
    /// for.
    /// </summary>
    public RingDelayGratification _lastHistoryDelayGratfcnScript;
    public RingEffort _lastHistoryEffortScript;
    public RingRiskResponse _lastHistoryRiskResponseScript;
    public RingRiskZone _lastHistoryRiskZoneScript;
    public RingHesitation _lastHistoryHesitationScript;

    public RingDelayGratification _allHistoryDelayGratfcnScript;
    public RingEffort _allHistoryEffortScript;
    public RingRiskResponse _allHistoryRiskResponseScript;
    public RingRiskZone _allHistoryRiskZoneScript;


    /// <summary>
    /// Three entries per label group; GetBasicStat fills indexes 0 to 2 from the matching arrays of
    /// the delay gratification object.
    /// </summary>
    public TextMesh[] _nonweightedGratfcnLabelA;
    public TextMesh[] _nonweightedGratfcnLabelC;
    public TextMesh[] _nonweightedGratfcnLabelU;
    public TextMesh[] _nonweightedGratfcnLabelR;
    public TextMesh[] _nonweightedGratfcnLabelD;
    public TextMesh[] _nonweightedGratfcnLabelL;

    public TextMesh[] _excludedGratfcnLabelA;
    public TextMesh[] _excludedGratfcnLabelC;
    public TextMesh[] _excludedGratfcnLabelU;
    public TextMesh[] _excludedGratfcnLabelR;
    public TextMesh[] _excludedGratfcnLabelD;
    public TextMesh[] _excludedGratfcnLabelL;

    public TextMesh[] _weightedGratfcnLabel;

    /// <summary>
    /// Labels showing the delay gratification values and their "prime" variants as raw numbers.
    /// </summary>
    public TextMesh _IGI;
    public TextMesh _IGIprime;
    public TextMesh _DGI;
    public TextMesh _DGIprime;
    public TextMesh _UNI;
    public TextMesh _UNIprime;

    #endregion

    #region RiskResponse

    String RiskResponse = "------RiskResponse------";

    /// <summary>
    /// Risk response label arrays. The RA, RT, EP and NEP arrays must be at least as long as the
    /// matching counters, because GetBasicStat loops over the counter lengths.
    /// </summary>
    public TextMesh[] _RARiskResponseLabel;
    public TextMesh[] _RTRiskResponseLabel;
    public TextMesh[] _EPRiskResponseLabel;
    public TextMesh[] _NEPRiskResponseLabel;
    public TextMesh[] _TotalRiskResponseLabel;
    public TextMesh[] _OccRiskResponseLabel;

    /// <summary>
    /// Label arrays that bound their own loops, so NRACounter and NRTCounter need at least as many
    /// entries as these labels.
    /// </summary>
    public TextMesh[] _NRARiskResponseLabel;
    public TextMesh[] _NRTRiskResponseLabel;


    /// <summary>
    /// Three value labels and three order labels each for the RT and NEP risk rankings.
    /// </summary>
    public TextMesh[] _TextMeshRTValue;
    public TextMesh[] _TextMeshRTOrder;

    public TextMesh[] _TextMeshNRTValue;
    public TextMesh[] _TextMeshNRTOrder;

    /// <summary>
    /// Type A risk bar: the risk taking bar's x scale is set as a share of the risk averse bar's x
    /// scale, which acts as the full width.
    /// </summary>
    public Transform _riskTakingBar;
    public Transform _riskAverseBar;

    public Transform _riskTakingTypeBBar;
    public Transform _riskAverseTypeBBar;
    #endregion

    #region Effort

    String Effort = "------Effort------";

    //TypeA
    public TextMesh _goodTimeTrendResponseLabel;
    /// <summary>
    /// Trend labels for GTI, BTI and MTI; a value equal to positive infinity is shown as "/".
    /// </summary>
    public TextMesh _badTimeTrendResponseLabel;
    public TextMesh _mixedTimeTrendResponseLable;

    /// <summary>
    /// Type A vertical effort bars: the empty bar's y scale is sized to cover the part of the full
    /// bar that is not reached.
    /// </summary>
    public Transform _effortTypeAGoodTimeFullBar;
    public Transform _effortTypeABadTimeFullBar;
    public Transform _effortTypeAGoodTimeEmptyBar;
    public Transform _effortTypeABadTimeEmptyBar;

    //TypeB
    public Transform _effortGoodTimeFullBar;
    /// <summary>
    /// Type B horizontal effort bars: the empty bar's x scale covers the unfilled part.
    /// </summary>
    public Transform _effortBadTimeFullBar;
    public Transform _effortGoodTimeEmptyBar;
    public Transform _effortBadTimeEmptyBar;
    #endregion

    #region OccupiedSlotVsMoveBar
    String OccupiedSlotVsMoveBar = "------OccupiedSlotVsMoveBar------";

    /// <summary>
    /// Prefab instantiated under _TransformOccupiedSlotVsMoveBarParent once for each ring state
    /// after the first.
    /// </summary>
    public GameObject _OccupiedSlotVsMoveBar;
    public Transform _TransformOccupiedSlotVsMoveBarParent;

    #endregion

    #region DelayGrati
    String DelayGrati = "------DelayGrati------";

    //TypeA
    public Transform[] _gratiThirtyDegree;
    /// <summary>
    /// Wedge prefabs indexed by segment, like _gratiThirtyDegree: ShowHighLevelGraphics passes 1
    /// for instant, 0 for unknown and 2 for delay.
    /// </summary>
    public Transform[] _gratiTwoDegree;
    public Transform _gratiCircleParent;

    //TypeB
    public Transform _gratiFullBar;
    /// <summary>
    /// Type B gratification bars, laid left to right as delay, instant, unknown inside the width of
    /// _gratiFullBar.
    /// </summary>
    public Transform _gratiInstantBar;
    public Transform _gratiDelayBar;
    public Transform _gratiUnknownBar;

    /// <summary>
    /// Type A segment labels: each is rotated to the middle of its arc, and its first child is
    /// counter-rotated.
    /// </summary>
    public Transform _gratiInstantTxt;
    public Transform _gratiDelayTxt;
    public Transform _gratiUnknownTxt;

    public Transform _gratiInstantTypeBTxt;
    public Transform _gratiDelayTypeBTxt;
    public Transform _gratiUnknownTypeBTxt;
    #endregion

    #region Hesitation
    String Hesitation = "------Hesitation------";

    /// <summary>
    /// Hesitation mean and variance labels, filled index by index; index 3 of the mean also drives
    /// both hesitation bars.
    /// </summary>
    public TextMesh[] _TextMeshHesitationMean;
    public TextMesh[] _TextMeshHesitationVar;

    public Transform _hesitationFullBar;
    public Transform _hesitationEmptyBar;

    public Transform _hesitationTypeBFullBar;
    public Transform _hesitationTypeBEmptyBar;
    #endregion

    public bool _debug;

    public float _testSubject;
    public float[] _testValue;

    public bool _logOnce = true;

    /// <summary>
    /// Current UTC time as text in the pattern yyyy-MM-dd HH:mm:ss.fffff, with five fractional
    /// second digits.
    /// </summary>
    public       String GetCurrentTimestamp()
    {
        String time =DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffff");

        return time;
    }

    /// <summary>
    /// Builds the UTC time to whole seconds, then appends a dot and ten digits from
    /// UnityEngine.Random.Range(0, 10), whose integer upper bound is exclusive, so each digit is 0
    /// to 9.
    /// </summary>
    private String GetRandomTimestamp()
    {
        String time = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        time += ".";
        for (int i = 0; i < 10; i++)
        {
            time += string.Empty + UnityEngine.Random.Range(0, 10);
        }

        return time;
    }

    /// <summary>
    /// Runs once before the first Update. It anchors edge controls to the screen, prepares both
    /// statistics sets and records the starting transforms that the reset methods restore. It then
    /// picks the graphics type and, when uploading is on, sends pending reports and then the whole
    /// profile. The reset methods read the arrays filled here, so no reset or chart call may happen
    /// before Start.
    /// </summary>
    private void Start()
    {
        this._appMgr = RingAppManager.Instance;

        // Top-right screen corner in world space. Setting a control's local x to +x or -x moves it
        // to the screen's right or left edge.
        this._screenWorldScale = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));


        this._cancelReport.localPosition = new Vector3(this._screenWorldScale.x, this._cancelReport.localPosition.y, this._cancelReport.localPosition.z);

        this._scoreTransform.localPosition = new Vector3(-this._screenWorldScale.x, this._scoreTransform.localPosition.y, this._scoreTransform.localPosition.z);

        // The page buttons are moved through their parents, so anything grouped with them follows.
        Vector3 buttonTurnerGroupLeftPos = this._buttonPre.parent.localPosition;
        Vector3 buttonTurnerGroupRightPos = this._buttonNext.parent.localPosition;

        this._buttonPre.parent.localPosition = new Vector3(-this._screenWorldScale.x, buttonTurnerGroupLeftPos.y, buttonTurnerGroupLeftPos.z);
        this._buttonNext.parent.localPosition = new Vector3(this._screenWorldScale.x, buttonTurnerGroupRightPos.y, buttonTurnerGroupRightPos.z);

        // Init prepares both statistics sets before any calculation fills them.
        this._allHistoryRingStatistics.Init();
        this._lastHistoryRingStatistics.Init();

        // Exactly 24 hour circles are read here; a shorter array throws.
        this._hourRigidBodyOriginPos = new Vector3[24];
        for (int i = 0; i < 24; i++)
        {
            this._hourRigidBodyOriginPos[i] = this._hourCircle[i].localPosition;
        }

        this._periodRigidBodyOriginPos = new Vector3[3];
        this._periodRigidBodyOriginPos[0] = this._morningImg.localPosition;
        this._periodRigidBodyOriginPos[1] = this._afternoonImg.localPosition;
        this._periodRigidBodyOriginPos[2] = this._nightImg.localPosition;

        this._timeTxtRigidBodyOriginPos = new Vector3[6];
        for (int i = 0; i < 6; i++)
        {
            this._timeTxtRigidBodyOriginPos[i] = this._timeTxt[i].localPosition;
        }

        this._goodTimeBadTimeRatioBarOriginPos = new Vector3[8];
        this._goodTimeBadTimeRatioBarOriginScale = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            this._goodTimeBadTimeRatioBarOriginPos[i] = this._goodTimeBadTimeRatioBar[i].localPosition;
            this._goodTimeBadTimeRatioBarOriginScale[i] = this._goodTimeBadTimeRatioBar[i].localScale;
        }

        // Sized from the ball array, so any number of pattern balls is supported.
        this._recognizePatternBallOriginPos = new Vector3[this._recognizePatternBalls.Length];
        for (int i = 0; i < this._recognizePatternBalls.Length; i++)
        {
            this._recognizePatternBallOriginPos[i] = this._recognizePatternBalls[i].localPosition;
        }

        // Debug mode opens the report at once and fills every chart with random data through
        // ScaleTest.
        if (this._debug)
        {
            this._gameBoard.gameState = GameState.REPORT;

            this._reportCamera.enabled = true;

            this.ScaleTest();
        }

        // The last two characters of the installation GUID are parsed as a hexadecimal number, so
        // a suffix of "3f" gives 63. A GUID shorter than two characters, or a non-hex suffix,
        // throws here and ends the rest of Start.
        string installationGuid = Framework.Instance.ConfigAgent.InstallationGUID;
        string guidSuffix = installationGuid.Substring(installationGuid.Length - 2);
        int graphicsTypeSeed = int.Parse(guidSuffix, NumberStyles.HexNumber);

        // _isTypeA is set to true without a condition, so the Type A object is the one activated.
        this._isTypeA = true;
        if (this._isTypeA)
        {
            this._highLevelGraphicsTypeA.SetActive(true);
            this._highLevelGraphicsTypeB.SetActive(false);
        }
        else
        {
            this._highLevelGraphicsTypeA.SetActive(false);
            this._highLevelGraphicsTypeB.SetActive(true);
        }


        // The last-item analysis objects are created here, so no report can be calculated before
        // Start has run.
        this._lastHistoryDelayGratfcnScript = new RingDelayGratification();
        this._lastHistoryEffortScript = new RingEffort();
        this._lastHistoryRiskResponseScript = new RingRiskResponse();
        this._lastHistoryHesitationScript = new RingHesitation();

        // Up to two uploads start. The first holds the reports picked by
        // GetReportJsonStringByFlag(true, true, false), if any match. The second holds every
        // report in the profile, with an extra "request": "1" member.
        if (this._isUploadJSON)
        {
            string reportsJson = string.Empty;
            if (this.GetReportJsonStringByFlag(true, true, false, out reportsJson))
            {
                // The profile fragment and the reports array carry no outer braces; they are
                // joined with a comma into one member list.
                string json = GetProfileJsonString() + ", " + reportsJson;
                Debug.Log("RingReport - Start() - All Reports: " + json);
                this.SetupNewUploader(json);
            }

            string json_p = GetProfileJsonString() + ", \"request\": \"1\", " + GetAllReportJsonString();
            Debug.Log("RingReport - Start() - All Reports: " + json_p);
            this.SetupNewUploader(json_p);
        }

    }

    /// <summary>
    /// Per-frame work while the report camera is on and no submission form is open. It keeps the
    /// status container beside the page label, constrains the scroll view and advances the press
    /// and swipe timers. It then repeats page steps during a long press and processes touch input.
    /// </summary>
    private void Update()
    {
        if (!this._reportCamera.enabled || this._reportSubmission.OnSubmission)
        {
            return;
        }

        // The status container follows the page label's right edge, the label's x plus its
        // rendered width, so it moves when "10 / 12" is wider than "1 / 2".
        Bounds bound = this._textMeshPlayHistoryIndex.renderer.bounds;
        float textRightEdge = this._textMeshPlayHistoryIndex.transform.position.x + (bound.max.x - bound.min.x);
        this._reportStatusContainer.position = new Vector3(textRightEdge, this._reportStatusContainer.position.y, this._reportStatusContainer.position.z);

        // Past the lower limit and not held, the scroll stops and closes a fifth of the remaining
        // gap each frame: 1 unit below the start becomes 0.8 below, then 0.64.
        if (this._scrollViewRigidbody.transform.localPosition.y < this._scrollViewStart && !this._isDragging)
        {
            this._scrollViewRigidbody.velocity = Vector2.zero;
            this._scrollViewRigidbody.transform.localPosition = new Vector3(0f, this._scrollViewRigidbody.transform.localPosition.y - (this._scrollViewRigidbody.transform.localPosition.y - this._scrollViewStart) / 5, this._scrollViewRigidbody.transform.localPosition.z);
        }
        // Within 0.1 units of the start, the scroll snaps onto it, which ends the geometric easing
        // above that would otherwise only approach the limit.
        if (Mathf.Abs(this._scrollViewRigidbody.transform.localPosition.y - this._scrollViewStart) < 0.1f)
        {
            this._scrollViewRigidbody.velocity = Vector2.zero;
            this._scrollViewRigidbody.transform.localPosition = new Vector3(0f, this._scrollViewStart, this._scrollViewRigidbody.transform.localPosition.z);
        }

        // Past the upper limit, the scroll eases down by a fifth of the gap each frame in the same
        // way; there is no snap at this end.
        if (this._scrollViewRigidbody.transform.localPosition.y > this._scrollViewEnd && !this._isDragging)
        {
            this._scrollViewRigidbody.velocity = Vector2.zero;
            this._scrollViewRigidbody.transform.localPosition = new Vector3(0f, this._scrollViewRigidbody.transform.localPosition.y - (this._scrollViewRigidbody.transform.localPosition.y - this._scrollViewEnd) / 5, this._scrollViewRigidbody.transform.localPosition.z);
        }

        // The visible scroll content copies the rigidbody's position, so physics, dragging and
        // easing all act on the body.
        this._scrollView.localPosition = this._scrollViewRigidbody.transform.localPosition;

        if (this._longPressTimerStart)
        {
            this._longPressTimer += Time.deltaTime;
        }

        // After one second of holding a page button, the press counts as long.
        if (this._longPressTimer > 1f)
        {
            this._isButtonLongPressed = true;
        }

        if (this._incrementTimerStart)
        {
            this._incrementTimer += Time.deltaTime;
        }

        if (this._swippingTimerStart)
        {
            this._swippingTimer += Time.deltaTime;
        }

        // Each 0.2 seconds of a long press moves the index one step within 0 to PlayHistoryCount -
        // 1 and updates only the label. The report itself is recalculated when the touch ends.
        if (this._isButtonLongPressed && this._incrementTimer > 0.2f)
        {

            if (this._pressPreButton)
            {
                RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;
                if (selectedUserProfile.PlayHistoryCount != 0 && this._playHistoryIndex - 1 >= 0)
                {
                    this._playHistoryIndex -= 1;
                }
            }
            else
            {
                RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;
                if (selectedUserProfile.PlayHistoryCount != 0 && this._playHistoryIndex + 1 <= selectedUserProfile.PlayHistoryCount - 1)
                {
                    this._playHistoryIndex += 1;
                }
            }

            this._textMeshPlayHistoryIndex.text = string.Empty + (this._playHistoryIndex + 1) + " / " + (this._playHistoryCount + 1);

            this._incrementTimer = 0f;
        }

        this.PhoneInputUpdate();
    }

    #region phone input update

    /// <summary>
    /// Handles the first touch. Release effects are split over two frames. On the frame a touch
    /// ends, it records the end position and either clicks or loads the long-pressed page. On the
    /// next frame it applies drift and swipe detection, by which time the release position and the
    /// last drag step are both known.
    /// </summary>
    private void PhoneInputUpdate()
    {
        // Runs on the frame after a release: drift uses the last drag step's displacement divided
        // by this frame's deltaTime.
        if (this._isLastFrameTouchUp)
        {
            if (this._isDrifting)
            {
                this.Drifting((this._scrollViewRigidbody.transform.localPosition.y - this._scrollViewDragHeight) / Time.deltaTime);
            }
            Swipping();
            this._isLastFrameTouchUp = false;
        }

        if (Input.touchCount > 0)
        {
            // A new touch may start a scroll drag or a page-button press, depending on what the
            // raycast hits.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                this.StartDragging(Input.GetTouch(0).position);
            }

            if (this._isDragging)
            {
                this.Dragging(Input.GetTouch(0).position);
            }

            // On release every press timer is cleared, an active drag becomes a drift, and the
            // touch position is kept as the swipe end.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                this._longPressTimerStart = false;
                this._incrementTimerStart = false;
                this._incrementTimer = 0f;
                this._longPressTimer = 0f;
                this._isDrifting = this._isDragging;
                this._isDragging = false;
                this._isLastFrameTouchUp = true;

                this._swippingEndTouch = Input.GetTouch(0).position;
                // A short tap is treated as a button click at the release point.
                if (!this._isButtonLongPressed)
                {
                    this.ClickButton(Input.GetTouch(0).position);
                }
                else
                {
                    // After a long press, the report for the index reached by stepping is
                    // calculated at once, in this frame. All charts are then rebuilt with the
                    // current tab and period flags, and the long-press state is cleared.
                    RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

                    RingPlayHistoryItemProxy item = null;
                    if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
                    {
                        Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
                        return;
                    }

                    this.ResetAllReport();
                    this.CalculateLastHistoryItem(item);

                    if (this._enableHighLevelAttributeData)
                    {
                        float goodTimeDegree = this._lastHistoryEffortScript.GTI;
                        float badTimeDegree = this._lastHistoryEffortScript.BTI;
                        float mixedTimeDegree = this._lastHistoryEffortScript.MTI;

                        // A GTI, BTI or MTI equal to positive infinity is shown as "/"; any other
                        // value, NaN included, is printed as is.
                        this._goodTimeTrendResponseLabel.text = goodTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        goodTimeDegree;

                        this._badTimeTrendResponseLabel.text = badTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        badTimeDegree;

                        this._mixedTimeTrendResponseLable.text = mixedTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        mixedTimeDegree;
                    }

                    this.ShowHighLevelGraphics();

                    this.GetBasicStat();

                    this.GetAllReport(this._onPageRT, false, this._onAllTime);

                    this._isButtonLongPressed = false;
                }
            }
        }


    }
    #endregion

    #region editor input update, for debug

    /// <summary>
    /// Mouse-driven counterpart of PhoneInputUpdate for testing in the editor. Drag, drift, swipe
    /// and click work the same way. A long press instead starts the coroutine version of the
    /// recalculation, and the B key calls ToJSON(false) for the shown item.
    /// </summary>
    private void EditorInputUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.StartDragging(Input.mousePosition);
        }

        if (this._isDragging)
        {
            this.Dragging(Input.mousePosition);
        }

        if(this._isLastFrameTouchUp)
        {
            if (this._isDrifting)
            {
                this.Drifting((this._scrollViewRigidbody.transform.localPosition.y - this._scrollViewDragHeight) / Time.deltaTime);
            }
            Swipping();
            this._isLastFrameTouchUp = false;
        }

        if (Input.GetMouseButtonUp(0))
        {
            this._longPressTimerStart = false;
            this._incrementTimerStart = false;
            this._incrementTimer = 0;
            this._longPressTimer = 0f;
            this._isDrifting = this._isDragging;
            this._isDragging = false;
            this._isLastFrameTouchUp = true;

            this._swippingEndTouch = Input.mousePosition;
            if (!this._isButtonLongPressed)
            {
                this.ClickButton(Input.mousePosition);
            }
            else
            {
                RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

                RingPlayHistoryItemProxy item = null;
                if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
                {
                    Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
                    return;
                }

                // The recalculation is handed to a coroutine Task that yields one frame per step.
                new Task(this.CalculateLastHistoryItemCoroutine(item), true);
                this._isButtonLongPressed = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            this.ToJSON(false);
        }
    }

    #endregion



    /// <summary>
    /// Draws the reference text area, in 30-point black text, over the screen rectangle of
    /// _textFieldTransform as seen by the report camera. A newline at the end commits the text: the
    /// newline is removed and the rest becomes the ReportReference of the shown item.
    /// </summary>
    private void OnGUI()
    {
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.fontSize = 30;
        style.normal.textColor = Color.black;
        Rect textFieldTransform = CameraHelper.TransformBoundsToScreenRect(this._reportCamera, this._textFieldTransform);
        this._userInput = GUI.TextArea(textFieldTransform, this._userInput, style);

        // Only a trailing newline or carriage return commits; text typed without one stays in
        // _userInput alone.
        if (this._userInput.Length != 0)
        {
            if (this._userInput[this._userInput.Length - 1] == '\n' || this._userInput[this._userInput.Length - 1] == '\r')
            {
                this._userInput = this._userInput.Substring(0, this._userInput.Length - 1);

                RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;
                // With no play history there is no item to attach the reference to.
                if (selectedUserProfile.PlayHistoryCount == 0)
                {
                    return;
                }

                RingPlayHistoryItemProxy item = null;
                if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
                {
                    Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
                    return;
                }

                item.ReportReference = this._userInput;

                this._isReferenced = true;
            }
        }
    }

    /// <summary>
    /// Shows or hides the three high-level panels together with the page buttons and the page
    /// label. The flag also decides whether GetBasicStat, the trend labels and the occupied bars
    /// are filled.
    /// </summary>
    public void SetEnableHighLevelAttribute(bool enable)
    {
        if (enable)
        {
            this._enableHighLevelAttributeData = true;

            this._GameObjectRingDelayGratification.SetActive(true);
            this._GameObjectRingTrendResponse.SetActive(true);
            this._GameObjectRingRiskResponse.SetActive(true);

            this._buttonPre.gameObject.SetActive(true);
            this._buttonNext.gameObject.SetActive(true);
            this._textMeshPlayHistoryIndex.gameObject.SetActive(true);
        }
        else
        {
            this._enableHighLevelAttributeData = false;

            this._GameObjectRingDelayGratification.SetActive(false);
            this._GameObjectRingTrendResponse.SetActive(false);
            this._GameObjectRingRiskResponse.SetActive(false);

            this._buttonPre.gameObject.SetActive(false);
            this._buttonNext.gameObject.SetActive(false);
            this._textMeshPlayHistoryIndex.gameObject.SetActive(false);
        }

    }



    /// <summary>
    /// Decides what a new press does. A raycast of 15 units from the report camera looks for the
    /// page buttons, which start the long-press timers, and for the text field. If either is hit,
    /// dragScrollView is set and no scroll drag starts. Otherwise the drag begins: the touch height
    /// and its offset to the scroll are recorded and the swipe timer starts. In both cases the
    /// scroll velocity is zeroed, so any press stops a drift.
    /// </summary>
    private void StartDragging(Vector3 inputPos)
    {
        bool dragScrollView = false;
        RaycastHit hit;
        Ray ray = this._reportCamera.ScreenPointToRay(inputPos);
        if (Physics.Raycast(ray, out hit, 15f))
        {
            Transform transformDetected = hit.collider.transform;
            // The previous page button steps backwards when held; _pressPreButton tells Update the
            // direction.
            if (transformDetected == this._buttonPre)
            {
                this._pressPreButton = true;
                dragScrollView = true;
                this._longPressTimerStart = true;
                this._incrementTimerStart = true;
            }
            else if (transformDetected == this._buttonNext)
            {
                this._pressPreButton = false;
                dragScrollView = true;
                this._longPressTimerStart = true;
                this._incrementTimerStart = true;
            }
            else if (transformDetected == this._textFieldTransform)
            {
                dragScrollView = true;
            }
        }
        if (!dragScrollView)
        {
            this._isDragging = true;
            // Touch height in world units through Camera.main, the same conversion Dragging uses,
            // so the offset stays consistent.
            this._draggingStartTouchHeight = Camera.main.ScreenToWorldPoint(inputPos).y;
            // With the scroll at y 2 and the touch at -1, the offset is 3, so a later touch at 0.5
            // puts the scroll at 3.5.
            this._scrollViewToTouchHeight = this._scrollViewRigidbody.transform.localPosition.y - this._draggingStartTouchHeight;
            this._swippingTimer = 0f;
            this._swippingTimerStart = true;
            this._swippingStartTouch = inputPos;
        }
        this._scrollViewRigidbody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Moves the scroll so the grabbed point stays under the input. The position before the move is
    /// saved first, so the release frame can derive a drift velocity from the last step.
    /// </summary>
    private void Dragging(Vector3 inputPos)
    {
        this._draggingInputHeight = Camera.main.ScreenToWorldPoint(inputPos).y;
        this._scrollViewDragHeight = this._scrollViewRigidbody.transform.localPosition.y;
        this._scrollViewRigidbody.transform.localPosition = new Vector3(this._scrollViewRigidbody.transform.localPosition.x, this._draggingInputHeight + this._scrollViewToTouchHeight, this._scrollViewRigidbody.transform.localPosition.z);
    }

    /// <summary>
    /// Turns a finished press into a page change. Speed is the screen displacement in pixels over
    /// the time from drag start to the frame after release. Only presses shorter than 0.5 seconds
    /// that move more horizontally than vertically count, and the horizontal speed must exceed 100
    /// pixels per second. Moving right goes to the previous report and moving left to the next: 300
    /// pixels in 0.25 seconds is 1200 and turns back one page.
    /// </summary>
    private void Swipping()
    {
        float horizontalSpeed = (this._swippingEndTouch.x - this._swippingStartTouch.x) / this._swippingTimer;
        float verticalSpeed = (this._swippingEndTouch.y - this._swippingStartTouch.y) / this._swippingTimer;

        // The timer > 0 test covers presses that started no drag. Their timer stays 0, so the
        // divisions above give infinity or NaN, and the test rejects the swipe.
        if (this._swippingTimer > 0 && this._swippingTimer < 0.5f
            && Mathf.Abs(horizontalSpeed) > Mathf.Abs(verticalSpeed))
        {
            if (horizontalSpeed > 100f)
            {
                this.ToPreReport();
            }
            else if (horizontalSpeed < -100f)
            {
                this.ToNextReport();
            }
        }

        this._swippingTimerStart = false;
        this._swippingTimer = 0f;
    }

    /// <summary>
    /// Gives the scroll momentum after release by adding a force of 50 times the release velocity.
    /// If the scroll sits below y = 0, it is stopped instead.
    /// </summary>
    private void Drifting(float dragVelocity)
    {
        if (this._scrollViewRigidbody.transform.localPosition.y < 0f)
        {
            this._scrollViewRigidbody.velocity = Vector2.zero;
        }
        else
        {
            this._scrollViewRigidbody.AddForce(new Vector2(0f, dragVelocity * 50));
        }
    }

    /// <summary>
    /// Dispatches a tap by raycasting 15 units from the report camera and comparing the hit
    /// transform with each control. The top and bottom tab pairs act as one, and both get their
    /// normal and selected sprites swapped. The zoom buttons slide the two panels by 60 units and
    /// change the upper scroll limit. A hit on nothing listed, or no hit at all, does nothing.
    /// </summary>
    private void ClickButton(Vector3 inputPos)
    {
        RaycastHit hit;
        Ray ray = this._reportCamera.ScreenPointToRay(inputPos);
        if (Physics.Raycast(ray, out hit, 15f))
        {
            Transform transformDetected = hit.collider.transform;
            if (transformDetected == this._cancelReport)
            {
                this.CancelReport();
                return;
            }
            else if (transformDetected == this._buttonTopAveRT || transformDetected == this._buttonAveRT)
            {
                // Switching to the RT tab clears and redraws both the top charts and the lower
                // charts, using the current period for the lower ones; debug mode feeds random
                // data.
                if (!this._onPageRT)
                {
                    this._onPageRT = true;

                    this.ResetReport();
                    this.ResetTopReport();
                    this.GetRTReport(this._debug, this._onAllTime);
                    this.GetTopRTReport(this._debug);

                    this._buttonTopAveRT.FindChild("normal").renderer.enabled = false;
                    this._buttonTopAveRT.FindChild("selected").renderer.enabled = true;
                    this._buttonTopCount.FindChild("normal").renderer.enabled = true;
                    this._buttonTopCount.FindChild("selected").renderer.enabled = false;

                    this._buttonAveRT.FindChild("normal").renderer.enabled = false;
                    this._buttonAveRT.FindChild("selected").renderer.enabled = true;
                    this._buttonCount.FindChild("normal").renderer.enabled = true;
                    this._buttonCount.FindChild("selected").renderer.enabled = false;
                }
                return;
            }
            else if (transformDetected == this._buttonTopCount || transformDetected == this._buttonCount)
            {
                if (this._onPageRT)
                {
                    this._onPageRT = false;

                    this.ResetTopReport();
                    this.ResetReport();
                    this.GetTopCountReport(this._debug);
                    this.GetCountReport(this._debug, this._onAllTime);

                    this._buttonTopAveRT.FindChild("normal").renderer.enabled = true;
                    this._buttonTopAveRT.FindChild("selected").renderer.enabled = false;
                    this._buttonTopCount.FindChild("normal").renderer.enabled = false;
                    this._buttonTopCount.FindChild("selected").renderer.enabled = true;

                    this._buttonAveRT.FindChild("normal").renderer.enabled = true;
                    this._buttonAveRT.FindChild("selected").renderer.enabled = false;
                    this._buttonCount.FindChild("normal").renderer.enabled = false;
                    this._buttonCount.FindChild("selected").renderer.enabled = true;
                }
                return;
            }
            else if (transformDetected == this._buttonLastTime && this._onAllTime)
            {
                // The period buttons redraw only the lower charts, because the top charts use
                // all-history data either way.
                this._onAllTime = false;

                this.ResetReport();
                if (this._onPageRT)
                {
                    this.GetRTReport(this._debug, false);
                }
                else
                {
                    this.GetCountReport(this._debug, false);
                }

                this._buttonLastTime.FindChild("normal").renderer.enabled = false;
                this._buttonLastTime.FindChild("selected").renderer.enabled = true;
                this._buttonAllTime.FindChild("normal").renderer.enabled = true;
                this._buttonAllTime.FindChild("selected").renderer.enabled = false;
                return;
            }
            else if (transformDetected == this._buttonAllTime && !this._onAllTime)
            {
                this._onAllTime = true;

                this.ResetReport();
                if (this._onPageRT)
                {
                    this.GetRTReport(this._debug, true);
                }
                else
                {
                    this.GetCountReport(this._debug, true);
                }

                this._buttonLastTime.FindChild("normal").renderer.enabled = true;
                this._buttonLastTime.FindChild("selected").renderer.enabled = false;
                this._buttonAllTime.FindChild("normal").renderer.enabled = false;
                this._buttonAllTime.FindChild("selected").renderer.enabled = true;
                return;
            }
            else if (transformDetected == this._buttonPre)
            {
                // A plain tap on a page button moves one report; holding it goes through the
                // long-press path instead.
                this._isLoading = true;
                this.ToPreReport();

                return;
            }
            else if (transformDetected == this._buttonNext)
            {
                this._isLoading = true;
                this.ToNextReport();

                return;
            }
            else if (transformDetected == this._buttonZoomOut)
            {
                // Zooming out shows the high-level panel at x 0, moves the detail report 60 units
                // left and sets the upper scroll limit to 0, so any scroll above 0 eases back
                // down.
                this._TransformHighLevelAttribute.localPosition = new Vector3(0f, this._TransformHighLevelAttribute.localPosition.y, this._TransformHighLevelAttribute.localPosition.z);
                this._TransformDetailReport.localPosition = new Vector3(-60f, this._TransformDetailReport.localPosition.y, this._TransformDetailReport.localPosition.z);
                this._scrollViewEnd = 0f;
            }
            else if (transformDetected == this._buttonZoomIn)
            {
                // Zooming in swaps the two panels and allows scrolling up to 27.3 units.
                this._TransformHighLevelAttribute.localPosition = new Vector3(-60f, this._TransformHighLevelAttribute.localPosition.y, this._TransformHighLevelAttribute.localPosition.z);
                this._TransformDetailReport.localPosition = new Vector3(0f, this._TransformDetailReport.localPosition.y, this._TransformDetailReport.localPosition.z);
                this._scrollViewEnd = 27.3f;
            }
            else if (transformDetected == this._textFieldTransform)
            {
                return;
            }
            else if (transformDetected == this._reportSubmitButton || transformDetected == this._reportResubmitButton)
            {
                // The submit and resubmit buttons hand the selected profile to the submission form
                // and switch its camera on.
                this._reportSubmission.PushProfile(this._appMgr.DataMgr.SelectedUserProfile);
                this._reportSubmission.SetCameraOn(true);
            }
        }

    }

    /// <summary>
    /// Moves to the previous report. With no history, or at index 0, it does nothing. Otherwise it
    /// updates the label and sets the submit buttons from the item's submission state. It then
    /// stops any running calculation and spinner, starts a fresh CalculateLastHistoryItemCoroutine
    /// and shows the item's timestamp.
    /// </summary>
    public void ToPreReport()
    {
        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;
        if (selectedUserProfile.PlayHistoryCount == 0)
        {
            return;
        }

        // Index 0 is the oldest report, so there is nothing before it.
        if (this._playHistoryIndex - 1 < 0)
        {
            return;
        }

        this._playHistoryIndex -= 1;
        this._textMeshPlayHistoryIndex.text = string.Empty + (this._playHistoryIndex + 1) + " / " + (this._playHistoryCount + 1);

        RingPlayHistoryItemProxy item = null;
        if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            return;
        }

        // Submit button states: while the item is submitting, the button is half transparent with
        // its collider off; once submitted, it is replaced by the resubmit button; otherwise the
        // opaque, clickable submit button shows.
        if (item.IsSubmitting)
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
            this._reportSubmitButton.collider.enabled = false;
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }
        else if (item.IsSubmitted)
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
            this._reportSubmitButton.collider.enabled = true;
            this._reportSubmitButton.gameObject.SetActive(false);
            this._reportResubmitButton.gameObject.SetActive(true);
        }
        else
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
            this._reportSubmitButton.collider.enabled = true;
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }

        // Stopping both tasks first means fast paging leaves only the latest calculation and one
        // spinner running.
        if (this._calculationTask != null)
            this._calculationTask.Stop();
        if (this._loadingTask != null)
            this._loadingTask.Stop();
        this._calculationTask = new Task(this.CalculateLastHistoryItemCoroutine(item), true);
        this._reportTimeStampText.text = item.ReportTimestamp;

        // A trailing dot on the timestamp marks an item whose IsUploaded flag is set.
        if (item.IsUploaded)
        {
            this._reportTimeStampText.text = this._reportTimeStampText.text + ".";
        }
    }

    /// <summary>
    /// Mirror of ToPreReport for the next report; it does nothing when the index is already
    /// PlayHistoryCount - 1.
    /// </summary>
    public void ToNextReport()
    {
        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;
        if (selectedUserProfile.PlayHistoryCount == 0)
        {
            return;
        }

        if (this._playHistoryIndex + 1 > selectedUserProfile.PlayHistoryCount - 1)
        {
            return;
        }

        this._playHistoryIndex += 1;
        this._textMeshPlayHistoryIndex.text = string.Empty + (this._playHistoryIndex + 1) + " / " + (this._playHistoryCount + 1);

        RingPlayHistoryItemProxy item = null;
        if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            return;
        }

        if (item.IsSubmitting)
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
            this._reportSubmitButton.collider.enabled = false;
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }
        else if (item.IsSubmitted)
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
            this._reportSubmitButton.collider.enabled = true;
            this._reportSubmitButton.gameObject.SetActive(false);
            this._reportResubmitButton.gameObject.SetActive(true);
        }
        else
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
            this._reportSubmitButton.collider.enabled = true;
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }

        if (this._calculationTask != null)
            this._calculationTask.Stop();
        if (this._loadingTask != null)
            this._loadingTask.Stop();
        this._calculationTask = new Task(this.CalculateLastHistoryItemCoroutine(item), true);
        this._reportTimeStampText.text = item.ReportTimestamp;

        if (item.IsUploaded)
        {
            this._reportTimeStampText.text = this._reportTimeStampText.text + ".";
        }
    }

    /// <summary>
    /// Entry point after a finished game. It clears the menu flag, so the report is stored and
    /// uploaded, then builds it in the same frame. Returns false when there is nothing to show.
    /// </summary>
    public bool ShowReport()
    {
        this._isShowFromMenu = false;
        return this.ReportContent();
    }

    /// <summary>
    /// Entry point from the menu. The flag is set at call time, but the returned enumerator is
    /// lazy: no report work happens until the caller iterates it.
    /// </summary>
    public IEnumerator RunLoadReportFromMenu()
    {
        this._isShowFromMenu = true;
        return this.ReportContentCoroutine();
    }

    /// <summary>
    /// Builds the whole report for the newest play-history item in one frame. It points the index
    /// at the last item, sets the submit buttons, computes all-history statistics and then the
    /// item's statistics and analyses. It fills the labels and charts on the RT tab over all time
    /// and restores the reference text. Outside the menu path it also stores the item's JSON and
    /// uploads the reports not yet uploaded. Returns false with no history or an unloaded newest
    /// item; otherwise it enables the camera and returns true.
    /// </summary>
    public bool ReportContent()
    {
        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

        if (selectedUserProfile.PlayHistoryCount == 0)
        {
            return false;
        }

        // The page opens on the newest item: index and count both become PlayHistoryCount - 1.
        this._playHistoryIndex = selectedUserProfile.PlayHistoryCount - 1;
        this._playHistoryCount = selectedUserProfile.PlayHistoryCount - 1;
        this._textMeshPlayHistoryIndex.text = string.Empty + (this._playHistoryIndex + 1) + " / " + (this._playHistoryCount + 1);

        RingPlayHistoryItemProxy item = null;
        if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            return false;
        }

        if (this._isShowFromMenu)
        {
            if (item.IsSubmitting)
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
                this._reportSubmitButton.collider.enabled = false;
                this._reportSubmitButton.gameObject.SetActive(true);
                this._reportResubmitButton.gameObject.SetActive(false);
            }
            else if (item.IsSubmitted)
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
                this._reportSubmitButton.collider.enabled = true;
                this._reportSubmitButton.gameObject.SetActive(false);
                this._reportResubmitButton.gameObject.SetActive(true);
            }
            else
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
                this._reportSubmitButton.collider.enabled = true;
                this._reportSubmitButton.gameObject.SetActive(true);
                this._reportResubmitButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Outside the menu path, the submit button is shown as it stands and the resubmit
            // button is hidden, whatever the item's flags say.
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }

        // All-history statistics must be ready before GetAllReport, which draws the top charts and
        // the all-time lower charts from them.
        this._ringCalculator.CalculateStatistics(true, false, selectedUserProfile, this._allHistoryRingStatistics);

        // The item's statistics and analyses have to come before the trend labels, GetBasicStat
        // and ShowHighLevelGraphics, which all read them.
        this.CalculateLastHistoryItem(item);

        if (this._enableHighLevelAttributeData)
        {
            float goodTimeDegree = this._lastHistoryEffortScript.GTI;
            float badTimeDegree = this._lastHistoryEffortScript.BTI;
            float mixedTimeDegree = this._lastHistoryEffortScript.MTI;

            this._goodTimeTrendResponseLabel.text = goodTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        goodTimeDegree;

            this._badTimeTrendResponseLabel.text = badTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        badTimeDegree;

            this._mixedTimeTrendResponseLable.text = mixedTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        mixedTimeDegree;
        }

        this.GetBasicStat();
        this.GetAllReport(true, false, true);

        this.ShowHighLevelGraphics();

        // The reference text follows the item: an empty reference clears the field, and any other
        // reference is loaded for editing.
        if (string.IsNullOrEmpty(item.ReportReference))
        {
            this._isReferenced = false;
            this._userInput = string.Empty;
        }
        else
        {
            this._isReferenced = true;
            this._userInput = item.ReportReference;
        }

        if (!this._isShowFromMenu)
        {
            // Each item's JSON is created once; an existing ReportJSON is kept. ToJSON() with its
            // default serialises the newest item, which is the one just calculated.
            item.ReportJSON = string.IsNullOrEmpty(item.ReportJSON) ? this.ToJSON() : item.ReportJSON;
            if (this._isUploadJSON)
            {
                // Only reports that are not uploaded, or are still submitting, go into this
                // upload.
                string json = GetProfileJsonString() + ", " + GetNonUploadedReportJsonString();
                this.SetupNewUploader(json);
            }
        }

        this._reportTimeStampText.text = item.ReportTimestamp;

        if (item.IsUploaded)
        {
            this._reportTimeStampText.text = this._reportTimeStampText.text + ".";
        }

        this._reportCamera.enabled = true;

        return true;

    }

    /// <summary>
    /// Performs the same steps as ReportContent spread over frames. After the camera is on, it
    /// shows the loading object and spinner, then yields one frame between each calculation and
    /// drawing step so the spinner keeps turning. The spinner is hidden at the end. An early exit
    /// on missing history or an unloaded item happens before the loading object appears.
    /// </summary>
    public IEnumerator ReportContentCoroutine()
    {
        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

        if (selectedUserProfile.PlayHistoryCount == 0)
        {
            yield break;
        }

        this._playHistoryIndex = selectedUserProfile.PlayHistoryCount - 1;
        this._playHistoryCount = selectedUserProfile.PlayHistoryCount - 1;
        this._textMeshPlayHistoryIndex.text = string.Empty + (this._playHistoryIndex + 1) + " / " + (this._playHistoryCount + 1);

        RingPlayHistoryItemProxy item = null;
        if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            yield break;
        }

        if (this._isShowFromMenu)
        {
            if (item.IsSubmitting)
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
                this._reportSubmitButton.collider.enabled = false;
                this._reportSubmitButton.gameObject.SetActive(true);
                this._reportResubmitButton.gameObject.SetActive(false);
            }
            else if (item.IsSubmitted)
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
                this._reportSubmitButton.collider.enabled = true;
                this._reportSubmitButton.gameObject.SetActive(false);
                this._reportResubmitButton.gameObject.SetActive(true);
            }
            else
            {
                this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
                this._reportSubmitButton.collider.enabled = true;
                this._reportSubmitButton.gameObject.SetActive(true);
                this._reportResubmitButton.gameObject.SetActive(false);
            }
        }
        else
        {
            this._reportSubmitButton.gameObject.SetActive(true);
            this._reportResubmitButton.gameObject.SetActive(false);
        }

        // The camera is switched on before the work starts, so the loading object is visible while
        // the report builds.
        this._reportCamera.enabled = true;

        #region loading
        this._loading.SetActive(true);
        yield return 0;

        // This spinner Task is local rather than _loadingTask, so only this coroutine stops it.
        Task loadingTask = new Task(this.LoadingAnimation(), true);

        yield return 0;

        #endregion

        // Each yield return 0 between steps waits one frame, which lets the spinner advance
        // between the heavy calculations.
        this._ringCalculator.CalculateStatistics(true, false, selectedUserProfile, this._allHistoryRingStatistics);

        yield return 0;

        this.CalculateLastHistoryItem(item);

        yield return 0;

        if (this._enableHighLevelAttributeData)
        {
            float goodTimeDegree = this._lastHistoryEffortScript.GTI;
            float badTimeDegree = this._lastHistoryEffortScript.BTI;
            float mixedTimeDegree = this._lastHistoryEffortScript.MTI;

            this._goodTimeTrendResponseLabel.text = goodTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        goodTimeDegree;

            this._badTimeTrendResponseLabel.text = badTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        badTimeDegree;

            this._mixedTimeTrendResponseLable.text = mixedTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        mixedTimeDegree;
        }

        yield return 0;

        this.GetBasicStat();

        yield return 0;

        this.GetAllReport(true, false, true);

        yield return 0;

        this.ShowHighLevelGraphics();

        yield return 0;

        if (string.IsNullOrEmpty(item.ReportReference))
        {
            this._isReferenced = false;
            this._userInput = string.Empty;
        }
        else
        {
            this._isReferenced = true;
            this._userInput = item.ReportReference;
        }

        if (!this._isShowFromMenu)
        {
            item.ReportJSON = string.IsNullOrEmpty(item.ReportJSON) ? this.ToJSON() : item.ReportJSON;
            if (this._isUploadJSON)
            {
                string json = GetProfileJsonString() + ", " + GetNonUploadedReportJsonString();
                this.SetupNewUploader(json);
            }
        }

        yield return 0;

        this._reportTimeStampText.text = item.ReportTimestamp;

        if (item.IsUploaded)
        {
            this._reportTimeStampText.text = this._reportTimeStampText.text + ".";
        }

        this._reportCamera.enabled = true;

        #region stop loading
        this._loading.SetActive(false);
        loadingTask.Stop();
        #endregion
    }

    /// <summary>
    /// Creates a fresh BgRingReportDataUploadMgr for the app's server address for every upload,
    /// then passes it the member list, which has no enclosing braces.
    /// </summary>
    public void SetupNewUploader(String json)
    {
        BgRingReportDataUploadMgr ringReportDataUploadMgr = new BgRingReportDataUploadMgr(this._appMgr.ServerAddress);
        ringReportDataUploadMgr.UploadReportData();
        ringReportDataUploadMgr.Run(json);
    }

    /// <summary>
    /// Returns the profile members as a comma-separated JSON fragment without braces. profileID is
    /// written as the string "-1". Names, birth date and gender go through JSONData, so they come
    /// out as quoted JSON strings, while the history count and GUID are placed inside quotes
    /// directly.
    /// </summary>
    public string GetProfileJsonString()
    {
        RingUserProfile userProfile = this._appMgr.SelectedUserProfile;
        string json = string.Format("\"profileID\": \"{0}\", \"firstName\": {1}, \"lastName\": {2}, \"dateOfBirth\": {3}, \"gender\": {4}, \"playHistoryCount\": \"{5}\", \"guid\": \"{6}\"",
                -1, new JSONData(userProfile.FirstName), new JSONData(userProfile.LastName), new JSONData(userProfile.DateOfBirth), new JSONData(userProfile.Gender), userProfile.PlayHistoryCount,
                userProfile.GUID);
        return json;
    }

    /// <summary>
    /// Builds "reports": [ ... ] from the indexes GetPlayHistoryItemIndexes(true, false, false)
    /// returns, keeping items that are not uploaded or are still submitting. Each report is its
    /// stored ReportJSON wrapped in braces, and submitting ones also get employerRef, comment and
    /// the submit upload mode. Items that cannot be loaded are logged and skipped; with none left,
    /// the result is "reports": [].
    /// </summary>
    public String GetNonUploadedReportJsonString()
    {
        String reportsJson = "\"reports\": [";
        // first turns true once a report has been written, so every later report is preceded by a
        // comma.
        bool first = false;

        RingUserProfile selectedUserProfile = this._appMgr.SelectedUserProfile;

        List<int> notUploadedReports = selectedUserProfile.GetPlayHistoryItemIndexes(true, false, false);

        for (int i = 0, count = notUploadedReports.Count; i < count; i++)
        {
            RingPlayHistoryItemProxy item = null;
            if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(notUploadedReports[i], out item))
            {
                Debug.LogError("item " + notUploadedReports[i] + " is not complete nor loaded");
                continue;
            }

            bool isSubmitting = item.IsSubmitting;
            // Items still submitting are kept even when already uploaded, so an unfinished
            // submission is sent again.
            bool isNotUploaded = !item.IsUploaded || isSubmitting;

            if (!isNotUploaded)
            {
                continue;
            }

            if (!first)
            {
                reportsJson += "{" + item.ReportJSON;
                first = true;
            }
            else
            {
                reportsJson += ", {" + item.ReportJSON;
            }

            if (isSubmitting)
            {
                reportsJson += ", \"employerRef\": " + new JSONData(item.EmployerRefStr).ToString();
                reportsJson += ", \"comment\": " + new JSONData(item.Comment).ToString();
                reportsJson += ", \"reportInternalUploadMode\": \"submit\"";
            }

            reportsJson += "}";
        }
        reportsJson += "]";

        return reportsJson;
    }

    /// <summary>
    /// Builds the reports array from every play-history item in index order. Each gets employerRef
    /// and comment, and those still submitting also get the submit mode. Items that cannot be
    /// loaded are skipped.
    /// </summary>
    public String GetAllReportJsonString()
    {
        String reportsJson = "\"reports\": [";
        bool first = false;

        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

        for (int i = 0, count = selectedUserProfile.PlayHistoryCount; i < count; i++)
        {
            RingPlayHistoryItemProxy item = null;
            if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(i, out item))
            {
                Debug.LogError("Report - Start(): item " + i + " is not complete nor loaded");
                continue;
            }

            if (!first)
            {
                reportsJson += "{" + item.ReportJSON;
                first = true;
            }
            else
            {
                reportsJson += ", {" + item.ReportJSON;
            }

            reportsJson += ", \"employerRef\": " + new JSONData(item.EmployerRefStr).ToString();
            reportsJson += ", \"comment\": " + new JSONData(item.Comment).ToString();
            if (item.IsSubmitting)
            {
                reportsJson += ", \"reportInternalUploadMode\": \"submit\"";
            }

            reportsJson += "}";
        }
        reportsJson += "]";

        return reportsJson;
    }

    /// <summary>
    /// Works like GetAllReportJsonString but covers only the indexes GetPlayHistoryItemIndexes
    /// returns for the three flags. When that list is null or empty it returns false and leaves
    /// json as the unfinished "reports": [ prefix. Otherwise it returns true, even if every listed
    /// item fails to load and the array ends up empty.
    /// </summary>
    public bool GetReportJsonStringByFlag(bool notUploaded, bool isSubmitting, bool notSubmitted, out String json)
    {
        json = "\"reports\": [";
        bool first = false;

        RingUserProfile selectedUserProfile = this._appMgr.DataMgr.SelectedUserProfile;

        List<int> filterIndexs = selectedUserProfile.GetPlayHistoryItemIndexes(notUploaded, isSubmitting, notSubmitted);
        if (filterIndexs == null || filterIndexs.Count == 0)
        {
            return false;
        }

        for (int i = 0, count = filterIndexs.Count; i < count; i++)
        {
            int playHistoryIndex = filterIndexs[i];

            RingPlayHistoryItemProxy item = null;
            if (!selectedUserProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(playHistoryIndex, out item))
            {
                Debug.LogError("Report - Start(): item " + playHistoryIndex + " is not complete nor loaded");
                continue;
            }

            if (!first)
            {
                json += "{" + item.ReportJSON;
                first = true;
            }
            else
            {
                json += ", {" + item.ReportJSON;
            }

            json += ", \"employerRef\": " + new JSONData(item.EmployerRefStr).ToString();
            json += ", \"comment\": " + new JSONData(item.Comment).ToString();
            if (item.IsSubmitting)
            {
                json += ", \"reportInternalUploadMode\": \"submit\"";
            }

            json += "}";
        }
        json += "]";

        return true;
    }

    /// <summary>
    /// Builds a reports array holding only the item at index; by default it carries the submission
    /// fields and the submit mode. Returns an empty string when the item is not loaded.
    /// </summary>
    public String GetSingleReportJsonString(int index, bool isSubmission = true)
    {
        RingUserProfile userProfile = this._appMgr.SelectedUserProfile;
        String reportsJson = "\"reports\": [";

        RingPlayHistoryItemProxy item = null;
        if (!userProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(index, out item))
        {
            Debug.LogError("item " + index + " is not complete nor loaded");
            return string.Empty;
        }

        reportsJson += "{" + item.ReportJSON;

        if (isSubmission)
        {
            reportsJson += ", \"employerRef\": " + new JSONData(item.EmployerRefStr).ToString();
            reportsJson += ", \"comment\": " + new JSONData(item.Comment).ToString();
            reportsJson += ", \"reportInternalUploadMode\": \"submit\"";
        }

        reportsJson += "}]";

        return reportsJson;
    }

    /// <summary>
    /// Uploads the profile together with the single report at index, in submit mode.
    /// </summary>
    public void SetUploaderSubmitJson(int index)
    {
        String json = GetProfileJsonString() + ", " + this.GetSingleReportJsonString(index);
        this.SetupNewUploader(json);
    }

    /// <summary>
    /// Stores the submission form's values and starts the submission for the shown report. The
    /// profile's names, gender and birth date are written first. The item's employer reference and
    /// comment follow, and IsSubmitting is set before ToJSON(false) rebuilds the stored JSON. The
    /// submit button is then dimmed and disabled, the single report is uploaded and CheckSubmission
    /// starts polling.
    /// </summary>
    public void Submit(String firstName, String lastName, String year, String month, String day, String gender, String employerRef, String comment)
    {
        RingUserProfile profile = this._appMgr.DataMgr.SelectedUserProfile;

        profile.FirstName = firstName;
        profile.LastName = lastName;
        // The birth date parts are joined with hyphens and not padded, so a one-digit month stays
        // one digit.
        profile.DateOfBirth = year + "-" + month + "-" + day;
        profile.Gender = gender;

        RingPlayHistoryItemProxy item = null;
        if (!profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            return;
        }

        item.EmployerRefStr = employerRef;
        item.Comment = comment;
        item.IsSubmitting = true;
        // ToJSON(false) serialises the item at _playHistoryIndex from the analysis objects, which
        // hold the values of the report on screen.
        item.ReportJSON = this.ToJSON(false);

        this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
        this._reportSubmitButton.collider.enabled = false;
        this._reportSubmitButton.gameObject.SetActive(true);
        this._reportResubmitButton.gameObject.SetActive(false);

        this.SetUploaderSubmitJson(this._playHistoryIndex);

        // The index is passed by value, so the check keeps following this report after the user
        // pages away.
        this._checkSubmitCompleteTask = new Task(this.CheckSubmission(this._playHistoryIndex), true);
    }

    /// <summary>
    /// Waits for the item's IsSubmitting flag to clear, checking every 5 seconds and resending the
    /// single-report upload on every tenth check, about every 50 seconds. When the flag clears and
    /// the same report is still on screen, the resubmit button replaces the submit button. If the
    /// user has paged away, the buttons are left as the page change set them.
    /// </summary>
    private IEnumerator CheckSubmission(int index)
    {
        RingUserProfile profile = this._appMgr.SelectedUserProfile;
        RingPlayHistoryItemProxy item = null;

        if (!profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(index, out item))
        {
            Debug.LogError("item " + index + " is not complete nor loaded");
            yield break;
        }

        // timer counts checks, not seconds: it reaches 10 after ten 5-second waits and then starts
        // again from 0.
        int timer = 0;
        while (item.IsSubmitting)
        {
            timer += 1;

            if (timer == 10)
            {
                this.SetUploaderSubmitJson(index);
                timer = 0;
            }

            yield return new WaitForSeconds(5f);
        }

        if (index == this._playHistoryIndex)
        {
            this._reportSubmitButton.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 1f);
            this._reportSubmitButton.collider.enabled = true;
            this._reportSubmitButton.gameObject.SetActive(false);
            this._reportResubmitButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes all per-item analysis in one call. Statistics are reset and recalculated first,
    /// because the effort rank is computed from them. Delay gratification and risk response are
    /// reset before recalculation, while hesitation and effort are recalculated without a reset.
    /// </summary>
    public void CalculateLastHistoryItem(RingPlayHistoryItemProxy item)
    {
        this._lastHistoryRingStatistics.Reset();
        this._ringCalculator.CalculateStatistics(item, this._lastHistoryRingStatistics);

        this._lastHistoryDelayGratfcnScript.Reset();
        this._lastHistoryRiskResponseScript.Reset();

        this._lastHistoryDelayGratfcnScript.CalculateDGScore(item, true);
        this._lastHistoryRiskResponseScript.CalculateRiskResponse(item, true);
        this._lastHistoryHesitationScript.CalculateHesitation(item);
        this._lastHistoryEffortScript.GetAllRankDegree(this._lastHistoryRingStatistics);
    }

    /// <summary>
    /// Frame-by-frame recalculation used for paging. On the last-time page the lower charts are
    /// cleared first; on the all-time page they stay, since they do not depend on the item. The
    /// spinner starts, and each calculation step is followed by a one-frame yield. Afterwards the
    /// high-level graphics and basic stats are redrawn, the lower charts are redrawn only on the
    /// last-time page, the reference text is restored and the spinner is hidden.
    /// </summary>
    public IEnumerator CalculateLastHistoryItemCoroutine(RingPlayHistoryItemProxy item)
    {
        if (!this._onAllTime)
        {
            this.ResetReport();
            yield return 0;
        }

        // The spinner Task is stored in _loadingTask, so a later page change can stop it, and also
        // kept in a local, so this coroutine stops its own spinner even after _loadingTask has
        // been replaced.
        Task loadingTask = this._loadingTask = new Task(LoadingAnimation(), true);

        yield return 0;

        this._loading.SetActive(true);

        yield return 0;

        this._isLoadingLastHistory = true;

        yield return 0;

        #region Last Task
        this._lastHistoryRingStatistics.Reset();
        yield return 0;

        // The effort rank below is computed from these statistics, so this step has to come first.
        this._ringCalculator.CalculateStatistics(item, this._lastHistoryRingStatistics);
        yield return 0;



        this._lastHistoryDelayGratfcnScript.Reset();
        yield return 0;

        this._lastHistoryRiskResponseScript.Reset();
        yield return 0;

        this._lastHistoryDelayGratfcnScript.CalculateDGScore(item, true);
        yield return 0;

        this._lastHistoryRiskResponseScript.CalculateRiskResponse(item, true);
        yield return 0;

        this._lastHistoryHesitationScript.CalculateHesitation(item);
        yield return 0;

        this._lastHistoryEffortScript.GetAllRankDegree(this._lastHistoryRingStatistics);

        #endregion

        if (this._enableHighLevelAttributeData)
        {
            float goodTimeDegree = this._lastHistoryEffortScript.GTI;
            float badTimeDegree = this._lastHistoryEffortScript.BTI;
            float mixedTimeDegree = this._lastHistoryEffortScript.MTI;

            this._goodTimeTrendResponseLabel.text = goodTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        goodTimeDegree;

            this._badTimeTrendResponseLabel.text = badTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        badTimeDegree;

            this._mixedTimeTrendResponseLable.text = mixedTimeDegree == float.PositiveInfinity ? "/" : string.Empty +
                        mixedTimeDegree;
        }

        this.ShowHighLevelGraphics();

        this.GetBasicStat();

        // On the all-time page the lower charts already show all-history data and are left as they
        // are.
        if (!this._onAllTime)
        {
            this.GetAllLastReport();
        }

        if (string.IsNullOrEmpty(item.ReportReference))
        {
            this._isReferenced = false;
            this._userInput = string.Empty;
        }
        else
        {
            this._isReferenced = true;
            this._userInput = item.ReportReference;
        }

        this._isLoadingLastHistory = false;

        #region stop loading
        this._loading.SetActive(false);
        loadingTask.Stop();
        #endregion
    }

    /// <summary>
    /// Runs the spinner without end: each frame sets the z angle to the next of 0, -30, ..., -330
    /// degrees and then wraps, so one turn takes 12 frames. It never finishes on its own and has to
    /// be stopped through its Task.
    /// </summary>
    public IEnumerator LoadingAnimation()
    {
        while (true)
        {
            for (int i = 0; i < 12; i++)
            {
                this._loading.transform.localEulerAngles = new Vector3(0f, 0f, -i * 30f);

                yield return 0;
            }
        }
    }

    /// <summary>
    /// Closes the report. It leaves debug mode, hides the camera and puts the scroll back at its
    /// start with no velocity. It then hands control back to the board, with a new game after a
    /// finished game or WAIT_FOR_INPUT from the menu, clears every chart and resets both statistics
    /// sets.
    /// </summary>
    public void CancelReport()
    {
        this._debug = false;
        this._reportCamera.enabled = false;
        this._scrollViewRigidbody.transform.localPosition = new Vector3(this._scrollViewRigidbody.transform.localPosition.x, this._scrollViewStart, this._scrollViewRigidbody.transform.localPosition.z);
        this._scrollViewRigidbody.velocity = Vector2.zero;
        if (!this._isShowFromMenu)
        {
            this._gameBoard.InitNewGame();
        }
        else
        {
            this._gameBoard.gameState = GameState.WAIT_FOR_INPUT;
        }
        this.ResetAllReport();

        this._allHistoryRingStatistics.Reset();
        this._lastHistoryRingStatistics.Reset();
    }

    /// <summary>
    /// Draws the summary graphics for the calculated item from the effort, hesitation, risk
    /// response and delay gratification objects. Type A uses vertical bars and a wedge circle; Type
    /// B uses horizontal bars. NaN results are replaced by 0 before drawing. The calculations for
    /// the item have to run first.
    /// </summary>
    public void ShowHighLevelGraphics()
    {
        if (this._isTypeA)
        {
            #region EffortTypeA
            // Spacing is the gap from the top of the full bar to the empty bar's position; the
            // usable length is the full bar's height minus that gap at both ends.
            float effortGoodTimeBarSpacing = this._effortTypeAGoodTimeFullBar.localPosition.y + this._effortTypeAGoodTimeFullBar.localScale.y / 2 - this._effortTypeAGoodTimeEmptyBar.localPosition.y;

            float effortGoodTimeBarFixlength = this._effortTypeAGoodTimeFullBar.localScale.y - 2 * effortGoodTimeBarSpacing;

            // The empty bar covers the part not reached. GTI below 0 leaves it at full length, GTI
            // above 0.4 removes it, and in between it is length * (1 - GTI / 0.4), so GTI 0.1
            // leaves three quarters covered. The bad-time bar uses the good-time bar's length.
            float effortGoodTimeDegree = this._lastHistoryEffortScript.GTI < 0f ? effortGoodTimeBarFixlength
                : this._lastHistoryEffortScript.GTI > 0.4f ? 0f
                : effortGoodTimeBarFixlength * (1 - (this._lastHistoryEffortScript.GTI / 0.4f));

            float effortBadTimeDegree = this._lastHistoryEffortScript.BTI < 0f ? effortGoodTimeBarFixlength
                : this._lastHistoryEffortScript.BTI > 0.4f ? 0f
                : effortGoodTimeBarFixlength * (1 - (this._lastHistoryEffortScript.BTI / 0.4f));

            // NaN fails both comparisons above and reaches the formula, which yields NaN; it is
            // replaced by 0, an empty bar of zero height.
            if (float.IsNaN(effortGoodTimeDegree))
            {
                effortGoodTimeDegree = 0f;
            }
            if (float.IsNaN(effortBadTimeDegree))
            {
                effortBadTimeDegree = 0f;
            }

            this._effortTypeAGoodTimeEmptyBar.localScale = new Vector3(this._effortTypeAGoodTimeEmptyBar.localScale.x, effortGoodTimeDegree, this._effortTypeAGoodTimeEmptyBar.localScale.z);
            this._effortTypeABadTimeEmptyBar.localScale = new Vector3(this._effortTypeABadTimeEmptyBar.localScale.x, effortBadTimeDegree, this._effortTypeABadTimeEmptyBar.localScale.z);
            #endregion

            #region HesitationTypeA

            // Hesitation mean index 3 is capped at 3. The empty bar then covers (1 - mean / 3) of
            // the usable length, so a mean of 1.5 covers half and 3 or more covers nothing. NaN
            // passes the cap unchanged and is then set to 0, which covers the whole bar.
            float hesitationMean = this._lastHistoryHesitationScript.HesitationMean[3] > 3f ? 3f : this._lastHistoryHesitationScript.HesitationMean[3];
            if (float.IsNaN(hesitationMean))
            {
                Debug.LogError("hesitationMean null");
                hesitationMean = 0f;
            }

            float hesitationFullBarSpacing = this._hesitationFullBar.localPosition.y + this._hesitationFullBar.localScale.y / 2 - this._hesitationEmptyBar.localPosition.y;

            float hesitationFullBarFixLength = this._hesitationFullBar.localScale.y - 2 * hesitationFullBarSpacing;

            this._hesitationEmptyBar.localScale = new Vector3(this._hesitationEmptyBar.localScale.x, (1f - hesitationMean / 3f) * hesitationFullBarFixLength, this._hesitationEmptyBar.localScale.z);

            #endregion

            #region RiskResponse

            // NaN totals are logged and treated as 0, which sends the drawing to the half-and-half
            // case below when both are affected.
            float rtTotal = this._lastHistoryRiskResponseScript.RTTotal;
            float raTotal = this._lastHistoryRiskResponseScript.RATotal;
            if (float.IsNaN(rtTotal))
            {
                Debug.LogError("RtTotal null");
                rtTotal = 0f;
            }
            if (float.IsNaN(raTotal))
            {
                Debug.LogError("RaTotal null");
                raTotal = 0f;
            }

            // The risk taking bar takes its share of the risk averse bar's width: RT 3 and RA 1
            // give three quarters. With both at 0 it is drawn at half.
            if (rtTotal + raTotal > 0)
            {
                float maxSideLength = this._riskAverseBar.localScale.x;
                float riskTakingBarLength = maxSideLength * this._lastHistoryRiskResponseScript.RTTotal / (this._lastHistoryRiskResponseScript.RTTotal + this._lastHistoryRiskResponseScript.RATotal);

                this._riskTakingBar.localScale = new Vector3(riskTakingBarLength, this._riskTakingBar.localScale.y, this._riskTakingBar.localScale.z);
            }
            else
            {
                float maxSideLength = this._riskAverseBar.localScale.x;
                float riskTakingBarLength = maxSideLength * 0.5f;

                this._riskTakingBar.localScale = new Vector3(riskTakingBarLength, this._riskTakingBar.localScale.y, this._riskTakingBar.localScale.z);
            }
            #endregion

            #region DelayGrati

            // Each delay gratification share becomes degrees of a full turn, so 0.25 is 90
            // degrees; a share of 0 or below gives no arc.
            float degreeOfInstant = this._lastHistoryDelayGratfcnScript.IGIprime > 0f ? this._lastHistoryDelayGratfcnScript.IGIprime * 360f : 0f;
            float degreeOfDelay = this._lastHistoryDelayGratfcnScript.DGIprime > 0f ? this._lastHistoryDelayGratfcnScript.DGIprime * 360f : 0f;
            float degreeOfUnknown = this._lastHistoryDelayGratfcnScript.UNIprime > 0f ? this._lastHistoryDelayGratfcnScript.UNIprime * 360f : 0f;

            if (float.IsNaN(degreeOfInstant))
            {
                Debug.LogError("degreeOfInstant null");
                degreeOfInstant = 0f;
            }
            if (float.IsNaN(degreeOfDelay))
            {
                Debug.LogError("degreeOfDelay null");
                degreeOfDelay = 0f;
            }
            if (float.IsNaN(degreeOfUnknown))
            {
                Debug.LogError("degreeOfUnknown null");
                degreeOfUnknown = 0f;
            }


            // Old wedges are destroyed before redrawing. Destroy takes effect at the end of the
            // frame, so the child count and indexes stay valid through the loop.
            for (int i = 0, count = this._gratiCircleParent.childCount; i < count; i++)
            {
                Destroy(this._gratiCircleParent.GetChild(i).gameObject);
            }

            // Arcs are laid one after another: instant from 0, unknown from where instant ends,
            // and delay after both. With 90, 36 and 234 degrees, unknown starts at 90 and delay at
            // 126.
            this.DelayGratiCircle(1, degreeOfInstant, 0f);
            this.DelayGratiCircle(0, degreeOfUnknown, degreeOfInstant);
            this.DelayGratiCircle(2, degreeOfDelay, degreeOfInstant + degreeOfUnknown);

            // Each label pivot is turned to the middle of its arc, and its child is turned back by
            // the same angle so the text keeps its orientation. An instant arc of 90 degrees puts
            // its label at -45.
            this._gratiInstantTxt.localEulerAngles = new Vector3(0f, 0f, -degreeOfInstant / 2);
            this._gratiInstantTxt.GetChild(0).localEulerAngles = new Vector3(0f, 0f, degreeOfInstant / 2);

            this._gratiUnknownTxt.localEulerAngles = new Vector3(0f, 0f, -degreeOfInstant - degreeOfUnknown / 2);
            this._gratiUnknownTxt.GetChild(0).localEulerAngles = new Vector3(0f, 0f, degreeOfInstant + degreeOfUnknown / 2);

            this._gratiDelayTxt.localEulerAngles = new Vector3(0f, 0f, -degreeOfInstant - degreeOfUnknown - degreeOfDelay / 2);
            this._gratiDelayTxt.GetChild(0).localEulerAngles = new Vector3(0f, 0f, degreeOfInstant + degreeOfUnknown + degreeOfDelay / 2);

            #endregion
        }
        else
        {

            #region EffortTypeB
            // Type B maps GTI from -1..1 onto 0..1 with (GTI + 1) / 2, so 0.5 gives 0.75; anything
            // below -1 gives 0.
            float effortGoodTimeDegree = this._lastHistoryEffortScript.GTI < -1f ? 0f
                : (this._lastHistoryEffortScript.GTI + 1f) / 2f;

            float effortBadTimeDegree = this._lastHistoryEffortScript.BTI < -1f ? 0f
                : (this._lastHistoryEffortScript.BTI + 1f) / 2f;

            if (float.IsNaN(effortGoodTimeDegree))
            {
                effortGoodTimeDegree = 0f;
            }
            if (float.IsNaN(effortBadTimeDegree))
            {
                effortBadTimeDegree = 0f;
            }

            // The empty bar spans the unfilled fraction of the full bar's width less 0.1: width
            // 4.1 with a degree of 0.75 gives (4.1 - 0.1) * 0.25 = 1.
            float effortFullBarWidth_L = this._effortGoodTimeFullBar.localScale.x - 0.1f;
            float effortFullBarWidth_R = this._effortBadTimeFullBar.localScale.x - 0.1f;

            this._effortGoodTimeEmptyBar.localScale = new Vector3(effortFullBarWidth_L * (1f - effortGoodTimeDegree), this._effortGoodTimeEmptyBar.localScale.y, this._effortGoodTimeEmptyBar.localScale.z);
            this._effortBadTimeEmptyBar.localScale = new Vector3(effortFullBarWidth_R * (1f - effortBadTimeDegree), this._effortBadTimeEmptyBar.localScale.y, this._effortBadTimeEmptyBar.localScale.z);

            #endregion

            #region HesitationTypeB

            float hesitationMean = this._lastHistoryHesitationScript.HesitationMean[3] > 3f ? 3f : this._lastHistoryHesitationScript.HesitationMean[3];
            if (float.IsNaN(hesitationMean))
            {
                Debug.LogError("hesitationMean null");
                hesitationMean = 0f;
            }

            // Uses the same capped mean as Type A, applied to the fixed width
            // _hesitationTypeBEmptyBarScaleX.
            this._hesitationTypeBEmptyBar.localScale = new Vector3((1f - hesitationMean / 3f) * RingReport._hesitationTypeBEmptyBarScaleX, this._hesitationTypeBEmptyBar.localScale.y, this._hesitationTypeBEmptyBar.localScale.z);
            #endregion

            #region RiskResponse

            float rtTotal = this._lastHistoryRiskResponseScript.RTTotal;
            float raTotal = this._lastHistoryRiskResponseScript.RATotal;
            if (float.IsNaN(rtTotal))
            {
                Debug.LogError("RtTotal null");
                rtTotal = 0f;
            }
            if (float.IsNaN(raTotal))
            {
                Debug.LogError("RaTotal null");
                raTotal = 0f;
            }

            if (rtTotal + raTotal > 0)
            {
                float maxSideLength = this._riskAverseTypeBBar.localScale.x;
                float riskTakingBarLength = maxSideLength * this._lastHistoryRiskResponseScript.RTTotal / (this._lastHistoryRiskResponseScript.RTTotal + this._lastHistoryRiskResponseScript.RATotal);

                this._riskTakingTypeBBar.localScale = new Vector3(riskTakingBarLength, this._riskTakingTypeBBar.localScale.y, this._riskTakingTypeBBar.localScale.z);
            }
            else
            {
                float maxSideLength = this._riskAverseTypeBBar.localScale.x;
                float riskTakingBarLength = maxSideLength * 0.5f;

                this._riskTakingTypeBBar.localScale = new Vector3(riskTakingBarLength, this._riskTakingTypeBBar.localScale.y, this._riskTakingTypeBBar.localScale.z);
            }
            #endregion

            #region DelayGrati
            // Type B bars are laid left to right from the delay bar's x: delay, then instant, then
            // unknown, each as wide as its share of the full bar. With full width 8, DGIprime 0.5
            // and IGIprime 0.3, delay is 4 wide, and instant starts 4 units further right and is
            // 2.4 wide.
            float delayGratiFullBarWidth = this._gratiFullBar.localScale.x;
            float delayGratiBlueBarPosX = this._gratiDelayBar.localPosition.x;

            float degreeOfInstant = this._lastHistoryDelayGratfcnScript.IGIprime * delayGratiFullBarWidth;
            float degreeOfDelay = this._lastHistoryDelayGratfcnScript.DGIprime * delayGratiFullBarWidth;
            float degreeOfUnknown = this._lastHistoryDelayGratfcnScript.UNIprime * delayGratiFullBarWidth;

            if (float.IsNaN(degreeOfInstant))
            {
                degreeOfInstant = 0f;
            }
            if (float.IsNaN(degreeOfDelay))
            {
                degreeOfDelay = 0f;
            }
            if (float.IsNaN(degreeOfUnknown))
            {
                degreeOfUnknown = 0f;
            }


            this._gratiDelayBar.localScale = new Vector3(degreeOfDelay, this._gratiDelayBar.localScale.y, this._gratiDelayBar.localScale.z);

            this._gratiInstantBar.localPosition = new Vector3(delayGratiBlueBarPosX + degreeOfDelay, this._gratiInstantBar.localPosition.y, this._gratiInstantBar.localPosition.z);
            this._gratiInstantBar.localScale = new Vector3(degreeOfInstant, this._gratiInstantBar.localScale.y, this._gratiInstantBar.localScale.z);

            this._gratiUnknownBar.localPosition = new Vector3(delayGratiBlueBarPosX + degreeOfDelay + degreeOfInstant, this._gratiUnknownBar.localPosition.y, this._gratiUnknownBar.localPosition.z);
            this._gratiUnknownBar.localScale = new Vector3(degreeOfUnknown, this._gratiUnknownBar.localScale.y, this._gratiUnknownBar.localScale.z);

            // The instant label sits at the middle of the instant bar, clamped to x 2.35..6.25.
            float delayGratiTxtPos = delayGratiBlueBarPosX + degreeOfDelay + degreeOfInstant / 2;

            this._gratiInstantTypeBTxt.localPosition = new Vector3(delayGratiTxtPos > 6.25f ? 6.25f : delayGratiTxtPos < 2.35f ? 2.35f : delayGratiTxtPos, this._gratiInstantTypeBTxt.localPosition.y, this._gratiInstantTypeBTxt.localPosition.z);

            #endregion
        }


    }

    /// <summary>
    /// Top charts for the RT tab: time of day and day of week, from all-history statistics, or from
    /// random values when test is true.
    /// </summary>
    public void GetTopRTReport(bool test)
    {
        #region timeOfDay
        this.GetTimeOfDayRT(test);
        #endregion

        #region dayOfWeek
        this.GetDayOfWeekRT(test);
        #endregion

    }

    /// <summary>
    /// Lower charts for the RT tab, from all-history or current-item statistics depending on
    /// allTime.
    /// </summary>
    public void GetRTReport(bool test, bool allTime)
    {
        #region goodTime              
        this.GetGoodTimeBadTimeRT(test, allTime);
        #endregion

        #region mergeStack
        this.GetNoOfMergeRT(test, allTime);
        #endregion

        #region noOfEmptySlot
        this.GetNoOfEmptySlotRT(test, allTime);
        #endregion

        #region recognizePattern
        this.GetRecognizePatternRT(test, allTime);
        #endregion
    }

    /// <summary>
    /// Draws the top and lower charts for one tab and period and stores the choice in _onPageRT and
    /// _onAllTime. It then sets every tab and period button's normal and selected sprites to match.
    /// </summary>
    public void GetAllReport(bool showRT, bool test, bool allTime)
    {
        if (showRT)
        {
            this.GetTopRTReport(test);
            this.GetRTReport(test, allTime);
        }
        else
        {
            this.GetTopCountReport(test);
            this.GetCountReport(test, allTime);
        }

        this._onPageRT = showRT;
        this._onAllTime = allTime;

        this._buttonTopAveRT.FindChild("normal").renderer.enabled = !showRT;
        this._buttonTopAveRT.FindChild("selected").renderer.enabled = showRT;
        this._buttonTopCount.FindChild("normal").renderer.enabled = showRT;
        this._buttonTopCount.FindChild("selected").renderer.enabled = !showRT;

        this._buttonAveRT.FindChild("normal").renderer.enabled = !showRT;
        this._buttonAveRT.FindChild("selected").renderer.enabled = showRT;
        this._buttonCount.FindChild("normal").renderer.enabled = showRT;
        this._buttonCount.FindChild("selected").renderer.enabled = !showRT;

        // Period sprites follow allTime: the last-time button shows as selected when allTime is
        // false, the all-time button when it is true.
        this._buttonLastTime.FindChild("normal").renderer.enabled = allTime;
        this._buttonLastTime.FindChild("selected").renderer.enabled = !allTime;
        this._buttonAllTime.FindChild("normal").renderer.enabled = !allTime;
        this._buttonAllTime.FindChild("selected").renderer.enabled = allTime;
    }

    /// <summary>
    /// Redraws only the lower charts, for the last-time period on the current tab, from the item's
    /// statistics.
    /// </summary>
    public void GetAllLastReport()
    {
        if (this._onPageRT)
        {
            this.GetRTReport(false, false);
        }
        else
        {
            this.GetCountReport(false, false);
        }
    }

    public void GetTopCountReport(bool test)
    {
        #region timeOfDay
        this.GetTimeOfDayCount(test);
        #endregion

        #region dayOfWeek
        this.GetDayOfWeekCount(test);
        #endregion
    }

    public void GetCountReport(bool test, bool allTime)
    {
        #region goodTime              
        this.GetGoodTimeBadTimeCount(test, allTime);
        #endregion

        #region mergeStack
        this.GetNoOfMergeCount(test, allTime);
        #endregion

        #region noOfEmptySlot
        this.GetNoOfEmptySlotCount(test, allTime);
        #endregion

        #region recognizePattern
        this.GetRecognizePatternCount(test, allTime);
        #endregion
    }

    /// <summary>
    /// Resets pair with the draws. The top reset restores the time-of-day transforms and removes
    /// the clock wedges; the lower reset restores bars, stacks, triangles and balls.
    /// </summary>
    public void ResetTopReport()
    {
        this.ResetTimeOfDay();
        this.ResetDayOfWeek();
    }

    public void ResetReport()
    {
        this.ResetGoodTimeBadTime();
        this.ResetNoOfMerge();
        this.ResetNoOfEmptySlot();
        this.ResetRecognizePattern();
    }

    public void ResetAllReport()
    {
        this.ResetTopReport();
        this.ResetReport();
    }

    /// <summary>
    /// Fills every chart with random data on the RT tab over all time; Start calls it in debug
    /// mode.
    /// </summary>
    public void ScaleTest()
    {
        this.GetAllReport(true, true, true);
    }

    /// <summary>
    /// Serialises one report: the newest item by default, or the shown one when last is false. Item
    /// fields come from the play-history item, while the risk response, delay gratification, effort
    /// and hesitation numbers come from the per-item analysis objects, which must already hold this
    /// item's results. Returns the JSON object text with its outer braces removed, or an empty
    /// string when the item is not loaded.
    /// </summary>
    public string ToJSON(bool last = true)
    {
        Debug.Log("To JSON Start");

        RingUserProfile selectedProfile = this._appMgr.DataMgr.SelectedUserProfile;
        int i = last ? selectedProfile.PlayHistoryCount - 1 : this._playHistoryIndex;

        RingPlayHistoryItemProxy item = null;
        if (!selectedProfile.TryGetCompleteOrLoadedPlayHistoryItemProxy(i, out item))
        {
            Debug.LogError("item " + i + " is not complete nor loaded");
            return string.Empty;
        }

        // Parsing a small object seeds profileID as the string "-1"; assigning through the indexer
        // then adds each further key.
        var reportJson = JSON.Parse("{\"profileID\":\"-1\"}");

        reportJson["riskResponseRA"].AsInt = this._lastHistoryRiskResponseScript.RATotal;
        reportJson["riskResponseRT"].AsInt = this._lastHistoryRiskResponseScript.RTTotal;
        reportJson["riskResponseEP"].AsInt = this._lastHistoryRiskResponseScript.EPTotal;
        reportJson["riskResponseNEP"].AsFloat = this._lastHistoryRiskResponseScript.NEPTotal;

        reportJson["delayGratificationIGI"].AsFloat = this._lastHistoryDelayGratfcnScript.IGIprime;
        reportJson["delayGratificationDGI"].AsFloat = this._lastHistoryDelayGratfcnScript.DGIprime;
        reportJson["delayGratificationUNI"].AsFloat = this._lastHistoryDelayGratfcnScript.UNIprime;

        // Only GTI, BTI and the hesitation mean are guarded against NaN; they are written as 0 in
        // that case.
        reportJson["willingnessGTI"].AsFloat = float.IsNaN(this._lastHistoryEffortScript.GTI) ? 0f : this._lastHistoryEffortScript.GTI;
        reportJson["willingnessBTI"].AsFloat = float.IsNaN(this._lastHistoryEffortScript.BTI) ? 0f : this._lastHistoryEffortScript.BTI;

        reportJson["hesitationMean"].AsFloat = float.IsNaN(this._lastHistoryHesitationScript.HesitationMean[3]) ? 0f : this._lastHistoryHesitationScript.HesitationMean[3];

        reportJson["score"] = item.Score;
        reportJson["reportTs"] = item.ReportTimestamp;
        // The internal index and the submitted flag travel with the report, so the stored JSON
        // reflects the state at the time it was built.
        reportJson["reportInternalIndex"].AsInt = i;
        reportJson["reportInternalSubmittedFlag"].AsBool = item.IsSubmitted;

        reportJson["turnAntiClockwise"].AsInt = item.TurnAntiClockwise;
        reportJson["turnClockwise"].AsInt = item.TurnClockwise;
        reportJson["flipDown"].AsInt = item.OffFlipDown;
        reportJson["flipLeft"].AsInt = item.OffFlipLeft;
        reportJson["flipUp"].AsInt = item.OffFlipUp;
        reportJson["flipRight"].AsInt = item.OffFlipRight;
        reportJson["numOfMove"].AsInt = item.TotalNumOfMove;

        reportJson["gameDuration"].AsFloat = item.GameDuration;
        reportJson["aveMergePerMove"].AsFloat = item.AveMergePerMove;
        reportJson["aveResponseTime"].AsFloat = item.AveResponseTime;

        reportJson["firstMoveTs"] = item.FirstMoveTimestamp;
        reportJson["gameOverTs"] = item.GameOverTimestamp;

        reportJson["version"] = Framework.Instance.ConfigAgent.BundleVersion;

        // Each ring state contributes its own member list, which is wrapped in braces and parsed
        // into slot j of the states array.
        for (int j = 0; j < item.RingStateCount; j++)
        {
            reportJson["states"].AsArray[j] = JSON.Parse("{" + item.RingState[j].ToJSON() + "}");
        }

        // Game settings and device info are added only when the item has them.
        if (item.GameSettingItem != null)
        {
            reportJson.Add("ringGameSetting", JSON.Parse(item.GameSettingItem.ToJSON()));
        }

        if (item.DeviceInfoItem != null)
        {
            reportJson.Add("deviceInfo", JSON.Parse(item.DeviceInfoItem.ToJSON()));
        }

        string json = reportJson.ToString();
        int length = json.Length;
        // Dropping the first and last characters removes the braces, so callers can append members
        // such as employerRef before closing the object.
        return json.Substring(1, length - 2);
    }

    /// <summary>
    /// Fills the basic stats of the shown item and, when high-level data is enabled, the detailed
    /// labels and the occupied-slot bars. It reads the analysis objects, so the calculations for
    /// the same item must come first. Nothing happens with no history or when the item is not
    /// loaded.
    /// </summary>
    public void GetBasicStat()
    {
        RingUserProfile profile = this._appMgr.DataMgr.SelectedUserProfile;
        if (profile.PlayHistoryCount == 0)
        {
            return;
        }

        RingPlayHistoryItemProxy item = null;
        if (!profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(this._playHistoryIndex, out item))
        {
            Debug.LogError("item " + this._playHistoryIndex + " is not complete nor loaded");
            return;
        }

        // Duration is truncated to whole seconds and split: 135.7 gives 2 minutes 15 seconds.
        int dur = (int)item.GameDuration;

        int durationMins = dur / 60;
        int durationSecs = dur - durationMins * 60;

        // Average merges are truncated to two decimals: 1.236 shows as 1.23.
        int aveMergeCal = (int)(item.AveMergePerMove * 100);

        this._score.text = string.Empty + item.Score;
        this._durationMins.text = string.Empty + durationMins;
        this._durationSecs.text = string.Empty + durationSecs;

        this._totalMove.text = string.Empty + item.TotalNumOfMove;
        this._AveMerge.text = string.Empty + (float)aveMergeCal / 100f;

        this._moveCounts[0].text = string.Empty + item.TurnAntiClockwise;
        this._moveCounts[1].text = string.Empty + item.TurnClockwise;
        this._moveCounts[2].text = string.Empty + item.OffFlipUp;
        this._moveCounts[3].text = string.Empty + item.OffFlipRight;
        this._moveCounts[4].text = string.Empty + item.OffFlipDown;
        this._moveCounts[5].text = string.Empty + item.OffFlipLeft;

        if (this._enableHighLevelAttributeData)
        {
            #region Gratification stat and gauge


            // Each of the twelve gratification label groups takes indexes 0 to 2 from its matching
            // array.
            for (int i = 0; i < 3; i++)
            {
                this._nonweightedGratfcnLabelA[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelA[i];
                this._nonweightedGratfcnLabelC[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelC[i];
                this._nonweightedGratfcnLabelU[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelU[i];
                this._nonweightedGratfcnLabelR[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelR[i];
                this._nonweightedGratfcnLabelD[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelD[i];
                this._nonweightedGratfcnLabelL[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.NonweightedGratificationLabelL[i];

                this._excludedGratfcnLabelA[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelA[i];
                this._excludedGratfcnLabelC[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelC[i];
                this._excludedGratfcnLabelU[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelU[i];
                this._excludedGratfcnLabelR[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelR[i];
                this._excludedGratfcnLabelD[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelD[i];
                this._excludedGratfcnLabelL[i].text = string.Empty + this._lastHistoryDelayGratfcnScript.ExcludedGratificationLabelL[i];
            }

            this._IGI.text = string.Empty + this._lastHistoryDelayGratfcnScript.IGI;
            this._IGIprime.text = string.Empty + this._lastHistoryDelayGratfcnScript.IGIprime;
            this._DGI.text = string.Empty + this._lastHistoryDelayGratfcnScript.DGI;
            this._DGIprime.text = string.Empty + this._lastHistoryDelayGratfcnScript.DGIprime;
            this._UNI.text = string.Empty + this._lastHistoryDelayGratfcnScript.UNI;
            this._UNIprime.text = string.Empty + this._lastHistoryDelayGratfcnScript.UNIprime;

            #endregion

            #region RiskResponse stat

            // These loops are bounded by the counter lengths, so each label array needs at least
            // as many entries as its counter.
            for (int i = 0, count = this._lastHistoryRiskResponseScript.RACounter.Length; i < count; i++)
            {
                this._RARiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.RACounter[i];
            }

            for (int i = 0, count = this._lastHistoryRiskResponseScript.RTCounter.Length; i < count; i++)
            {
                this._RTRiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.RTCounter[i];
            }

            for (int i = 0, count = this._lastHistoryRiskResponseScript.EPCounter.Length; i < count; i++)
            {
                this._EPRiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.EPCounter[i];
            }

            for (int i = 0, count = this._lastHistoryRiskResponseScript.NEPCounter.Length; i < count; i++)
            {
                this._NEPRiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.NEPCounter[i];
            }

            // This loop is bounded by the label array instead, so TotalCounter needs at least as
            // many entries as there are labels.
            for (int i = 0, count = this._TotalRiskResponseLabel.Length; i < count; i++)
            {
                this._TotalRiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.TotalCounter[i];
            }

            for (int i = 0; i < this._OccRiskResponseLabel.Length; i++)
            {
                // Labels run backwards through the occupied counts: label 0 shows
                // RtVsOccupiedCount[16], label 1 index 15, and so on.
                this._OccRiskResponseLabel[i].text = string.Empty + this._lastHistoryRingStatistics.RtVsOccupiedCount[16 - i].Value;
            }

            for (int i = 0; i < this._NRARiskResponseLabel.Length; i++)
            {
                this._NRARiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.NRACounter[i];
            }

            for (int i = 0; i < this._NRTRiskResponseLabel.Length; i++)
            {
                this._NRTRiskResponseLabel[i].text = string.Empty + this._lastHistoryRiskResponseScript.NRTCounter[i];
            }

            // The three ranked risk values and their orders, for RT and NEP.
            for (int i = 0; i < 3; i++)
            {
                this._TextMeshRTValue[i].text = string.Empty + this._lastHistoryRiskResponseScript.RiskValue[i];
                this._TextMeshNRTValue[i].text = string.Empty + this._lastHistoryRiskResponseScript.NEPRiskValue[i];
                this._TextMeshRTOrder[i].text = string.Empty + this._lastHistoryRiskResponseScript.RiskOrder[i];
                this._TextMeshNRTOrder[i].text = string.Empty + this._lastHistoryRiskResponseScript.NEPRiskOrder[i];
            }
            #endregion

            #region Hesitation stat

            for (int i = 0; i < this._TextMeshHesitationMean.Length; i++)
            {
                this._TextMeshHesitationMean[i].text = string.Empty + this._lastHistoryHesitationScript.HesitationMean[i];
            }

            for (int i = 0; i < this._TextMeshHesitationVar.Length; i++)
            {
                this._TextMeshHesitationVar[i].text = string.Empty + this._lastHistoryHesitationScript.HesitationVariance[i];
            }

            #endregion

            #region occupiedSlotVsMove Bar

            // With no ring states the method ends here, and the bars from the previous report are
            // not removed.
            if (item.RingStateCount == 0)
            {
                return;
            }

            // Previous bars are destroyed first; Destroy is deferred to the end of the frame, so
            // the loop's indexes stay valid.
            for (int i = 0, count = this._TransformOccupiedSlotVsMoveBarParent.childCount; i < count; i++)
            {
                Destroy(this._TransformOccupiedSlotVsMoveBarParent.GetChild(i).gameObject);
            }

            // The bars share the full screen width in world units, one bar per state after the
            // first. With x = 5 and 11 states, each bar is 1 wide and bar 1 is centred at -4.5.
            float occBarWidth = (this._screenWorldScale.x * 2f) / (item.RingStateCount - 1);

            for (int i = 1; i < item.RingStateCount; i++)
            {
                GameObject bar = (GameObject.Instantiate(this._OccupiedSlotVsMoveBar)) as GameObject;
                bar.transform.name = "bar_" + i;
                bar.transform.parent = this._TransformOccupiedSlotVsMoveBarParent;
                bar.transform.localPosition = new Vector3(-this._screenWorldScale.x + occBarWidth / 2f + occBarWidth * (i - 1), -5.28f, 0f);
                // Bar height is (PreOccupiedCount - 2) * 0.5, so 6 occupied slots give 2.
                bar.transform.localScale = new Vector3(occBarWidth, (item.RingState[i].PreOccupiedCount - 2) * 0.5f, 1f);
            }

            #endregion
        }
    }

    #region timeOfDay_RT

    /// <summary>
    /// Resets the time-of-day chart: restores label and circle positions, shows and unscales every
    /// hour circle and unscales the period circles.
    /// </summary>
    public void ResetTimeOfDay()
    {
        this.ResetRigidBody();
    }

    public void ResetRigidBody()
    {
        for (int i = 0; i < 6; i++)
        {
            this._timeTxt[i].localPosition = this._timeTxtRigidBodyOriginPos[i];
        }

        for (int i = 0; i < 24; i++)
        {
            this._hourCircle[i].renderer.enabled = true;
            this._hourCircle[i].localScale = Vector3.one;
            this._hourCircle[i].localPosition = this._hourRigidBodyOriginPos[i];

        }

        this._morningCircle.localScale = Vector3.one;
        this._afternoonCircle.localScale = Vector3.one;
        this._nightCircle.localScale = Vector3.one;

        this._morningImg.localPosition = this._periodRigidBodyOriginPos[0];
        this._afternoonImg.localPosition = this._periodRigidBodyOriginPos[1];
        this._nightImg.localPosition = this._periodRigidBodyOriginPos[2];
    }

    /// <summary>
    /// Draws the 24 hour circles and the three period circles from the RtVsTimeOfDay RT values of
    /// all history, or from random values in test mode. Zero buckets count as no data: they are
    /// left out of the minimum and the period averages, and their hour circles are hidden. A
    /// smaller RT draws a larger circle, which is why the large-scale label shows the minimum.
    /// </summary>
    public void GetTimeOfDayRT(bool test)
    {
        float morning = 0f;
        int morningCount = 0;
        float afternoon = 0f;
        int afternoonCount = 0;
        float night = 0f;
        int nightCount = 0;

        if (test)
        {
            // Test mode makes up 24 random RTs between 0 and 5 and runs them through the same
            // minimum, period and circle logic as real data.
            float[] hourRT = new float[24];

            hourRT[0] = (int)Random.Range(0f, 5f);
            float max = hourRT[0];
            float min = hourRT[0];

            for (int i = 1; i < 24; i++)
            {
                hourRT[i] = Random.Range(0f, 5f);

                if (hourRT[i] != 0f)
                {
                    if (min == 0f)
                    {
                        min = hourRT[i];
                    }
                    else if (min > hourRT[i])
                    {
                        min = hourRT[i];
                    }
                }

                if (max < hourRT[i])
                {
                    max = hourRT[i];
                }
            }

            this._TextMeshTimeOfDayScaleLarge.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshTimeOfDayScaleSmall.text = (int)(max * 100) / 100f + string.Empty;

            for (int i = 0; i < 24; i++)
            {
                float rt = hourRT[i];
                if (i >= 4 && i <= 11)
                {
                    if (rt != 0f)
                    {
                        morning += rt;
                        morningCount += 1;
                    }
                }
                else if (i >= 12 && i <= 19)
                {
                    if (rt != 0f)
                    {
                        afternoon += rt;
                        afternoonCount += 1;
                    }
                }
                else if ((i >= 20 && i <= 23) || (i >= 0 && i <= 3))
                {
                    if (rt != 0f)
                    {
                        night += rt;
                        nightCount += 1;
                    }
                }
                this.GetCircleAmountRT(true, this._hourCircle[i], rt, min, max);
            }
        }
        else
        {
            var rtVsTimeOfDay = this._allHistoryRingStatistics.RtVsTimeOfDay;

            // min starts at bucket 0 and is replaced by the first non-zero bucket when it is 0, so
            // it ends as the smallest non-zero RT unless all are 0. max simply takes the largest.
            float min = rtVsTimeOfDay[0].RT;
            float max = min;

            for (int i = 1; i < 24; i++)
            {
                float rt = rtVsTimeOfDay[i].RT;
                if (rt != 0f)
                {
                    if (min == 0f)
                    {
                        min = rt;
                    }
                    else if (min > rt)
                    {
                        min = rt;
                    }
                }

                if (max < rt)
                {
                    max = rt;
                }
            }

            // Scale labels are truncated to two decimals: 1.239 shows as 1.23.
            this._TextMeshTimeOfDayScaleLarge.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshTimeOfDayScaleSmall.text = (int)(max * 100) / 100f + string.Empty;

            for (int i = 0; i < 24; i++)
            {
                float rt = rtVsTimeOfDay[i].RT;
                // Periods: hours 4 to 11 are morning, 12 to 19 afternoon, and 20 to 23 plus 0 to 3
                // night.
                if (i >= 4 && i <= 11)
                {
                    if (rt != 0f)
                    {
                        morning += rt;
                        morningCount += 1;
                    }
                }
                else if (i >= 12 && i <= 19)
                {
                    if (rt != 0f)
                    {
                        afternoon += rt;
                        afternoonCount += 1;
                    }
                }
                else if ((i >= 20 && i <= 23) || (i >= 0 && i <= 3))
                {
                    if (rt != 0f)
                    {
                        night += rt;
                        nightCount += 1;
                    }
                }
                // Each hour circle is scaled against the overall minimum and maximum just found,
                // or hidden when its bucket is 0.
                this.GetCircleAmountRT(true, this._hourCircle[i], rt, min, max);
            }
        }

        // Each period value is the average of its non-zero hours: morning hours at 1.0 and 2.0,
        // with the rest 0, give 1.5. A period with no data is 0.
        morning = morningCount == 0 ? 0f : morning / morningCount;
        afternoon = afternoonCount == 0 ? 0f : afternoon / afternoonCount;
        night = nightCount == 0 ? 0f : night / nightCount;

        // Period texts keep three decimals by truncation: 1.23456 shows as 1.234.
        int morningResult = (int)(morning * 1000);
        int afternoonResult = (int)(afternoon * 1000);
        int nightResult = (int)(night * 1000);

        this._morningText.text = morningResult / 1000f + string.Empty;
        this._afternoonText.text = afternoonResult / 1000f + string.Empty;
        this._nightText.text = nightResult / 1000f + string.Empty;

        // Period circles scale between the smallest and largest of the three averages. A period at
        // 0 pulls the minimum down, but its own circle is left at its reset size.
        float minOfAll = Mathf.Min(new float[] { morning, afternoon, night });
        float maxOfAll = Mathf.Max(new float[] { morning, afternoon, night });

        GetCircleAmountRT(false, this._morningCircle, morning, minOfAll, maxOfAll);
        GetCircleAmountRT(false, this._afternoonCircle, afternoon, minOfAll, maxOfAll);
        GetCircleAmountRT(false, this._nightCircle, night, minOfAll, maxOfAll);
    }

    /// <summary>
    /// Zero means no data: an hour circle is hidden and a period circle is left as it is. Otherwise
    /// the circle is scaled evenly in x and y.
    /// </summary>
    public void GetCircleAmountRT(bool hourCircle, Transform circle, float RT, float RTMin, float RTMax)
    {
        if (RT == 0)
        {
            if (hourCircle)
            {
                circle.renderer.enabled = false;
            }
            return;
        }

        float scale = this.GetCircleScaleRT(hourCircle, RT, RTMin, RTMax);
        circle.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// RT scales run from large to small: hour circles from 2 at the minimum RT to 0.6 at the
    /// maximum, period circles from 1.5 to 0.7. An hour halfway between min and max gets 1.3.
    /// </summary>
    public float GetCircleScaleRT(bool hourCircle, float RT, float RTMin, float RTMax)
    {
        if (hourCircle)
        {
            return this.GetScaleLinearModel(RT, RTMin, RTMax, 2f, 0.6f);
        }
        else
        {
            return this.GetScaleLinearModel(RT, RTMin, RTMax, 1.5f, 0.7f);
        }
    }

    /// <summary>
    /// Count version of the time-of-day chart. It uses the Value of each RtVsTimeOfDay bucket and
    /// sums each period rather than averaging it. Circles grow with larger counts, so here the
    /// large-scale label shows the maximum.
    /// </summary>
    public void GetTimeOfDayCount(bool test)
    {
        float morning = 0f;
        float afternoon = 0f;
        float night = 0f;

        if (test)
        {
            float[] hourCount = new float[24];

            hourCount[0] = (int)Random.Range(0f, 100f);
            float max = hourCount[0];
            float min = hourCount[0];

            for (int i = 1; i < 24; i++)
            {
                hourCount[i] = Random.Range(0f, 100f);

                if (hourCount[i] != 0f)
                {
                    if (min == 0f)
                    {
                        min = hourCount[i];
                    }
                    else if (min > hourCount[i])
                    {
                        min = hourCount[i];
                    }
                }

                if (max < hourCount[i])
                {
                    max = hourCount[i];
                }
            }

            this._TextMeshTimeOfDayScaleLarge.text = (int)max + string.Empty;
            this._TextMeshTimeOfDayScaleSmall.text = (int)min + string.Empty;

            for (int i = 0; i < 24; i++)
            {
                float count = hourCount[i];

                if (i >= 4 && i <= 11)
                {
                    if (count != 0f)
                    {
                        morning += count;
                    }
                }
                else if (i >= 12 && i <= 19)
                {
                    if (count != 0f)
                    {
                        afternoon += count;
                    }
                }
                else if ((i >= 20 && i <= 23) || (i >= 0 && i <= 3))
                {
                    if (count != 0f)
                    {
                        night += count;
                    }
                }
                this.GetCircleAmountCount(true, this._hourCircle[i], count, min, max);
            }
        }
        else
        {
            var rtVsTimeOfDay = this._allHistoryRingStatistics.RtVsTimeOfDay;

            float min = rtVsTimeOfDay[0].Value;
            float max = min;

            for (int i = 1; i < 24; i++)
            {
                float count = rtVsTimeOfDay[i].Value;
                if (count != 0f)
                {
                    if (min == 0f)
                    {
                        min = count;
                    }
                    else if (min > count)
                    {
                        min = count;
                    }
                }

                if (max < count)
                {
                    max = count;
                }
            }

            this._TextMeshTimeOfDayScaleLarge.text = (int)max + string.Empty;
            this._TextMeshTimeOfDayScaleSmall.text = (int)min + string.Empty;

            for (int i = 0; i < 24; i++)
            {
                float count = rtVsTimeOfDay[i].Value;
                if (i >= 4 && i <= 11)
                {
                    if (count != 0f)
                    {
                        morning += count;
                    }
                }
                else if (i >= 12 && i <= 19)
                {
                    if (count != 0f)
                    {
                        afternoon += count;
                    }
                }
                else if ((i >= 20 && i <= 23) || (i >= 0 && i <= 3))
                {
                    if (count != 0f)
                    {
                        night += count;
                    }
                }
                this.GetCircleAmountCount(true, this._hourCircle[i], count, min, max);
            }
        }
        // Period counts are shown as raw sums.
        this._morningText.text = morning + string.Empty;
        this._afternoonText.text = afternoon + string.Empty;
        this._nightText.text = night + string.Empty;

        float minOfAll = Mathf.Min(new float[] { morning, afternoon, night });
        float maxOfAll = Mathf.Max(new float[] { morning, afternoon, night });

        this.GetCircleAmountCount(false, this._morningCircle, morning, minOfAll, maxOfAll);
        this.GetCircleAmountCount(false, this._afternoonCircle, afternoon, minOfAll, maxOfAll);
        this.GetCircleAmountCount(false, this._nightCircle, night, minOfAll, maxOfAll);
    }

    public void GetCircleAmountCount(bool hourCircle, Transform circle, float count, float countMin, float countMax)
    {
        if (count == 0)
        {
            if (hourCircle)
            {
                circle.renderer.enabled = false;
            }
            return;
        }

        float scale = this.GetCircleScaleCount(hourCircle, count, countMin, countMax);
        circle.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Count scales grow with the count: hour circles from 0.6 to 2, period circles from 0.7 to
    /// 1.5.
    /// </summary>
    public float GetCircleScaleCount(bool hourCircle, float count, float countMin, float countMax)
    {
        if (hourCircle)
        {
            return this.GetScaleLinearModel(count, countMin, countMax, 0.6f, 2f);
        }
        else
        {
            return this.GetScaleLinearModel(count, countMin, countMax, 0.7f, 1.5f);
        }
    }

    #endregion

    #region dayOfWeek_RT

    public void ResetDayOfWeek()
    {
        this.ResetClock();
    }

    /// <summary>
    /// Removes every wedge piece instantiated under each clock's children, while the clock_red and
    /// clock_blue children themselves stay. Destroy is deferred to the end of the frame, so the
    /// nested loops see stable child counts.
    /// </summary>
    public void ResetClock()
    {
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < this._dayOfWeekClocks[i].childCount; j++)
            {
                for (int k = 0; k < this._dayOfWeekClocks[i].GetChild(j).childCount; k++)
                {
                    Destroy(this._dayOfWeekClocks[i].GetChild(j).GetChild(k).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Draws one clock per day from the RtVsDayOfWeek RT values. The smallest non-zero RT gets the
    /// red clock and the others blue, and each clock's wedge covers RT * 360 / _clockScale degrees.
    /// The max and min labels are moved under their days.
    /// </summary>
    public void GetDayOfWeekRT(bool test)
    {

        if (test)
        {
            float[] dayOfWeekRT = new float[7];

            dayOfWeekRT[0] = Random.Range(0f, 5f);
            float min = dayOfWeekRT[0];
            float max = min;
            int maxIndex = 0;
            int minIndex = 0;

            for (int i = 1; i < 7; i++)
            {
                dayOfWeekRT[i] = Random.Range(0f, 5f);

                if (dayOfWeekRT[i] != 0f)
                {
                    if (min == 0f || (min != 0f && min > dayOfWeekRT[i]))
                    {
                        min = dayOfWeekRT[i];
                        minIndex = i;
                    }
                }

                if (dayOfWeekRT[i] != 0f)
                {
                    if (max == 0f || (max != 0f && max < dayOfWeekRT[i]))
                    {
                        max = dayOfWeekRT[i];
                        maxIndex = i;
                    }
                }
            }

            this._TextMeshClockMaxScale.text = (int)(max * 100) / 100f + string.Empty;
            // Label slots put index 0 last: index k goes to slot k - 1 and index 0 to slot 6, at x
            // = -3.9 + 1.3 * slot. Index 3 sits at -1.3 and index 0 at 3.9. The min label also
            // takes the max label's y and z.
            this._TextMeshClockMaxScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (maxIndex == 0 ? 6 : maxIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            this._TextMeshClockMinScale.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshClockMinScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (minIndex == 0 ? 6 : minIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            for (int i = 0; i < 7; i++)
            {
                // Only the clock whose child is active gets the wedge pieces, so switching red and
                // blue first decides where they go.
                if (minIndex == i)
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(true);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(false);
                    this.GetClockAmountRT(this._dayOfWeekClocks[i].FindChild("clock_red"), true, dayOfWeekRT[i], this._clockScale);
                }
                else
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(false);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(true);
                    this.GetClockAmountRT(this._dayOfWeekClocks[i].FindChild("clock_blue"), false, dayOfWeekRT[i], this._clockScale);
                }
            }
        }
        else
        {
            float[] dayOfWeekRT = new float[7];

            var rtVsDayOfWeek = this._allHistoryRingStatistics.RtVsDayOfWeek;

            dayOfWeekRT[0] = rtVsDayOfWeek[0].RT;
            float min = dayOfWeekRT[0];
            float max = min;
            int maxIndex = 0;
            int minIndex = 0;

            for (int i = 1; i < 7; i++)
            {
                dayOfWeekRT[i] = rtVsDayOfWeek[i].RT;

                if (dayOfWeekRT[i] != 0f)
                {
                    // min starts at day 0 and takes the first non-zero day when it is 0, so
                    // minIndex ends on the smallest non-zero day, or stays 0 when every day is 0.
                    if (min == 0f || (min != 0f && min > dayOfWeekRT[i]))
                    {
                        min = dayOfWeekRT[i];
                        minIndex = i;
                    }
                }

                if (dayOfWeekRT[i] != 0f)
                {
                    if (max == 0f || (max != 0f && max < dayOfWeekRT[i]))
                    {
                        max = dayOfWeekRT[i];
                        maxIndex = i;
                    }
                }
            }

            this._TextMeshClockMaxScale.text = (int)(max * 100) / 100f + string.Empty;
            this._TextMeshClockMaxScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (maxIndex == 0 ? 6 : maxIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            this._TextMeshClockMinScale.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshClockMinScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (minIndex == 0 ? 6 : minIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            for (int i = 0; i < 7; i++)
            {
                if (minIndex == i)
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(true);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(false);
                    this.GetClockAmountRT(this._dayOfWeekClocks[i].FindChild("clock_red"), true, dayOfWeekRT[i], this._clockScale);
                }
                else
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(false);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(true);
                    this.GetClockAmountRT(this._dayOfWeekClocks[i].FindChild("clock_blue"), false, dayOfWeekRT[i], this._clockScale);
                }

            }
        }
    }

    /// <summary>
    /// Builds a wedge of RT * 360 / clockScaleRT degrees from 30-degree and 2-degree pieces,
    /// stepped by negative z angles from 0. An extra copy is laid half a step (15 or 1 degree)
    /// between consecutive pieces. A leftover of less than 2 degrees adds one more 2-degree piece
    /// at -(30 * n30 + 2 * n2) + 2 - leftover. Zero RT draws nothing.
    /// </summary>
    public void GetClockAmountRT(Transform clock, bool highlight, float RT, float clockScaleRT)
    {
        if (RT == 0f)
        {
            return;
        }

        // RT 1.3 with a scale of 5 gives 93.6 degrees: 30-degree pieces at 0, -30 and -60 with
        // fillers at -15 and -45, one 2-degree piece at -90 with a filler at -89, and a leftover
        // of 1.6 degrees placed at -90 - 2 + 2 - 1.6 = -91.6.
        float totalTimeSpan = (RT * 360f) / clockScaleRT;

        int rotate30 = (int)(totalTimeSpan) / 30;

        // Remainders under 0.001 degrees are treated as 0, so float error does not add a sliver
        // piece.
        float remainRot = totalTimeSpan - rotate30 * 30f < 0.001f ? 0f : totalTimeSpan - rotate30 * 30f;

        int rotate2 = (int)(remainRot) / 2;

        float remainRot2 = remainRot - rotate2 * 2f < 0.001f ? 0f: remainRot - rotate2 * 2f;

        // The first 30-degree piece has no filler before it; each later one gets a filler at the
        // half step before it.
        for (int i = 0; i < rotate30; i++)
        {
            if (i > 0)
            {
                Transform hItem_0 = (Instantiate(highlight ? this._thirtyDegree[1] : this._thirtyDegree[0])) as Transform;
                hItem_0.parent = clock;
                hItem_0.localScale = new Vector3(0.5f, 0.5f, 1f);
                hItem_0.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_0.localEulerAngles = new Vector3(0f, 0f, -30f * i + 15f);
            }

            Transform item_0 = (Instantiate(highlight ? this._thirtyDegree[1] : this._thirtyDegree[0])) as Transform;
            item_0.parent = clock;
            item_0.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_0.localPosition = new Vector3(0f, 0f, 0.1f);
            item_0.localEulerAngles = new Vector3(0f, 0f, -30f * i);
        }

        // The first 2-degree piece gets a filler only when 30-degree pieces come before it.
        for (int i = 0; i < rotate2; i++)
        {
            if (i > 0 || rotate30 > 0)
            {
                Transform hItem_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
                hItem_2b.parent = clock;
                hItem_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
                hItem_2b.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f + 1f);

            }

            Transform item_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
            item_2b.parent = clock;
            item_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f);
        }

        if (remainRot2 > 0f)
        {
            Transform item_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
            item_2b.parent = clock;
            item_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - 2f * rotate2 + 2f - remainRot2);
        }

    }

    /// <summary>
    /// Count version of the day-of-week chart: the largest count gets the red clock, and each clock
    /// spans count * 360 / max degrees. The busiest day draws a full circle, and a day with half
    /// its count draws 180 degrees.
    /// </summary>
    public void GetDayOfWeekCount(bool test)
    {
        if (test)
        {
            float[] dayOfWeekCount = new float[7];

            dayOfWeekCount[0] = Random.Range(0f, 100f);
            float min = dayOfWeekCount[0];
            float max = min;
            int maxIndex = 0;
            int minIndex = 0;

            for (int i = 1; i < 7; i++)
            {
                dayOfWeekCount[i] = Random.Range(0f, 100f);

                if (dayOfWeekCount[i] != 0f)
                {
                    if (min == 0f || (min != 0f && min > dayOfWeekCount[i]))
                    {
                        min = dayOfWeekCount[i];
                        minIndex = i;
                    }
                }

                if (dayOfWeekCount[i] != 0f)
                {
                    if (max == 0f || (max != 0f && max < dayOfWeekCount[i]))
                    {
                        max = dayOfWeekCount[i];
                        maxIndex = i;
                    }
                }
            }

            this._TextMeshClockMaxScale.text = string.Empty + (int)max;
            this._TextMeshClockMaxScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (maxIndex == 0 ? 6 : maxIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            this._TextMeshClockMinScale.text = string.Empty + (int)min;
            this._TextMeshClockMinScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (minIndex == 0 ? 6 : minIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            for (int i = 0; i < 7; i++)
            {
                if (maxIndex == i)
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(true);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(false);
                    this.GetClockAmountCount(this._dayOfWeekClocks[i].FindChild("clock_red"), true, dayOfWeekCount[i], max);
                }
                else
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(false);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(true);
                    this.GetClockAmountCount(this._dayOfWeekClocks[i].FindChild("clock_blue"), false, dayOfWeekCount[i], max);
                }

            }
        }
        else
        {
            float[] dayOfWeekCount = new float[7];

            var rtVsDayOfWeek = this._allHistoryRingStatistics.RtVsDayOfWeek;

            dayOfWeekCount[0] = rtVsDayOfWeek[0].Value;
            float min = dayOfWeekCount[0];
            float max = min;
            int maxIndex = 0;
            int minIndex = 0;

            for (int i = 1; i < 7; i++)
            {
                dayOfWeekCount[i] = rtVsDayOfWeek[i].Value;

                if (dayOfWeekCount[i] != 0f)
                {
                    if (min == 0f || (min != 0f && min > dayOfWeekCount[i]))
                    {
                        min = dayOfWeekCount[i];
                        minIndex = i;
                    }
                }

                if (dayOfWeekCount[i] != 0f)
                {
                    if (max == 0f || (max != 0f && max < dayOfWeekCount[i]))
                    {
                        max = dayOfWeekCount[i];
                        maxIndex = i;
                    }
                }
            }

            this._TextMeshClockMaxScale.text = string.Empty + (int)max;
            this._TextMeshClockMaxScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (maxIndex == 0 ? 6 : maxIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            this._TextMeshClockMinScale.text = string.Empty + (int)min;
            this._TextMeshClockMinScale.transform.localPosition = new Vector3(-3.9f + 1.3f * (minIndex == 0 ? 6 : minIndex - 1), this._TextMeshClockMaxScale.transform.localPosition.y, this._TextMeshClockMaxScale.transform.localPosition.z);

            for (int i = 0; i < 7; i++)
            {
                if (maxIndex == i)
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(true);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(false);
                    this.GetClockAmountCount(this._dayOfWeekClocks[i].FindChild("clock_red"), true, dayOfWeekCount[i], max);
                }
                else
                {
                    this._dayOfWeekClocks[i].FindChild("clock_red").gameObject.SetActive(false);
                    this._dayOfWeekClocks[i].FindChild("clock_blue").gameObject.SetActive(true);
                    this.GetClockAmountCount(this._dayOfWeekClocks[i].FindChild("clock_blue"), false, dayOfWeekCount[i], max);
                }

            }
        }
    }

    /// <summary>
    /// Uses the same piece layout as GetClockAmountRT, with the angle taken as count * 360 /
    /// clockScaleCount.
    /// </summary>
    public void GetClockAmountCount(Transform clock, bool highlight, float count, float clockScaleCount)
    {
        if (count == 0f)
        {
            return;
        }

        float totalTimeSpan = (count * 360f) / clockScaleCount;

        int rotate30 = (int)(totalTimeSpan) / 30;

        float remainRot = totalTimeSpan - rotate30 * 30f < 0.001f ? 0f : totalTimeSpan - rotate30 * 30f;

        int rotate2 = (int)(remainRot) / 2;

        float remainRot2 = remainRot - rotate2 * 2f < 0.001f ? 0f : remainRot - rotate2 * 2f;

        for (int i = 0; i < rotate30; i++)
        {
            if (i > 0)
            {
                Transform hItem_0 = (Instantiate(highlight ? this._thirtyDegree[1] : this._thirtyDegree[0])) as Transform;
                hItem_0.parent = clock;
                hItem_0.localScale = new Vector3(0.5f, 0.5f, 1f);
                hItem_0.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_0.localEulerAngles = new Vector3(0f, 0f, -30f * i + 15f);
            }

            Transform item_0 = (Instantiate(highlight ? this._thirtyDegree[1] : this._thirtyDegree[0])) as Transform;
            item_0.parent = clock;
            item_0.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_0.localPosition = new Vector3(0f, 0f, 0.1f);
            item_0.localEulerAngles = new Vector3(0f, 0f, -30f * i);
        }

        for (int i = 0; i < rotate2; i++)
        {
            if (i > 0 || rotate30 > 0)
            {
                Transform hItem_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
                hItem_2b.parent = clock;
                hItem_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
                hItem_2b.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f + 1f);

            }

            Transform item_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
            item_2b.parent = clock;
            item_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f);
        }

        if (remainRot2 > 0f)
        {
            Transform item_2b = (Instantiate(highlight ? this._twoDegree[1] : this._twoDegree[0])) as Transform;
            item_2b.parent = clock;
            item_2b.localScale = new Vector3(0.5f, 0.5f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - 2f * rotate2 + 2f - remainRot2);
        }
    }

    #endregion

    #region goodTimeBadTime_RT

    public void ResetGoodTimeBadTime()
    {
        this.ResetRatioBar();
    }

    /// <summary>
    /// Shows every bar quad again, restores the positions and scales saved in Start and hides both
    /// indicators; eight bars are read.
    /// </summary>
    public void ResetRatioBar()
    {
        for (int i = 0; i < 8; i++)
        {
            this._goodTimeBadTimeRatioBar[i].FindChild("bar_Quad").renderer.enabled = true;
            this._goodTimeBadTimeRatioBar[i].localPosition = this._goodTimeBadTimeRatioBarOriginPos[i];
            this._goodTimeBadTimeRatioBar[i].localScale = this._goodTimeBadTimeRatioBarOriginScale[i];
        }
        this._goodIndicator.gameObject.SetActive(false);
        this._badIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Collects eight RT values, ordered left to right as down-trend buckets 4, 3, 2, 1 followed by
    /// up-trend buckets 1, 2, 3, 4, from all-history or item statistics. NaN values are logged and
    /// replaced by 0 before the ratio bars are drawn.
    /// </summary>
    public void GetGoodTimeBadTimeRT(bool test, bool allTime)
    {
        if (test)
        {
            float[] RT = new float[8];

            for (int i = 1; i <= 4; i++)
            {
                RT[i - 1] = Random.Range(0f, 5f);

                RT[i + 3] = Random.Range(0f, 5f);
            }

            // Layout: the first bar at x -4.25, 2.47 world units per unit of x scale, 0.25 scale
            // for an empty bar and 3.4 total scale.
            this.GetRatioBarRT(this._goodTimeBadTimeRatioBar, -4.25f, 2.47f, 0.25f, 3.4f, RT);
        }
        else
        {
            float[] RT = new float[8];

            for (int i = 1; i <= 4; i++)
            {
                RT[i - 1] = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCountDownTrend[5 - i].RT : this._lastHistoryRingStatistics.RtVsOccupiedCountDownTrend[5 - i].RT;
                RT[i + 3] = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCountUpTrend[i].RT : this._lastHistoryRingStatistics.RtVsOccupiedCountUpTrend[i].RT;

                if (float.IsNaN(RT[i - 1]))
                {
                    RT[i - 1] = 0f;
                    Debug.LogError("RT[" + (i - 1) + "] null");
                }
                if (float.IsNaN(RT[i + 3]))
                {
                    RT[i + 3] = 0f;
                    Debug.LogError("RT[" + (i + 3) + "] null");
                }

            }

            this.GetRatioBarRT(this._goodTimeBadTimeRatioBar, -4.25f, 2.47f, 0.25f, 3.4f, RT);
        }
    }

    /// <summary>
    /// Lays the bars end to end as a stacked ratio. Each zero value keeps an empty bar of
    /// emptyScale with its quad hidden and takes that width out of FullScale; the rest is shared in
    /// proportion to the values. With two zeros, 3.4 - 0.5 = 2.9 is shared, a value holding a
    /// quarter of the total gets 0.725, and the bars add up to 3.4. The good indicator marks the
    /// smallest non-zero bar and the bad indicator the largest. Both are hidden when these are
    /// equal or there is no data.
    /// </summary>
    public void GetRatioBarRT(Transform[] bar, float firstBarPos, float barWorldUnitLength, float emptyScale, float FullScale, float[] RT)
    {
        // A length mismatch is only logged; the loops then index RT by bar position, so RT needs
        // at least as many entries as bar.
        if (bar.Length != RT.Length)
        {
            Debug.LogError("GetRatioBar : Number of bar Transform and Number of RT doesn't match");
        }

        // maxValue is the scale left for non-zero bars after every empty bar has taken emptyScale.
        float maxValue = FullScale;
        float totalValue = 0f;
        for (int i = 0; i < RT.Length; i++)
        {
            if (RT[i] == 0f)
            {
                maxValue -= emptyScale;
            }
            totalValue += RT[i];
        }

        float maxBarRT = 0f;
        float minBarRT = float.PositiveInfinity;
        float maxBarPos = 0f;
        float minBarPos = 0f;
        bool hasMax = false;
        bool hasMin = false;
        for (int i = 0; i < bar.Length; i++)
        {
            if (i == 0)
            {
                if (RT[i] == 0f)
                {
                    bar[i].FindChild("bar_Quad").renderer.enabled = false;
                    bar[i].localScale = new Vector3(emptyScale, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(firstBarPos, bar[i].localPosition.y, bar[i].localPosition.z);
                }
                else
                {
                    bar[i].localScale = new Vector3(RT[i] * maxValue / totalValue, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(firstBarPos, bar[i].localPosition.y, bar[i].localPosition.z);
                    if (maxBarRT < RT[i])
                    {
                        hasMax = true;
                        maxBarRT = RT[i];
                        // Indicator positions are bar centres: the bar's start x plus half its
                        // width in world units.
                        maxBarPos = firstBarPos + bar[i].localScale.x * barWorldUnitLength / 2;
                    }

                    if (minBarRT > RT[i])
                    {
                        hasMin = true;
                        minBarRT = RT[i];
                        minBarPos = firstBarPos + bar[i].localScale.x * barWorldUnitLength / 2;
                    }
                }
            }
            else
            {
                if (RT[i] == 0f)
                {
                    bar[i].FindChild("bar_Quad").renderer.enabled = false;
                    bar[i].localScale = new Vector3(emptyScale, bar[i].localScale.y, bar[i].localScale.z);
                    // Each bar starts where the previous one ends: the previous x plus its x scale
                    // times barWorldUnitLength.
                    bar[i].localPosition = new Vector3(bar[i - 1].localPosition.x + bar[i - 1].localScale.x * barWorldUnitLength, bar[i].localPosition.y, bar[i].localPosition.z);
                }
                else
                {
                    bar[i].localScale = new Vector3(RT[i] * maxValue / totalValue, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(bar[i - 1].localPosition.x + bar[i - 1].localScale.x * barWorldUnitLength, bar[i].localPosition.y, bar[i].localPosition.z);
                    if (maxBarRT < RT[i])
                    {
                        hasMax = true;
                        maxBarRT = RT[i];
                        maxBarPos = bar[i].localPosition.x + bar[i].localScale.x * barWorldUnitLength / 2;
                    }

                    if (minBarRT > RT[i])
                    {
                        hasMin = true;
                        minBarRT = RT[i];
                        minBarPos = bar[i].localPosition.x + bar[i].localScale.x * barWorldUnitLength / 2;
                    }
                }
            }
        }

        if (hasMax && hasMin && maxBarRT != minBarRT)
        {
            this._goodIndicator.gameObject.SetActive(true);
            this._badIndicator.gameObject.SetActive(true);

            this._goodIndicator.localPosition = new Vector3(minBarPos, this._goodIndicator.localPosition.y, this._goodIndicator.localPosition.z);
            this._badIndicator.localPosition = new Vector3(maxBarPos, this._badIndicator.localPosition.y, this._badIndicator.localPosition.z);
            // Indicator labels are truncated to two decimals, so 2.468 shows as 2.46.
            maxBarRT = (int)(maxBarRT * 100);
            this._badIndicatorTxt.text = (maxBarRT / 100f) + string.Empty;
            minBarRT = (int)(minBarRT * 100);
            this._goodIndicatorTxt.text = (minBarRT / 100f) + string.Empty;
        }
        else
        {
            this._goodIndicator.gameObject.SetActive(false);
            this._badIndicator.gameObject.SetActive(false);
        }
    }

    public void GetGoodTimeBadTimeCount(bool test, bool allTime)
    {
        if (test)
        {
            float[] Counts = new float[8];

            for (int i = 1; i <= 4; i++)
            {

                Counts[i - 1] = (int)Random.Range(0f, 100f);

                Counts[i + 3] = (int)Random.Range(0f, 100f);
            }

            this.GetRatioBarCount(this._goodTimeBadTimeRatioBar, -4.25f, 2.47f, 0.25f, 3.4f, Counts);
        }
        else
        {
            float[] Counts = new float[8];

            for (int i = 1; i <= 4; i++)
            {

                Counts[i - 1] = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCountDownTrend[5 - i].Value : this._lastHistoryRingStatistics.RtVsOccupiedCountDownTrend[5 - i].Value;
                Counts[i + 3] = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCountUpTrend[i].Value : this._lastHistoryRingStatistics.RtVsOccupiedCountUpTrend[i].Value;

                if (float.IsNaN(Counts[i - 1]))
                {
                    Counts[i - 1] = 0f;
                    Debug.LogError("Counts[" + (i - 1) + "] null");
                }
                if (float.IsNaN(Counts[i + 3]))
                {
                    Counts[i + 3] = 0f;
                    Debug.LogError("Counts[" + (i + 3) + "] null");
                }

            }

            this.GetRatioBarCount(this._goodTimeBadTimeRatioBar, -4.25f, 2.47f, 0.25f, 3.4f, Counts);
        }
    }

    /// <summary>
    /// Uses the same stacked layout as GetRatioBarRT, driven by counts, and does not touch the
    /// indicators, which stay as ResetRatioBar left them.
    /// </summary>
    public void GetRatioBarCount(Transform[] bar, float firstBarPos, float barWorldUnitLength, float emptyScale, float FullScale, float[] Counts)
    {
        if (bar.Length != Counts.Length)
        {
            Debug.LogError("GetRatioBar : Number of Transform and Number of Count doesn't match");
        }

        float maxValue = FullScale;
        float totalValue = 0f;
        for (int i = 0; i < Counts.Length; i++)
        {
            if (Counts[i] == 0f)
            {
                maxValue -= emptyScale;
            }
            totalValue += Counts[i];
        }

        for (int i = 0; i < bar.Length; i++)
        {
            if (i == 0)
            {
                if (Counts[i] == 0f)
                {
                    bar[i].FindChild("bar_Quad").renderer.enabled = false;
                    bar[i].localScale = new Vector3(emptyScale, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(firstBarPos, bar[i].localPosition.y, bar[i].localPosition.z);
                }
                else
                {
                    bar[i].localScale = new Vector3(Counts[i] * maxValue / totalValue, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(firstBarPos, bar[i].localPosition.y, bar[i].localPosition.z);
                }
            }
            else
            {
                if (Counts[i] == 0f)
                {
                    bar[i].FindChild("bar_Quad").renderer.enabled = false;
                    bar[i].localScale = new Vector3(emptyScale, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(bar[i - 1].localPosition.x + bar[i - 1].localScale.x * barWorldUnitLength, bar[i].localPosition.y, bar[i].localPosition.z);
                }
                else
                {
                    bar[i].localScale = new Vector3(Counts[i] * maxValue / totalValue, bar[i].localScale.y, bar[i].localScale.z);
                    bar[i].localPosition = new Vector3(bar[i - 1].localPosition.x + bar[i - 1].localScale.x * barWorldUnitLength, bar[i].localPosition.y, bar[i].localPosition.z);
                }
            }
        }
    }

    #endregion

    #region mergeStack

    public void ResetNoOfMerge()
    {
        this.ResetStack();
    }

    /// <summary>
    /// Shows every stack quad and returns its x scale to 1.
    /// </summary>
    public void ResetStack()
    {
        for (int i = 0; i < this._noOfMergeStack.Length; i++)
        {
            this._noOfMergeStack[i].FindChild("stack_Quad").renderer.enabled = true;
            this._noOfMergeStack[i].localScale = new Vector3(1f, this._noOfMergeStack[i].localScale.y, 1f);
        }
    }

    /// <summary>
    /// Sizes seven stacks from RtVsNumOfMergeAfter RT values and moves the indicator to the height
    /// of the stack with the smallest non-zero RT, labelled with two decimals.
    /// </summary>
    public void GetNoOfMergeRT(bool test, bool allTime)
    {
        if (test)
        {
            float min = Random.Range(0f, 5f);
            int minIndex = 0;

            this.GetBarAmountRT(this._noOfMergeStack[0], min);

            for (int i = 1; i < 7; i++)
            {
                float count = Random.Range(0f, 5f);

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                        minIndex = i;
                    }
                }

                this.GetBarAmountRT(this._noOfMergeStack[i], count);
            }

            this._noOfMergeRtIndicator.localPosition = new Vector3(this._noOfMergeRtIndicator.localPosition.x, this._noOfMergeStack[minIndex].localPosition.y, this._noOfMergeRtIndicator.localPosition.z);
            int tmp = (int)(min * 100);
            this._noOfMergeRtIndicatorTextMesh.text = (tmp / 100f) + string.Empty;
        }
        else
        {
            float min = allTime ? this._allHistoryRingStatistics.RtVsNumOfMergeAfter[0].RT : this._lastHistoryRingStatistics.RtVsNumOfMergeAfter[0].RT;
            int minIndex = 0;

            this.GetBarAmountRT(this._noOfMergeStack[0], min);

            for (int i = 1; i < 7; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsNumOfMergeAfter[i].RT : this._lastHistoryRingStatistics.RtVsNumOfMergeAfter[i].RT;

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                        minIndex = i;
                    }
                }

                this.GetBarAmountRT(this._noOfMergeStack[i], count);
            }

            this._noOfMergeRtIndicator.localPosition = new Vector3(this._noOfMergeRtIndicator.localPosition.x, this._noOfMergeStack[minIndex].localPosition.y, this._noOfMergeRtIndicator.localPosition.z);
            int tmp = (int)(min * 100);
            this._noOfMergeRtIndicatorTextMesh.text = (tmp / 100f) + string.Empty;
        }
    }

    /// <summary>
    /// A zero RT hides the stack's quad and leaves its scale as it is; otherwise the x scale comes
    /// from the exponential model.
    /// </summary>
    public void GetBarAmountRT(Transform bar, float RT)
    {
        if (RT == 0)
        {
            bar.FindChild("stack_Quad").renderer.enabled = false;
            return;
        }

        bar.localScale = new Vector3(this.GetBarScaleRT(RT), bar.localScale.y, 1f);
    }

    /// <summary>
    /// Exponential model for stacks: width = 1.375 - 1.175 * e^(-RT), so RT 0 gives 0.2, RT 1 about
    /// 0.94, and a large RT approaches 1.375.
    /// </summary>
    public float GetBarScaleRT(float RT)
    {
        return this.GetScaleExpModel(RT, 1f, 1.375f, 0.2f);
    }

    /// <summary>
    /// Count version of the stack chart: stacks scale linearly from 0.2 at the smallest non-zero
    /// count to 1.375 at the largest, and the indicator moves to the largest, labelled with the
    /// whole count.
    /// </summary>
    public void GetNoOfMergeCount(bool test, bool allTime)
    {
        if (test)
        {
            float[] mergeCount = new float[7];
            float max = (int)Random.Range(0f, 200f);
            float min = max;
            int maxIndex = 0;
            mergeCount[0] = min;

            for (int i = 1; i < 7; i++)
            {
                float count = (int)Random.Range(0f, 200f);
                mergeCount[i] = count;

                if (count != 0f)
                {
                    if (max == 0f || (max != 0f && max < count))
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                    }
                }
            }

            for (int i = 0; i < 7; i++)
            {
                float count = mergeCount[i];

                this.GetBarAmountCount(this._noOfMergeStack[i], count, min, max);
            }

            this._noOfMergeRtIndicator.localPosition = new Vector3(this._noOfMergeRtIndicator.localPosition.x, this._noOfMergeStack[maxIndex].localPosition.y, this._noOfMergeRtIndicator.localPosition.z);
            this._noOfMergeRtIndicatorTextMesh.text = (int)max + string.Empty;
        }
        else
        {
            float max = allTime ? this._allHistoryRingStatistics.RtVsNumOfMergeAfter[0].Value : this._lastHistoryRingStatistics.RtVsNumOfMergeAfter[0].Value;
            float min = max;
            int maxIndex = 0;

            for (int i = 1; i < 7; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsNumOfMergeAfter[i].Value : this._lastHistoryRingStatistics.RtVsNumOfMergeAfter[i].Value;

                if (count != 0f)
                {
                    if (max == 0f || (max != 0f && max < count))
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                    }
                }
            }

            for (int i = 0; i < 7; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsNumOfMergeAfter[i].Value : this._lastHistoryRingStatistics.RtVsNumOfMergeAfter[i].Value;

                this.GetBarAmountCount(this._noOfMergeStack[i], count, min, max);
            }

            this._noOfMergeRtIndicator.localPosition = new Vector3(this._noOfMergeRtIndicator.localPosition.x, this._noOfMergeStack[maxIndex].localPosition.y, this._noOfMergeRtIndicator.localPosition.z);
            this._noOfMergeRtIndicatorTextMesh.text = (int)max + string.Empty;
        }
    }

    public void GetBarAmountCount(Transform bar, float count, float countMin, float countMax)
    {
        if (count == 0)
        {
            bar.FindChild("stack_Quad").renderer.enabled = false;
            return;
        }

        bar.localScale = new Vector3(this.GetBarScaleCount(count, countMin, countMax), bar.localScale.y, 1f);
    }

    /// <summary>
    /// Linear model from 0.2 to 1.375 across the count range; when the smallest and largest counts
    /// are equal, every visible bar gets 1.375.
    /// </summary>
    public float GetBarScaleCount(float count, float countMin, float countMax)
    {
        return this.GetScaleLinearModel(count, countMin, countMax, 0.2f, 1.375f);
    }

    #endregion

    #region noOfEmptySlot_RT

    public void ResetNoOfEmptySlot()
    {
        this.ResetTriangles();
    }

    /// <summary>
    /// Shows every triangle again and returns its y scale to 1.
    /// </summary>
    public void ResetTriangles()
    {
        for (int i = 0; i < this._noOfEmptySlotTriangles.Length; i++)
        {
            this._noOfEmptySlotTriangles[i].renderer.enabled = true;
            this._noOfEmptySlotTriangles[i].localScale = new Vector3(this._noOfEmptySlotTriangles[i].localScale.x, 1f, 1f);
        }
    }

    /// <summary>
    /// Sizes fourteen triangles from RtVsOccupiedCount RT values, triangle i reading bucket 15 - i.
    /// The indicator goes over the triangle with the smallest non-zero RT, at a height of its y
    /// scale * 2.3 - 1.4, which is 0.9 for a triangle of scale 1.
    /// </summary>
    public void GetNoOfEmptySlotRT(bool test, bool allTime)
    {
        if (test)
        {
            float min = Random.Range(0f, 5f);
            this.GetTriangleAmountRT(this._noOfEmptySlotTriangles[0], min);
            int minIndex = 0;

            for (int i = 1; i < 14; i++)
            {
                float count = Random.Range(0f, 5f);
                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                        minIndex = i;
                    }
                }

                this.GetTriangleAmountRT(this._noOfEmptySlotTriangles[i], count);
            }
            this._noOfEmptySlotRtIndicator.localPosition = new Vector3(this._noOfEmptySlotTriangles[minIndex].localPosition.x, this._noOfEmptySlotTriangles[minIndex].localScale.y * 2.3f - 1.4f, this._noOfEmptySlotRtIndicator.localPosition.z);
            int tmp = (int)(min * 100);
            this._noOfEmptySlotRtIndicatorTextMesh.text = (tmp / 100f) + string.Empty;
        }
        else
        {
            float min = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCount[15].RT : this._lastHistoryRingStatistics.RtVsOccupiedCount[15].RT;
            this.GetTriangleAmountRT(this._noOfEmptySlotTriangles[0], min);
            int minIndex = 0;
            for (int i = 1; i < 14; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCount[15 - i].RT : this._lastHistoryRingStatistics.RtVsOccupiedCount[15 - i].RT;
                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                        minIndex = i;
                    }
                }
                this.GetTriangleAmountRT(this._noOfEmptySlotTriangles[i], count);
            }
            this._noOfEmptySlotRtIndicator.localPosition = new Vector3(this._noOfEmptySlotTriangles[minIndex].localPosition.x, this._noOfEmptySlotTriangles[minIndex].localScale.y * 2.3f - 1.4f, this._noOfEmptySlotRtIndicator.localPosition.z);
            int tmp = (int)(min * 100);
            this._noOfEmptySlotRtIndicatorTextMesh.text = (tmp / 100f) + string.Empty;
        }
    }

    public void GetTriangleAmountRT(Transform triangle, float RT)
    {
        if (RT == 0)
        {
            triangle.renderer.enabled = false;
            return;
        }

        triangle.localScale = new Vector3(triangle.localScale.x, this.GetTriangleScaleRT(RT), 1f);
    }

    /// <summary>
    /// Exponential model for triangles: height = 1 - 0.75 * e^(-RT), so RT 0 gives 0.25 and RT 1
    /// about 0.72.
    /// </summary>
    public float GetTriangleScaleRT(float RT)
    {
        return this.GetScaleExpModel(RT, 1f, 1f, 0.25f);
    }

    /// <summary>
    /// Count version of the triangle chart: triangles scale linearly from 0.25 to 1 over the
    /// non-zero count range, and the label shows the largest count. In the statistics branch
    /// minIndex moves together with max, so the indicator sits over the largest count.
    /// </summary>
    public void GetNoOfEmptySlotCount(bool test, bool allTime)
    {
        if (test)
        {
            float[] noOfEmptySlotCount = new float[14];
            float min = (int)Random.Range(0f, 200f);
            float max = min;
            int minIndex = 0;
            noOfEmptySlotCount[0] = min;

            for (int i = 1; i < 14; i++)
            {
                float count = (int)Random.Range(0f, 200f);
                noOfEmptySlotCount[i] = count;

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                        minIndex = i;
                    }
                }

                if (count != 0f)
                {
                    if (max == 0f || (min != 0f && max < count))
                    {
                        max = count;
                    }
                }
            }

            for (int i = 0; i < 14; i++)
            {
                float count = noOfEmptySlotCount[i];

                this.GetTriangleAmountCount(this._noOfEmptySlotTriangles[i], count, min, max);
            }

            this._noOfEmptySlotRtIndicator.localPosition = new Vector3(this._noOfEmptySlotTriangles[minIndex].localPosition.x, this._noOfEmptySlotTriangles[minIndex].localScale.y * 2.3f - 1.4f, this._noOfEmptySlotRtIndicator.localPosition.z);
            this._noOfEmptySlotRtIndicatorTextMesh.text = (int)max + string.Empty;
        }
        else
        {
            float min = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCount[15].Value : this._lastHistoryRingStatistics.RtVsOccupiedCount[15].Value;
            float max = min;
            int minIndex = 0;
            for (int i = 1; i < 14; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCount[15 - i].Value : this._lastHistoryRingStatistics.RtVsOccupiedCount[15 - i].Value;

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                    }
                }

                if (count != 0f)
                {
                    if (max == 0f || (min != 0f && max < count))
                    {
                        max = count;
                        minIndex = i;
                    }
                }
            }
            for (int i = 0; i < 14; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsOccupiedCount[15 - i].Value : this._lastHistoryRingStatistics.RtVsOccupiedCount[15 - i].Value;
                this.GetTriangleAmountCount(this._noOfEmptySlotTriangles[i], count, min, max);
            }

            // The indicator height comes from the chosen triangle's scale, already set by the loop
            // above.
            this._noOfEmptySlotRtIndicator.localPosition = new Vector3(this._noOfEmptySlotTriangles[minIndex].localPosition.x, this._noOfEmptySlotTriangles[minIndex].localScale.y * 2.3f - 1.4f, this._noOfEmptySlotRtIndicator.localPosition.z);
            this._noOfEmptySlotRtIndicatorTextMesh.text = (int)max + string.Empty;
        }
    }

    public void GetTriangleAmountCount(Transform triangle, float count, float countMin, float countMax)
    {
        if (count == 0)
        {
            triangle.renderer.enabled = false;
            return;
        }

        triangle.localScale = new Vector3(triangle.localScale.x, this.GetTriangleScaleCount(count, countMin, countMax), 1f);
    }

    public float GetTriangleScaleCount(float count, float countMin, float countMax)
    {
        return this.GetScaleLinearModel(count, countMin, countMax, 0.25f, 1f);
    }

    #endregion

    #region recognizePattern_RT

    public void ResetRecognizePattern()
    {
        this.ResetPatternBall();
    }

    /// <summary>
    /// Shows every ball again at unit scale and moves it back to its saved position.
    /// </summary>
    public void ResetPatternBall()
    {
        for (int i = 0; i < this._recognizePatternBalls.Length; i++)
        {
            this._recognizePatternBalls[i].renderer.enabled = true;
            this._recognizePatternBalls[i].localScale = Vector3.one;
            this._recognizePatternBalls[i].localPosition = this._recognizePatternBallOriginPos[i];
        }
    }

    /// <summary>
    /// Sizes one ball per entry from the RtVsRecognizePattern RT values, a smaller RT giving a
    /// larger ball between 2 and 1. The large-scale label shows the smallest non-zero RT and the
    /// small-scale label the largest, truncated to two decimals.
    /// </summary>
    public void GetRecognizePatternRT(bool test, bool allTime)
    {
        if (test)
        {
            float[] recognizePatternRT = new float[_recognizePatternBalls.Length];
            float min = Random.Range(0f, 5f);
            float max = min;
            recognizePatternRT[0] = min;

            for (int i = 1; i < this._recognizePatternBalls.Length; i++)
            {
                float rt = Random.Range(0f, 5f);
                recognizePatternRT[i] = rt;

                if (rt != 0f)
                {
                    if (min == 0f || (min != 0f && min > rt))
                    {
                        min = rt;
                    }
                }

                if (rt != 0f)
                {
                    if (max == 0f || (min != 0f && max < rt))
                    {
                        max = rt;
                    }
                }
            }

            this._TextMeshRecognizePatternScaleLarge.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshRecognizePatternScaleSmall.text = (int)(max * 100) / 100f + string.Empty;

            for (int i = 0; i < this._recognizePatternBalls.Length; i++)
            {
                float rt = recognizePatternRT[i];

                this.GetBallAmountRT(this._recognizePatternBalls[i], rt, min, max);
            }
        }
        else
        {
            float min = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[0].RT : this._lastHistoryRingStatistics.RtVsRecognizePattern[0].RT;
            float max = min;
            for (int i = 1; i < this._recognizePatternBalls.Length; i++)
            {
                float rt = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[i].RT : this._lastHistoryRingStatistics.RtVsRecognizePattern[i].RT;

                if (rt != 0f)
                {
                    if (min == 0f || (min != 0f && min > rt))
                    {
                        min = rt;
                    }
                }

                if (rt != 0f)
                {
                    if (max == 0f || (min != 0f && max < rt))
                    {
                        max = rt;
                    }
                }
            }

            this._TextMeshRecognizePatternScaleLarge.text = (int)(min * 100) / 100f + string.Empty;
            this._TextMeshRecognizePatternScaleSmall.text = (int)(max * 100) / 100f + string.Empty;

            for (int i = 0; i < this._recognizePatternBalls.Length; i++)
            {
                float rt = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[i].RT : this._lastHistoryRingStatistics.RtVsRecognizePattern[i].RT;

                this.GetBallAmountRT(this._recognizePatternBalls[i], rt, min, max);
            }
        }
    }

    /// <summary>
    /// Zero RT hides the ball; otherwise it is scaled evenly in x and y.
    /// </summary>
    public void GetBallAmountRT(Transform ball, float RT, float RTMin, float RTMax)
    {
        if (RT == 0)
        {
            ball.renderer.enabled = false;
            return;
        }

        float scale = this.GetBallScaleRT(RT, RTMin, RTMax);
        ball.localScale = new Vector3(scale, scale, 1f);
    }

    public float GetBallScaleRT(float RT, float RTMin, float RTMax)
    {
        // Linear model from 2 at the smallest RT to 1 at the largest, so an RT halfway between
        // them gives 1.5.
        return this.GetScaleLinearModel(RT, RTMin, RTMax, 2f, 1f);
    }

    /// <summary>
    /// Count version of the pattern chart: balls grow from 1 at the smallest non-zero count to 2 at
    /// the largest, and the large-scale label shows the maximum.
    /// </summary>
    public void GetRecognizePatternCount(bool test, bool allTime)
    {
        if (test)
        {
            float[] recognizePatternCount = new float[_recognizePatternBalls.Length];
            float min = (int)Random.Range(0f, 200f);
            float max = min;
            recognizePatternCount[0] = min;

            for (int i = 1; i < this._recognizePatternBalls.Length; i++)
            {
                float count = (int)Random.Range(0f, 200f);
                recognizePatternCount[i] = count;

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                    }
                }

                if (count != 0f)
                {
                    if (max == 0f || (min != 0f && max < count))
                    {
                        max = count;
                    }
                }
            }

            this._TextMeshRecognizePatternScaleLarge.text = (int)max + string.Empty;
            this._TextMeshRecognizePatternScaleSmall.text = (int)min + string.Empty;

            for (int i = 0; i < this._recognizePatternBalls.Length; i++)
            {
                float count = recognizePatternCount[i];

                this.GetBallAmountCount(this._recognizePatternBalls[i], count, min, max);
            }
        }
        else
        {
            float min = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[0].Value : this._lastHistoryRingStatistics.RtVsRecognizePattern[0].Value;
            float max = min;
            for (int i = 1; i < this._recognizePatternBalls.Length; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[i].Value : this._lastHistoryRingStatistics.RtVsRecognizePattern[i].Value;

                if (count != 0f)
                {
                    if (min == 0f || (min != 0f && min > count))
                    {
                        min = count;
                    }
                }

                if (count != 0f)
                {
                    if (max == 0f || (min != 0f && max < count))
                    {
                        max = count;
                    }
                }
            }

            this._TextMeshRecognizePatternScaleLarge.text = (int)max + string.Empty;
            this._TextMeshRecognizePatternScaleSmall.text = (int)min + string.Empty;

            for (int i = 0; i < this._recognizePatternBalls.Length; i++)
            {
                float count = allTime ? this._allHistoryRingStatistics.RtVsRecognizePattern[i].Value : this._lastHistoryRingStatistics.RtVsRecognizePattern[i].Value;

                this.GetBallAmountCount(this._recognizePatternBalls[i], count, min, max);
            }

        }
    }

    public void GetBallAmountCount(Transform ball, float count, float countMin, float countMax)
    {
        if (count == 0)
        {
            ball.renderer.enabled = false;
            return;
        }

        float scale = this.GetBallScaleCount(count, countMin, countMax);
        ball.localScale = new Vector3(scale, scale, 1f);
    }

    public float GetBallScaleCount(float count, float countMin, float countMax)
    {
        return this.GetScaleLinearModel(count, countMin, countMax, 1f, 2f);
    }

    /// <summary>
    /// Builds one arc of the Type A gratification circle from prefab index degreeOf. The arc covers
    /// degree degrees, starts startDegree degrees round from 0 and is parented to
    /// _gratiCircleParent at scale 0.32. It uses the same 30-degree and 2-degree piece layout as
    /// the day-of-week clocks, shifted by startDegree. An arc of 36 degrees starting at 90 gives a
    /// 30-degree piece at -90, then 2-degree pieces at -120, -122 and -124 with fillers at -119,
    /// -121 and -123.
    /// </summary>
    public void DelayGratiCircle(int degreeOf, float degree, float startDegree)
    {
        int rotate30 = (int)(degree) / 30;

        // Remainders under 0.001 degrees count as 0, so a whole number of 30-degree steps adds no
        // extra piece.
        float remainRot = degree - rotate30 * 30f < 0.001f ? 0f : degree - rotate30 * 30f;

        int rotate2 = (int)(remainRot) / 2;

        float remainRot2 = remainRot - rotate2 * 2f < 0.001f ? 0f : remainRot - rotate2 * 2f;

        for (int i = 0; i < rotate30; i++)
        {
            if (i > 0)
            {
                Transform hItem_0 = (Instantiate(this._gratiThirtyDegree[degreeOf])) as Transform;
                hItem_0.parent = this._gratiCircleParent;
                hItem_0.localScale = new Vector3(0.32f, 0.32f, 1f);
                hItem_0.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_0.localEulerAngles = new Vector3(0f, 0f, -30f * i + 15f - startDegree);
            }

            Transform item_0 = (Instantiate(this._gratiThirtyDegree[degreeOf])) as Transform;
            item_0.parent = this._gratiCircleParent;
            item_0.localScale = new Vector3(0.32f, 0.32f, 1f);
            item_0.localPosition = new Vector3(0f, 0f, 0.1f);
            item_0.localEulerAngles = new Vector3(0f, 0f, -30f * i - startDegree);
        }

        for (int i = 0; i < rotate2; i++)
        {
            if (i > 0 || rotate30 > 0)
            {
                Transform hItem_2b = (Instantiate(this._gratiTwoDegree[degreeOf])) as Transform;
                hItem_2b.parent = this._gratiCircleParent;
                hItem_2b.localScale = new Vector3(0.32f, 0.32f, 1f);
                hItem_2b.localPosition = new Vector3(0f, 0f, 0.1f);
                hItem_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f + 1f - startDegree);

            }

            Transform item_2b = (Instantiate(this._gratiTwoDegree[degreeOf])) as Transform;
            item_2b.parent = this._gratiCircleParent;
            item_2b.localScale = new Vector3(0.32f, 0.32f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - i * 2f - startDegree);
        }

        if (remainRot2 > 0)
        {
            Transform item_2b = (Instantiate(this._gratiTwoDegree[degreeOf])) as Transform;
            item_2b.parent = this._gratiCircleParent;
            item_2b.localScale = new Vector3(0.32f, 0.32f, 1f);
            item_2b.localPosition = new Vector3(0f, 0f, 0.1f);
            item_2b.localEulerAngles = new Vector3(0f, 0f, -30f * rotate30 - 2f * rotate2 + 2f - remainRot2 - startDegree);
        }
    }

    #endregion

    #region scale model
    /// <summary>
    /// Exponential model: (max - min) * e^(-factor * RT) + min, equal to max at RT 0 and
    /// approaching min as RT grows. Callers pass max below min, so the size grows with RT.
    /// </summary>
    public float GetScaleExpModel(float RT, float factor, float min, float max)
    {
        return (max - min) * Mathf.Exp(-1 * factor * RT) + min;
    }

    /// <summary>
    /// Inverse model: (max - min) * factor / (factor + RT) + min, giving max at RT 0 and the
    /// midpoint at RT = factor; factor 1, min 0 and max 2 give 1 at RT 1.
    /// </summary>
    public float GetScaleInverseModel(float RT, float factor, float min, float max)
    {
        return (max - min) * factor / (factor + RT) + min;
    }

    /// <summary>
    /// Clamped linear map of para from paraMin..paraMax onto min..max. Below the range it returns
    /// min, above it max, and a zero-width range returns max. min may exceed max, which makes the
    /// result fall as para rises.
    /// </summary>
    public float GetScaleLinearModel(float para, float paraMin, float paraMax, float min, float max)
    {
        if (para > paraMax)
        {
            return max;
        }

        if (para < paraMin)
        {
            return min;
        }

        if (paraMin == paraMax)
        {
            return max;
        }

        // Rearranged interpolation: at paraMin the bracket is -1 and the result is min, at paraMax
        // it is 0 and the result is max. Para 3 over 1..5 onto 0.6..2 gives 1.4 * (0.5 - 1) + 2 =
        // 1.3.
        return (max - min) * ((para - paraMin) / (paraMax - paraMin) - 1) + max;
    }
    #endregion
}
