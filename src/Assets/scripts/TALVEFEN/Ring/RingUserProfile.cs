/*
 * Stores one player's profile, the live state of the current game, and an index of past games that
 * are loaded one record at a time. The history array is left out of serialization, and each slot
 * holds a RingPlayHistoryItemProxy whose flags track loading, saving and completion.
 * AddPlayHistoryItem appends proxies to this array. TryGetCompleteOrLoadedPlayHistoryItemProxy
 * returns a complete proxy as it is; otherwise it asks the private loader to deserialize the saved
 * record for that index and expand its report JSON. GetPlayHistoryItemIndexes merges the indexes
 * the Serializer finds in storage with complete in-memory proxies that match the same filters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VelveNo.Curious.Ring;
using VelveNo.Curious.Utils;

namespace TALVEFEN.Ring
{
    [Serializable]
    public class RingUserProfile : IUserProfile, ICloneable
    {
        public int _profileID = -1;
        public string _firstName = string.Empty;
        public string _lastName = string.Empty;
        public string _dateOfBirth = string.Empty;
        public string _gender = string.Empty;
        public int _profileIndex;
        public string _guid;
        public string _googleName;
        /// <summary>
        /// Counts the history records already written to storage. The loader refuses any index at
        /// or beyond this value, because that record has not been saved yet.
        /// </summary>
        [OptionalField] public int _historyFileLength;
        /// <summary>
        /// Excluded from serialization, so a freshly deserialized profile has a null history until
        /// its proxies are rebuilt. While the array is null, PlayHistoryCount reports 0.
        /// </summary>
        [NonSerialized] public IPlayHistoryItem[] _playHistory;
        public string _score = "0";
        public string _highestScore = "0";
        public int[] _externalIntArr;
        public int[] _internalIntArr;
        [OptionalField] public string _startGameTimeStamp;
        [OptionalField] public string _firstMoveGameTimestamp;
        [OptionalField] public string _gameOverTimestamp;
        public bool _turnExternal;
        public bool _indicatorInner;
        public bool _helpShown;
        public bool _battleTutorialShown;
        public int[] _externalOrderArr;
        public int _externalOrderArrCount;
        public int[] _internalOrderArr;
        public int _internalOrderArrCount;
        public bool _isGameOver;
        public bool _isMultiplayer;
        public int _playerOneScore;
        public int _playerTwoScore;
        public bool _playerOneTurn = true;
        public bool _splitPortrait = true;
        public bool _isSplit = true;
        public int _TurnAntiClockwise;
        public int _TurnClockwise;
        public int _OffFlipDown;
        public int _OffFlipLeft;
        public int _OffFlipUp;
        public int _OffFlipRight;
        public int _NumOfMerge;
        public int _TotalNumOfMove;
        public float _GameDuration;
        public float _playTimeLimit = -1;
        public RingState[] _ringState;

        public  RingUserProfile()
        {
        }

        /// <summary>
        /// Deep-copies only the history. The cloned profile gets a new array, and each entry in it
        /// is produced by that entry's own Clone. The ring state and int arrays stay shared with
        /// the source, just as the trailing note says.
        /// </summary>
        object ICloneable.Clone()
        {
            RingUserProfile cloneItem = (RingUserProfile) MemberwiseClone();
            int playHistoryNum = this.PlayHistoryCount;
            // When the source history is null, the count is 0, so the clone ends up with an empty
            // array instead of null.
            cloneItem.PlayHistory = new IPlayHistoryItem[playHistoryNum];
            for (int i = 0; i < playHistoryNum;i++ )
            {
                // Each slot must be non-null, otherwise calling Clone on it throws.
                cloneItem.PlayHistory[i] = (IPlayHistoryItem) this.PlayHistory[i].Clone();
            }
            return cloneItem; // Memberwise clone set reference to inner objects
        }

        public string GoogleName
        {
            get { return _googleName; }
            set { _googleName = value; }
        }

        public int HistoryFileLength
        {
            get { return _historyFileLength; }
            set { _historyFileLength = value;}
        }

        public int ProfileID
        {
            get { return _profileID; }
            set { _profileID = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string DateOfBirth
        {
            get { return _dateOfBirth; }
            set { _dateOfBirth = value; }
        }

        public string Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        public int ProfileIndex
        {
            get { return _profileIndex; }
            set { _profileIndex = value; }
        }

        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public IPlayHistoryItem[] PlayHistory
        {
            get { return _playHistory; }
            set { _playHistory=value; }
        }

        public int PlayHistoryCount
        {
            get { return _playHistory == null ? 0 :_playHistory.Length; }
        }

        public int[] ExternalIntArr
        {
            get { return _externalIntArr; }
            set {_externalIntArr = value; }
        }

        public int[] InternalIntArr
        {
            get { return _internalIntArr; }
            set { _internalIntArr = value; }
        }

        public string StartGameTimestamp{
            get { return _startGameTimeStamp; }
            set { _startGameTimeStamp = value; }
        }
    
        public string FirstMoveGameTimestamp
        {
            get { return _firstMoveGameTimestamp; }
            set { _firstMoveGameTimestamp = value; }
        }
    
        public string GameOverTimestamp{
            get { return _gameOverTimestamp; }
            set { _gameOverTimestamp = value; }
        }

        public string  Score{
            get { return _score; }
            set { _score=value; }
        }

        /// <summary>
        /// Normalizes in both directions: storing null or "" saves "0", and reading back a null or
        /// empty field also yields "0". Callers therefore always receive a non-empty score string.
        /// </summary>
        public string  HighestScore{
            get { return string.IsNullOrEmpty(_highestScore) ? "0" : _highestScore; }
            set { _highestScore=string.IsNullOrEmpty(value) ?"0" : value; }
        }

        public bool TurnExternal
        {
            get { return _turnExternal; }
            set { _turnExternal = value; }
        }

        public bool IndicatorInner
        {
            get { return _indicatorInner; }
            set { _indicatorInner = value; }
        }

        public bool HelpShown
        {
            get { return _helpShown; }
            set { _helpShown = value; }
        }

        public bool BattleTutorialShown
        {
            get { return _battleTutorialShown; }
            set { _battleTutorialShown = value; }
        }

        public int[] ExternalOrderArr
        {
            get { return _externalOrderArr; }
            set { _externalOrderArr=value; }
        }

        public int ExternalOrderArrCount
        {
            get { return _externalOrderArrCount; }
            set { _externalOrderArrCount=value; }
        }

        public int[] InternalOrderArr
        {
            get { return _internalOrderArr; }
            set { _internalOrderArr =value; }
        }

        public int InternalOrderArrCount
        {
            get { return _internalOrderArrCount; }
            set { _internalOrderArrCount =value; }
        }

        public bool IsGameOver
        {
            get { return _isGameOver; }
            set { _isGameOver=value; }
        }

        public bool  IsMultiplayer
        {
            get { return _isMultiplayer; }
            set { _isMultiplayer = value; }
        }

        public int PlayerOneScore{
            get { return _playerOneScore; }
            set { _playerOneScore = value; }
        }

        public int PlayerTwoScore{
            get { return _playerTwoScore; }
            set { _playerTwoScore = value; }
        }

        public bool PlayerOneTurn
        {
            get { return _playerOneTurn; }
            set { _playerOneTurn = value; }
        }

        public bool SplitPortrait
        {
            get { return _splitPortrait; }
            set { _splitPortrait = value; }
        }

        public bool IsSplit
        {
            get { return _isSplit; }
            set { _isSplit = value; }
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

        public float PlayTimeLimit
        {
            get { return _playTimeLimit; }
            set { _playTimeLimit = value; }
        }

        public RingState[] RingState
        {
            get { return _ringState; }
            set { _ringState = value; }
        }

        public int RingStateCount
        {
            get { return _ringState == null ? 0 : _ringState.Length; }
        }

        /// <summary>
        /// Appends a proxy as the next history slot. If the history holds 3 entries, it grows to 4
        /// and the new item lands at index 3. If the history is null, the item becomes its only
        /// element at index 0.
        /// </summary>
        public void AddPlayHistoryItem(RingPlayHistoryItemProxy item)
        {
            if (_playHistory == null)
            {
                _playHistory = new RingPlayHistoryItemProxy[]
            {
                item
            };
            }
            else
            {
                var num = _playHistory.Length;
                // Array.Resize allocates a new array and copies the old entries into it, so each
                // append costs time proportional to the current history length.
                Array.Resize(ref _playHistory, num + 1);
                _playHistory[num] = item;
            }
        }

        /// <summary>
        /// Loads the saved record behind one history slot into that slot's proxy. It returns true
        /// if the proxy was already loaded or loading succeeds. It returns false, with an error
        /// log, when the index is out of range, the record is not yet saved, or deserialization
        /// yields null. The history array must be non-null before this is called, since its Length
        /// is read first.
        /// </summary>
        private bool TryGetLoadedPlayHistoryItemProxy(int index, ref RingPlayHistoryItemProxy proxy)
        {
            if (index < 0 || index >= _playHistory.Length)
            {
                Debug.LogError("playHistory index " + index + " out of range, length = " + _playHistory.Length);
                proxy = null;
                return false;
            }

            // Each slot is expected to hold a RingPlayHistoryItemProxy; any other IPlayHistoryItem
            // makes this cast throw.
            proxy = (RingPlayHistoryItemProxy) _playHistory[index];
            // An empty slot is repaired with a fresh proxy whose flags are all false, and loading
            // then continues into that new proxy.
            if (proxy == null)
            {
                Debug.LogError("Should be instantiated in RingDataManager.DoLoadGameData()");
                _playHistory[index] = new RingPlayHistoryItemProxy();
                proxy = (RingPlayHistoryItemProxy) _playHistory[index];
                proxy.HistoryItem = null;
                proxy.IsLoaded = false;
                proxy.IsSaved = false;
                proxy.IsComplete = false;
                proxy.IsDirty = false;
            }
            else if (proxy.IsLoaded)
            {
                // A loaded proxy is returned without touching storage again, so repeated calls do
                // not deserialize the record twice.
                Debug.Log("proxy " + index+ " is already loaded");
                return true;
            }

            // This check runs after the null-slot repair, so a false result here can still leave a
            // new, blank proxy in the slot and in the ref argument.
            if (index >= _historyFileLength)
            {
                Debug.LogError("Attempt to load before save, use TryGetCompleteOrLoadedPlayHistoryItemProxy() instead");
                return false;
            }

            Serializer serializer = new Serializer();
            // The Serializer reads the record for this profile at the given index. A null result
            // means the stored record is missing or could not be read.
            RingPlayHistoryItem historyItem = serializer.DeserializePlayHistoryItem<RingUserProfile, RingPlayHistoryItem>(this, index);
            if (historyItem == null)
            {
                Debug.LogError("Real record " + index + " is lost or is broken");
                return false;
            }

            Debug.Log("Real record " + index + " is loaded");
            // Expands compressed report JSON before the item is cached. For example, a Base64
            // ReportJSON plus its stored byte length becomes plain JSON, and the flag is cleared,
            // so the proxy always holds readable JSON.
            if (historyItem.IsJsonCompressed == true)
            {
                // Decompress
                Compression compressTools = new Compression();
                var compressedBytes = Convert.FromBase64String(historyItem.ReportJSON);
                var _json = compressTools.Decompress(compressedBytes,
                    historyItem.CompressedJsonbyteLength);
                historyItem.ReportJSON = _json;
                historyItem.IsJsonCompressed = false;
            }

            // A record that came from storage is marked as loaded, saved and clean. IsComplete is
            // left as it was.
            proxy.HistoryItem = historyItem;
            proxy.IsLoaded = true;
            proxy.IsSaved = true;
            proxy.IsDirty = false;
            return true;
        }

        /// <summary>
        /// Returns the slot's proxy immediately when it is complete; otherwise it tries to load it
        /// from storage. On a failed load, the out proxy still refers to the slot's proxy, but the
        /// result is false. The index must be in range and the slot non-null, because the slot is
        /// read and IsComplete is checked before any validation.
        /// </summary>
        public bool TryGetCompleteOrLoadedPlayHistoryItemProxy(int index, out RingPlayHistoryItemProxy proxy)
        {
            proxy = (RingPlayHistoryItemProxy) _playHistory[index];
            bool result = false;

            if (!proxy.IsComplete)
            {
                RingPlayHistoryItemProxy proxyToTestLoad = null;
                if (TryGetLoadedPlayHistoryItemProxy(index, ref proxyToTestLoad))
                {
                    proxy = proxyToTestLoad;

                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gathers history indexes that match any of the enabled filters, so the filters combine as
        /// OR. It starts from the Serializer's list for the stored records. It then appends
        /// complete in-memory proxies that are not listed yet, so each index appears at most once.
        /// For example, with only notUploaded set, a complete proxy at index 5 that is not uploaded
        /// and missing from the stored list is appended as 5.
        /// </summary>
        public List<int> GetPlayHistoryItemIndexes(bool notUploaded,bool isSubmitting , bool notSubmitted)
        {
            Serializer serializer = new Serializer();
            List<int> indexes = serializer.GetPlayHistoryItemIndexes<RingUserProfile>(this, notUploaded, isSubmitting, notSubmitted);
            int iPHcount = PlayHistoryCount;
    
            for (int i = 0; i < iPHcount; i++)
            {
                RingPlayHistoryItemProxy proxy = (RingPlayHistoryItemProxy) _playHistory[i];
    
                // Proxies that are not complete are skipped here, so any of their indexes in the
                // result came only from the Serializer's list.
                if (proxy.IsComplete)
                {
                    // The Contains checks keep an index from being added twice when it is already
                    // in the stored list or matches more than one filter.
                    if (notUploaded == true && proxy.IsUploaded == false && indexes.Contains(i) == false)
                    {
                        indexes.Add(i);
                    }

                    if (isSubmitting == true && proxy._isSubmitting && indexes.Contains(i) == false)
                    {
                        indexes.Add(i);
                    }
                    if (notSubmitted == true && proxy.IsSubmitted == false && indexes.Contains(i) == false)
                    {
                        indexes.Add(i);
                    }
                }
            }

            return indexes;
        }
    }
}
