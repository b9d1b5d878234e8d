/*
 * Holds one finished game's statistics, its report data and its submission state as a serializable
 * record. It fills either through its property setters or all at once through the explicit
 * conversion from RingPlayHistoryItemProxy, which copies each listed property across. In
 * RingUserProfile, the loader deserializes instances of this type by history index and then
 * expands any compressed report JSON. After that, the item is handed to the proxy that owns that
 * history slot.
 */
using System;
using System.Runtime.Serialization;
using VelveNo.Curious.Ring;

namespace TALVEFEN.Ring
{
    [Serializable]
    public class RingPlayHistoryItem : IPlayHistoryItem, ICloneable
    {
        /// <summary>
        /// The score is kept as a string, not a number, and starts as "0" on a newly constructed
        /// item.
        /// </summary>
        public string _score = "0";
        public bool _isReported;
        public string _reportTimestamp= string.Empty;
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
        public RingState[] _ringState = null;
        /// <summary>
        /// With OptionalField, older stored records that lack this field can still deserialize. A
        /// formatter that builds the object without running the constructor then leaves the field
        /// at its type default, so a missing timestamp arrives as null rather than string.Empty.
        /// </summary>
        [OptionalField]
        public string _gameOverTimestamp;
        public bool _isReportUploaded;
        public bool _isSubmitted;
        public bool _isSubmitting;
        [OptionalField]
        public string _firstMoveTimestamp = string.Empty;
        /// <summary>
        /// Holds plain report JSON, or, while _isJsonCompressed is true, a Base64 string of
        /// compressed bytes. RingUserProfile's loader decodes the Base64 text and decompresses it
        /// back into plain JSON.
        /// </summary>
        public string _reportJSON = string.Empty;
        public string _reportReference = string.Empty;
        public string _employerRefStr = string.Empty;
        public string _comment = string.Empty;
        public int _reportID = -1;
        [OptionalField]
        public bool _isJsonCompressed;
        [OptionalField]
        public int _compressedJsonbyteLength;
        [OptionalField]
        public RingGameSetting _ringGameSetting;
        [OptionalField]
        public DeviceInfo _deviceInfo;

        public  RingPlayHistoryItem()
        {
        }

        /// <summary>
        /// The shallow copy gets its own value fields and strings, but the RingState array, and any
        /// reference-type setting or device objects, stay shared with the source. Changing an
        /// element of the clone's RingState array therefore also changes the source's array.
        /// </summary>
        object ICloneable.Clone()
        {
            return MemberwiseClone(); // Memberwise clone set reference to inner objects
        }

        public string Score
        {
            get { return _score; }
            set { _score = value; }
        }

        public float AveMergePerMove
        {
            get { return _AveMergePerMove; }
            set { _AveMergePerMove = value; }
        }

        public int TurnAntiClockwise
        {
            get { return _TurnAntiClockwise; }
            set { _TurnAntiClockwise = value; }
        }

        public int TurnClockwise
        {
            get { return _TurnClockwise; }
            set { _TurnClockwise = value; }
        }

        public int OffFlipDown
        {
            get { return _OffFlipDown; }
            set { _OffFlipDown = value; }
        }

        public int OffFlipLeft
        {
            get { return _OffFlipLeft; }
            set { _OffFlipLeft = value; }
        }

        public int OffFlipUp
        {
            get { return _OffFlipUp; }
            set { _OffFlipUp = value; }
        }

        public int OffFlipRight
        {
            get { return _OffFlipRight; }
            set { _OffFlipRight = value; }
        }

        public int NumOfMerge
        {
            get { return _NumOfMerge; }
            set { _NumOfMerge = value; }
        }

        public int TotalNumOfMove
        {
            get { return _TotalNumOfMove; }
            set { _TotalNumOfMove = value; }
        }

        public float GameDuration
        {
            get { return _GameDuration; }
            set { _GameDuration = value; }
        }

        public float AveResponseTime
        {
            get { return _AveResponseTime; }
            set { _AveResponseTime = value; }
        }

        public RingState[] RingState
        {
            get { return _ringState; }
            set { _ringState = value; }
        }

        /// <summary>
        /// Treats an unset (null) ring state array as empty, so callers can read a count without a
        /// null check.
        /// </summary>
        public int RingStateCount
        {
            get { return _ringState == null ? 0 : _ringState.Length; }
        }

        public bool IsReported
        {
            get { return _isReported; }
            set { _isReported = value; }
        }

        /// <summary>
        /// Exposes the _isReportUploaded field under a shorter property name.
        /// </summary>
        public bool IsUploaded
        {
            get { return _isReportUploaded; }
            set { _isReportUploaded = value; }
        }

        public string ReportTimestamp
        {
            get { return _reportTimestamp; }
            set { _reportTimestamp = value; }
        }

        public string FirstMoveTimestamp
        {
            get { return _firstMoveTimestamp; }
            set { _firstMoveTimestamp = value; }
        }

        public string GameOverTimestamp
        {
            get { return _gameOverTimestamp; }
            set { _gameOverTimestamp = value; }
        }

        public string ReportJSON
        {
            get { return _reportJSON; }
            set { _reportJSON = value; }
        }

        public string ReportReference
        {
            get { return _reportReference; }
            set { _reportReference = value; }
        }

        public bool IsSubmitted
        {
            get { return _isSubmitted; }
            set { _isSubmitted = value; }
        }

        public bool IsSubmitting
        {
            get { return _isSubmitting; }
            set { _isSubmitting = value; }
        }

        public string EmployerRefStr
        {
            get { return _employerRefStr; }
            set { _employerRefStr = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public bool IsJsonCompressed
        {
            get { return _isJsonCompressed; }
            set { _isJsonCompressed = value; }
        }

        public int CompressedJsonbyteLength
        {
            get { return _compressedJsonbyteLength; }
            set { _compressedJsonbyteLength = value; }
        }

        public RingGameSetting GameSettingItem
        {
            get { return _ringGameSetting; }
            set { _ringGameSetting = value; }
        }

        public DeviceInfo DeviceInfoItem
        {
            get { return _deviceInfo; }
            set { _deviceInfo = value; }
        }

        /// <summary>
        /// Builds a fresh item by copying each proxy property in turn. Fields with no line here,
        /// such as _reportID, keep their constructor defaults, so the result's _reportID is -1.
        /// </summary>
        public static explicit operator RingPlayHistoryItem( RingPlayHistoryItemProxy item)
        {
            RingPlayHistoryItem outputItem = new RingPlayHistoryItem();

            outputItem.Score = item.Score;
            outputItem.IsReported = item.IsReported;
            outputItem.IsUploaded = item.IsUploaded;
            outputItem.AveMergePerMove = item.AveMergePerMove;
            outputItem.TurnAntiClockwise = item.TurnAntiClockwise;
            outputItem.TurnClockwise = item.TurnClockwise;
            outputItem.OffFlipDown = item.OffFlipDown;
            outputItem.OffFlipLeft = item.OffFlipLeft;
            outputItem.OffFlipUp = item.OffFlipUp;
            outputItem.OffFlipRight = item.OffFlipRight;
            outputItem.NumOfMerge = item.NumOfMerge;
            outputItem.TotalNumOfMove = item.TotalNumOfMove;
            outputItem.GameDuration = item.GameDuration;
            outputItem.AveResponseTime = item.AveResponseTime;
            outputItem.GameDuration = item.GameDuration;
            // Only the array reference is assigned, so the new item and the proxy share the same
            // RingState elements. The same sharing applies to GameSettingItem and DeviceInfoItem
            // when those are reference types.
            outputItem.RingState = item.RingState;
            outputItem.ReportTimestamp = item.ReportTimestamp;
            outputItem.FirstMoveTimestamp = item.FirstMoveTimestamp;
            outputItem.GameOverTimestamp = item.GameOverTimestamp;
            outputItem.ReportJSON = item.ReportJSON;
            outputItem.ReportReference = item.ReportReference;
            outputItem.IsSubmitted = item.IsSubmitted;
            outputItem.IsSubmitting = item.IsSubmitting;
            outputItem.EmployerRefStr = item.EmployerRefStr;
            outputItem.Comment = item.Comment;
            // The compression flag and the byte length travel together, so a compressed ReportJSON
            // copied here can still be decompressed later.
            outputItem.CompressedJsonbyteLength = item.CompressedJsonbyteLength;
            outputItem.IsJsonCompressed = item.IsJsonCompressed;
            outputItem.GameSettingItem = item.GameSettingItem;
            outputItem.DeviceInfoItem = item.DeviceInfoItem;
            return outputItem;
        }
    }
}
