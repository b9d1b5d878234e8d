/*
 * Wraps one ring game's play-history record so that it can be held and serialized with or without
 * a full RingPlayHistoryItem attached. Each IPlayHistoryItem property reads from the attached item
 * once one is set through HistoryItem, and otherwise from the matching public backing field
 * declared below. Every setter writes the attached item when there is one and always writes the
 * local field too. It raises the dirty flag when an item is attached or the record is marked
 * complete, and logs the change. The explicit conversion builds a detached proxy from a full
 * item's values, and Clone makes a shallow copy of the whole proxy, flags included.
 */
using UnityEngine;

namespace TALVEFEN.Ring
{
    /// <summary>
    /// Unity serializes public fields, not properties, so these fields are what gets stored. Values
    /// from an attached item reach them only when a setter on this proxy writes them.
    /// </summary>
    [System.Serializable]
    public class RingPlayHistoryItemProxy : IPlayHistoryItem, System.ICloneable
    {
        #region game variables
        /// <summary>
        /// Local backing values, returned by the getters only while no history item is attached.
        /// They keep their last written value after an item is attached, because attaching copies
        /// nothing into them.
        /// </summary>
        public bool _isReported;
        public int _reportID = -1;
        public string _score = "0";
        public int _TurnAntiClockwise;
        public int _TurnClockwise;
        public int _OffFlipDown;
        public int _OffFlipLeft;
        public int _OffFlipUp;
        public int _OffFlipRight;
        public int _NumOfMerge;
        public int _TotalNumOfMove;
        public float _GameDuration;
        public float _AveResponseTime;
        public float _AveMergePerMove;
        public VelveNo.Curious.Ring.RingState[] _ringState;
        public string _reportTimestamp = string.Empty;
        public string _firstMoveTimestamp = string.Empty;
        /// <summary>
        /// Unlike the other timestamp strings, this one has no initializer, so a new proxy starts
        /// with null here.
        /// </summary>
        public string _gameOverTimestamp;
        public string _reportJSON = string.Empty;
        public string _reportReference = string.Empty;
        public bool _isReportUploaded;
        public bool _isSubmitted;
        public bool _isSubmitting;
        public string _employerRefStr = string.Empty;
        public string _comment = string.Empty;
        public bool _isJsonCompressed;
        public int _compressedJsonbyteLength;
        public RingGameSetting _ringGameSetting;
        public DeviceInfo _deviceInfo;
        #endregion game variables

        #region Dirty Flag Implementation

        /// <summary>
        /// Setters in this class only ever set this to true. Clearing it is done through the
        /// IsDirty setter or by writing the field directly.
        /// </summary>
        public bool _isDirty;
        /// <summary>
        /// When true, every setter marks the proxy dirty even if no history item is attached.
        /// </summary>
        public bool _isComplete;
        /// <summary>
        /// Only stored and returned here; nothing else in this class reads or changes it.
        /// </summary>
        public bool _isSaved;
        public bool _isLoaded;
        /// <summary>
        /// The attached full record. While _isLoaded is true it is the source for every getter and
        /// the first target of every setter.
        /// </summary>
        public RingPlayHistoryItem _historyItem;

        /// <summary>
        /// Keeps _isLoaded and _historyItem in step: a non-null item turns loading on, and null
        /// turns it off and drops the reference.
        /// </summary>
        public RingPlayHistoryItem HistoryItem
        {
            get
            { return _historyItem; }

            // Detaching by assigning null makes the getters fall back to the local fields. Those
            // fields hold whatever the setters last wrote, which can differ from the detached
            // item's values if the item was changed elsewhere.
            set
            {
                if (value != null)
                {
                    _isLoaded = true;
                    _historyItem = value;
                }
                else
                {
                    _isLoaded = false;
                    _historyItem = null;
                }
            }
        }

        /// <summary>
        /// Plain flag with no side effects. Callers use the setter to clear the dirty state after
        /// saving.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
            }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            set
            {
                _isComplete = value;
            }
        }

        public bool IsSaved
        {
            get { return _isSaved; }
            set
            {
                _isSaved = value;
            }
        }

        /// <summary>
        /// The getter also requires a non-null item, but the setter changes only the flag. The
        /// property accessors below branch on the raw _isLoaded field, so whenever that field is
        /// true, _historyItem must be non-null.
        /// </summary>
        public bool IsLoaded
        {
            get { return (_isLoaded && _historyItem != null); }
            set
            {
                _isLoaded = value;
            }
        }

        #endregion Dirty Flag Implementation

        #region IPlayHistoryItem implementation

        public string Score
        {
            get
            {
                // This branch shape repeats in every getter below: read the attached item while
                // loaded, else the local field.
                return (_isLoaded) ? HistoryItem.Score : _score;
            }
            // Example: detached and not complete, Score = "40" only stores "40" locally and leaves
            // _isDirty unchanged. With _isComplete true, the same call also sets _isDirty. With an
            // item attached, the item's Score becomes "40" and _isDirty is set regardless of
            // _isComplete.
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.Score = value;
                    _isDirty = true;
                }
                // Every setter logs with the current _reportTimestamp as its label, which
                // identifies which record changed.
                Debug.Log("Score is dirty in " + _reportTimestamp);
                _score = value;
            }
        }

        public bool IsReported
        {
            get
            {
                return (_isLoaded) ? HistoryItem.IsReported : _isReported;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.IsReported = value;
                    _isDirty = true;
                }
                {
                    // The braces around this block carry no condition, so it runs whether or not
                    // an item is attached. The local field is written in both cases, as in the
                    // other setters.
                    _isReported = value;
                    Debug.Log("IsReported is dirty in " + _reportTimestamp);
                }
            }
        }

        public bool IsUploaded
        {
            get
            {
                return (_isLoaded) ? HistoryItem.IsUploaded : _isReportUploaded;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.IsUploaded = value;
                    _isDirty = true;
                }
                {
                    // As with IsReported, this unconditional block writes the local field every
                    // time, after the optional write to the attached item.
                    _isReportUploaded = value;
                    Debug.Log("IsUploaded is dirty in " + _reportTimestamp);
                }
            }
        }

        /// <summary>
        /// The numeric statistics from here to AveResponseTime all follow the Score pattern. A
        /// change is written to both stores while loaded, so the local field follows writes made
        /// through the proxy.
        /// </summary>
        public float AveMergePerMove
        {
            get
            {
                return (_isLoaded) ? HistoryItem.AveMergePerMove : _AveMergePerMove;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.AveMergePerMove = value;
                    _isDirty = true;
                }
                _AveMergePerMove = value;
                Debug.Log("AveMergePerMove is dirty in " + _reportTimestamp);
            }
        }

        public int TurnAntiClockwise
        {
            get
            {
                return (_isLoaded) ? HistoryItem.TurnAntiClockwise : _TurnAntiClockwise;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.TurnAntiClockwise = value;
                    _isDirty = true;
                }
                _TurnAntiClockwise = value;
                Debug.Log("TurnAntiClockwise is dirty in " + _reportTimestamp);
            }
        }

        public int TurnClockwise
        {
            get
            {
                return (_isLoaded) ? HistoryItem.TurnClockwise : _TurnClockwise;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.TurnClockwise = value;
                    _isDirty = true;
                }
                _TurnClockwise = value;
                Debug.Log("TurnClockwise is dirty in " + _reportTimestamp);
            }
        }

        public int OffFlipDown
        {
            get
            {
                return (_isLoaded) ? HistoryItem.OffFlipDown : _OffFlipDown;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.OffFlipDown = value;
                    _isDirty = true;
                }
                _OffFlipDown = value;
                Debug.Log("OffFlipDown is dirty in " + _reportTimestamp);
            }
        }

        public int OffFlipLeft
        {
            get
            {
                return (_isLoaded) ? HistoryItem.OffFlipLeft : _OffFlipLeft;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.OffFlipLeft = value;
                    _isDirty = true;
                }
                _OffFlipLeft = value;
                Debug.Log("OffFlipLeft is dirty in " + _reportTimestamp);
            }
        }

        public int OffFlipUp
        {
            get
            {
                return (_isLoaded) ? HistoryItem.OffFlipUp : _OffFlipUp;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.OffFlipUp = value;
                    _isDirty = true;
                }
                _OffFlipUp = value;
                Debug.Log("OffFlipUp is dirty in " + _reportTimestamp);
            }
        }

        public int OffFlipRight
        {
            get
            {
                return (_isLoaded) ? HistoryItem.OffFlipRight : _OffFlipRight;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.OffFlipRight = value;
                    _isDirty = true;
                }
                _OffFlipRight = value;
                Debug.Log("OffFlipRight is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// Merge and move counts are stored independently; setting one does not recompute
        /// AveMergePerMove or any other derived figure here.
        /// </summary>
        public int NumOfMerge
        {
            get
            {
                return (_isLoaded) ? HistoryItem.NumOfMerge : _NumOfMerge;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.NumOfMerge = value;
                    _isDirty = true;
                }
                _NumOfMerge = value;
                Debug.Log("NumOfMerge is dirty in " + _reportTimestamp);
            }
        }

        public int TotalNumOfMove
        {
            get
            {
                return (_isLoaded) ? HistoryItem.TotalNumOfMove : _TotalNumOfMove;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.TotalNumOfMove = value;
                    _isDirty = true;
                }
                _TotalNumOfMove = value;
                Debug.Log("TotalNumOfMove is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// GameDuration and AveResponseTime are plain floats passed through as given, with no range
        /// check or unit conversion in this class.
        /// </summary>
        public float GameDuration
        {
            get
            {
                return (_isLoaded) ? HistoryItem.GameDuration : _GameDuration;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.GameDuration = value;
                    _isDirty = true;
                }
                _GameDuration = value;
                Debug.Log("GameDuration is dirty in " + _reportTimestamp);
            }
        }

        public float AveResponseTime
        {
            get
            {
                return (_isLoaded) ? HistoryItem.AveResponseTime : _AveResponseTime;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.AveResponseTime = value;
                    _isDirty = true;
                }
                _AveResponseTime = value;
                Debug.Log("AveResponseTime is dirty in " + _reportTimestamp);
            }
        }
        /// <summary>
        /// The local field keeps the exact array reference passed in. Later changes to that array's
        /// elements are visible through this proxy without another set.
        /// </summary>
        public VelveNo.Curious.Ring.RingState[] RingState
        {
            get
            {
                return (_isLoaded) ? HistoryItem.RingState : _ringState;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.RingState = value;
                    _isDirty = true;
                }
                _ringState = value;
                Debug.Log("RingState is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// Read-only count. While detached, a null array counts as 0 rather than throwing, so
        /// callers can use this before any ring state has been assigned.
        /// </summary>
        public int RingStateCount
        {
            get
            {
                if (_isLoaded)
                {
                    return HistoryItem.RingStateCount;
                }
                else
                {
                    return _ringState == null ? 0 : _ringState.Length;

                }
            }
        }


        /// <summary>
        /// This value doubles as the label in every setter's log line, so changing it changes the
        /// label of all later logs from this proxy.
        /// </summary>
        public string ReportTimestamp
        {
            get
            {
                return (_isLoaded) ? HistoryItem.ReportTimestamp : _reportTimestamp;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.ReportTimestamp = value;
                    _isDirty = true;
                }
                // The log comes after the assignment here, so this setter's own log line already
                // shows the new timestamp.
                _reportTimestamp = value;
                Debug.Log("ReportTimestamp is dirty in " + _reportTimestamp);
            }
        }

        public string FirstMoveTimestamp
        {
            get
            {
                return (_isLoaded) ? HistoryItem.FirstMoveTimestamp : _firstMoveTimestamp;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.FirstMoveTimestamp = value;
                    _isDirty = true;
                }
                _firstMoveTimestamp = value;
                Debug.Log("FirstMoveTimestamp is dirty in " + _reportTimestamp);
            }
        }

        public string GameOverTimestamp
        {
            get
            {
                return (_isLoaded) ? HistoryItem.GameOverTimestamp : _gameOverTimestamp;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.GameOverTimestamp = value;
                    _isDirty = true;
                }
                _gameOverTimestamp = value;
                Debug.Log("GameOverTimestamp is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// The JSON text, the compressed flag and the compressed byte length are set independently.
        /// Nothing here keeps them consistent, so callers must set all three together.
        /// </summary>
        public string ReportJSON
        {
            get
            {
                return (_isLoaded) ? HistoryItem.ReportJSON : _reportJSON;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.ReportJSON = value;
                    _isDirty = true;
                }
                _reportJSON = value;
                Debug.Log("ReportJSON is dirty in " + _reportTimestamp);
            }
        }

        public string ReportReference
        {
            get
            {
                return (_isLoaded) ? HistoryItem.ReportReference : _reportReference;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.ReportReference = value;
                    _isDirty = true;
                }
                _reportReference = value;
                Debug.Log("ReportReference is dirty in " + _reportTimestamp);
            }
        }

        public bool IsSubmitted
        {
            get
            {
                return (_isLoaded) ? HistoryItem.IsSubmitted : _isSubmitted;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.IsSubmitted = value;
                    _isDirty = true;
                }
                _isSubmitted = value;
                Debug.Log("IsSubmitted is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// Example: on a detached proxy that is not complete, toggling IsSubmitting true then false
        /// changes only the local field and never marks the proxy dirty.
        /// </summary>
        public bool IsSubmitting
        {
            get
            {
                return (_isLoaded) ? HistoryItem.IsSubmitting : _isSubmitting;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.IsSubmitting = value;
                    _isDirty = true;
                }
                _isSubmitting = value;
                Debug.Log("IsSubmitting is dirty in " + _reportTimestamp);
            }
        }

        public string EmployerRefStr
        {
            get
            {
                return (_isLoaded) ? HistoryItem.EmployerRefStr : _employerRefStr;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.EmployerRefStr = value;
                    _isDirty = true;
                }
                _employerRefStr = value;
                Debug.Log("EmployerRefStr is dirty in " + _reportTimestamp);
            }
        }

        public string Comment
        {
            get
            {
                return (_isLoaded) ? HistoryItem.Comment : _comment;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.Comment = value;
                    _isDirty = true;
                }
                _comment = value;
                Debug.Log("Comment is dirty in " + _reportTimestamp);
            }
        }

        /// <summary>
        /// Same flow as the other setters, with the log written before the local field; the order
        /// has no effect on the stored state.
        /// </summary>
        public bool IsJsonCompressed
        {
            get
            {
                return (_isLoaded) ? HistoryItem.IsJsonCompressed : _isJsonCompressed;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.IsJsonCompressed = value;
                    _isDirty = true;
                }
                Debug.Log("IsJsonCompressed is dirty in " + _reportTimestamp);

                _isJsonCompressed = value;
            }
        }

        public int CompressedJsonbyteLength
        {
            get
            {
                return (_isLoaded) ? HistoryItem.CompressedJsonbyteLength : _compressedJsonbyteLength;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.CompressedJsonbyteLength = value;
                    _isDirty = true;
                }
                Debug.Log("CompressedJsonbyteLength is dirty in " + _reportTimestamp);

                _compressedJsonbyteLength = value;
            }
        }

        /// <summary>
        /// The setting object is stored as given, with no copy made in this class.
        /// </summary>
        public RingGameSetting GameSettingItem
        {
            get
            {
                return (_isLoaded) ? HistoryItem.GameSettingItem : _ringGameSetting;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.GameSettingItem = value;
                    _isDirty = true;
                }
                Debug.Log("GameSettingItem is dirty in " + _reportTimestamp);
                _ringGameSetting = value;
            }
        }

        /// <summary>
        /// Like GameSettingItem, the device info is passed through to the attached item and the
        /// local field without validation.
        /// </summary>
        public DeviceInfo DeviceInfoItem
        {
            get
            {
                return (_isLoaded) ? HistoryItem.DeviceInfoItem : _deviceInfo;
            }
            set
            {
                if (_isComplete)
                    _isDirty = true;
                if (_isLoaded)
                {
                    HistoryItem.DeviceInfoItem = value;
                    _isDirty = true;
                }
                Debug.Log("DeviceInfoItem is dirty in " + _reportTimestamp);
                _deviceInfo = value;
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including _isLoaded and _historyItem. A clone of an
        /// attached proxy therefore reads and writes the same history item and shares the same
        /// ring-state array. The bool flags are copied, though, so marking one copy dirty does not
        /// mark the other.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Builds a detached copy of a full item's values. A null item throws a
        /// NullReferenceException on the first read below. The new proxy has no item attached and
        /// _isComplete is false, so each setter only fills the local field and the result starts
        /// with _isDirty false and IsLoaded false. Callers must attach an item or set the flags
        /// themselves afterwards.
        /// </summary>
        public static explicit operator RingPlayHistoryItemProxy(RingPlayHistoryItem item)
        {
            RingPlayHistoryItemProxy proxy = new RingPlayHistoryItemProxy();
            // Each of the assignments below goes through a setter, so the conversion emits one log
            // line per assignment.
            proxy.Score = item.Score;
            proxy.IsReported = item.IsReported;
            proxy.IsUploaded = item.IsUploaded;
            proxy.AveMergePerMove = item.AveMergePerMove;
            proxy.TurnAntiClockwise = item.TurnAntiClockwise;
            proxy.TurnClockwise = item.TurnClockwise;
            proxy.OffFlipDown = item.OffFlipDown;
            proxy.OffFlipLeft = item.OffFlipLeft;
            proxy.OffFlipUp = item.OffFlipUp;
            proxy.OffFlipRight = item.OffFlipRight;
            proxy.NumOfMerge = item.NumOfMerge;
            proxy.TotalNumOfMove = item.TotalNumOfMove;
            proxy.GameDuration = item.GameDuration;
            proxy.AveResponseTime = item.AveResponseTime;
            proxy.GameDuration = item.GameDuration;
            proxy.RingState = item.RingState;
            // Log lines from this point on carry the item's timestamp as their label; the ones
            // before it carry the proxy's initial value.
            proxy.ReportTimestamp = item.ReportTimestamp;
            proxy.FirstMoveTimestamp = item.FirstMoveTimestamp;
            proxy.GameOverTimestamp = item.GameOverTimestamp;
            proxy.ReportJSON = item.ReportJSON;
            proxy.ReportReference = item.ReportReference;
            proxy.IsSubmitted = item.IsSubmitted;
            proxy.IsSubmitting = item.IsSubmitting;
            proxy.EmployerRefStr = item.EmployerRefStr;
            proxy.Comment = item.Comment;
            // The byte length is copied before the compressed flag. The order does not matter
            // because no setter reads another property.
            proxy.CompressedJsonbyteLength = item.CompressedJsonbyteLength;
            proxy.IsJsonCompressed = item.IsJsonCompressed;
            proxy.GameSettingItem = item.GameSettingItem;
            proxy.DeviceInfoItem = item.DeviceInfoItem;
            return proxy;
 
        }

        #endregion IPlayHistoryItem implementation
    }
}
