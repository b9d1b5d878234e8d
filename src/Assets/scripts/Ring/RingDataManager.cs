using UnityEngine;

using TALVEFEN;
using TALVEFEN.Ring;
using VelveNo.Curious.Utils;
using VelveNo.Curious.Helper;

namespace VelveNo.Curious.Ring
{
	/// <summary>
	/// Ring data manager.
	/// </summary>
	[System.Serializable]
	public class RingDataManager
	{
		//const
		/// <summary>
		/// The number of size configurations.
		/// </summary>
		public const int NUM_SIZE_CONFIG = 1;

		//data
		/// <summary>
		/// The _dyn user master.
		/// </summary>
		public Master _dynUserMaster;
		/// <summary>
		/// The _dyn user profiles.
		/// </summary>
		public RingUserProfile[] _dynUserProfiles;

		/// <summary>
		/// Gets the user master.
		/// </summary>
		/// <value>
		/// The user master.
		/// </value>
		internal Master UserMaster
		{
			get{ return _dynUserMaster;}
		}

		/// <summary>
		/// Gets the user profiles.
		/// </summary>
		/// <value>
		/// The user profiles.
		/// </value>
		internal RingUserProfile[] UserProfiles
		{
			get{ return _dynUserProfiles;}
		}

		/// <summary>
		/// Gets the selected user profile.
		/// </summary>
		/// <value>
		/// The selected user profile.
		/// </value>
		internal RingUserProfile SelectedUserProfile
		{
			// Requires game data to be loaded and SelectedUserIndex to lie between 0 and
			// NUM_SIZE_CONFIG - 1, or this throws. With NUM_SIZE_CONFIG at 1, the only valid index
			// is 0.
			get{ return _dynUserProfiles[_dynUserMaster.SelectedUserIndex];}
		}

		/// <summary>
		/// Gets or sets the index of the selected user profile.
		/// </summary>
		/// <value>
		/// The index of the selected user profile.
		/// </value>
		internal int SelectedUserProfileIndex
		{
			get{ return _dynUserMaster.SelectedUserIndex;}
			set{ _dynUserMaster.SelectedUserIndex = value;}
		}

		/// <summary>
		/// Loads the complete game data.
		/// </summary>
		internal void LoadCompleteGameData()
		{
			DoLoadGameData ();
		}

		/// <summary>
		/// Does the load game data.
		/// </summary>
		void DoLoadGameData()
		{
			Serializer ser = new Serializer ();

			_dynUserMaster = ser.DeserializeGameMaster ();
			Debug.Log (string.Format ("RingDataManager.DoLoadGameData(): userMaster={0}", _dynUserMaster));

			// There is one profile per size configuration. Profile slots are read 1-based (i + 1),
			// while the array is 0-based.
			_dynUserProfiles = new RingUserProfile[NUM_SIZE_CONFIG];
			string guid =  Framework.Instance.ConfigAgent.InstallationGUID;
			for (int i = 0, iMax = NUM_SIZE_CONFIG; i < iMax; ++i) {
				_dynUserProfiles[i] = ser.DeserializeUserProfile<RingUserProfile> (i + 1);
				// Every profile gets this installation's GUID on load, replacing whatever was
				// deserialized.
				_dynUserProfiles [i].GUID = guid;

				// Only the history length is known at this point. Each entry becomes an empty
				// proxy with all flags false, so nothing counts as dirty, saved or loaded until
				// later code changes it. A length of zero or less leaves PlayHistory as
				// deserialized.
				int swapItemLength = _dynUserProfiles [i].HistoryFileLength;
				if (swapItemLength > 0) {
					_dynUserProfiles [i].PlayHistory = new IPlayHistoryItem[swapItemLength];
					for (int j = 0, jMax = swapItemLength; j < jMax; ++j) {
						_dynUserProfiles [i].PlayHistory [j] = new RingPlayHistoryItemProxy ();
						RingPlayHistoryItemProxy proxy = (RingPlayHistoryItemProxy)_dynUserProfiles [i].PlayHistory [j];
						proxy.IsDirty = false;
						proxy.IsComplete = false;
						proxy.IsSaved = false;
						proxy.IsLoaded = false;
					} //for j
				}

				if (DebugHelper.IsDebug) {
					Debug.Log (string.Format ("RingDataManager.DoLoadGameData(): userProfile={0}", _dynUserProfiles [i]));
				}
			} //for i
		} //fcn	

		/// <summary>
		/// Saves the complete game data.
		/// </summary>
		internal void SaveCompleteGameData()
		{
			DoSaveGameData (true, false);
		}	
		/// <summary>
		/// Saves the shallow game data.
		/// </summary>
		internal void SaveShallowGameData()
		{
			DoSaveGameData (false, false);
		}
		/// <summary>
		/// Saves the complete current user.
		/// </summary>
		internal void SaveCompleteCurrentUser()
		{
			DoSaveGameData (true, true);
		}
		/// <summary>
		/// Saves the shallow current user.
		/// </summary>
		internal void SaveShallowCurrentUser()
		{
			DoSaveGameData (false, true);
		}

		/// <summary>
		/// Does the save game data.
		/// </summary>
		/// <param name='includeHistory'>
		/// If set to <c>true</c> include history.
		/// </param>
		/// <param name='isSelectedUserOnly'>
		/// If set to <c>true</c> is selected user only.
		/// </param>
		internal void DoSaveGameData(bool includeHistory, bool isSelectedUserOnly)
		{
			// The master is written on every save path, before any profile.
			Debug.Log (string.Format ("RingDataManager.DoSaveGameData(): userMaster={0}", _dynUserMaster));
			Serializer ser = new Serializer ();
			ser.SerializeGameMaster (_dynUserMaster);

			if (isSelectedUserOnly) {
				if (includeHistory) {
					Debug.Log ("DoSaveGameData() - PlayHistoryCount: " + SelectedUserProfile.PlayHistoryCount);
					for (int i = 0, iMax = SelectedUserProfile.PlayHistoryCount; i < iMax; ++i) {
						RingPlayHistoryItemProxy item = (RingPlayHistoryItemProxy)SelectedUserProfile.PlayHistory [i];
						// Null entries are logged and skipped, and the loop goes on with the rest.
						if (item == null) {
							Debug.LogError ("DoSaveGameData() - null PlayHistoryItemProxy - index: " + i);
						} else {
							if (item.IsDirty) {
								Debug.Log ("DoSaveGameData() - item.IsDirty - index: " + i);
								// The report is swapped for its compressed Base64 form only while
								// serializing and is restored below, so the in-memory item keeps
								// plain JSON afterwards. CompressedJsonbyteLength receives the
								// uncompressed length reported by Compress.
								string json_bak = item.ReportJSON;
								Serializer saved;
								if (!string.IsNullOrEmpty (item.ReportJSON)) {
									Compression cmp = new Compression ();
									int uncompressedLength = 0;
									byte[] cmpArray = cmp.Compress (item.ReportJSON, out uncompressedLength);
									string compObj = System.Convert.ToBase64String (cmpArray);
									item.ReportJSON = compObj;
									item.CompressedJsonbyteLength = uncompressedLength;
									item.IsJsonCompressed = true;
								}

								// Loaded items are rewritten at index i from their HistoryItem,
								// and saved items from the proxy itself. Any other item is
								// appended as new and is marked saved only when the serializer
								// returns non-null.
								if (item.IsLoaded) {
									Debug.Log ("DoSaveGameData() - item.IsLoaded - index: " + i);
									saved = ser.SerializeOldPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (SelectedUserProfile, item.HistoryItem, i);
								} else if (item.IsSaved) {
									Debug.Log ("DoSaveGameData() - item.IsSaved - index: " + i);
									saved = ser.SerializeOldPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (SelectedUserProfile, (RingPlayHistoryItem)item, i);
								} else {
									Debug.Log ("DoSaveGameData() - new item - index: " + i);
									saved = ser.SerializeNewPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (SelectedUserProfile, (RingPlayHistoryItem)item);
									Debug.Log ("The follow item will be saved: " + item.ReportJSON);
									item.IsSaved = saved != null;
								} //if
								item.ReportJSON = json_bak;
								item.IsJsonCompressed = false;
								// A null result leaves the item dirty, so the next save tries it
								// again.
								item.IsDirty = saved == null;
							} //if item.IsDirty
						} //if item != null
					} //for i
				} //if includeHistory

				// The profile is written after its history items, and is written even when
				// includeHistory is false.
				ser.SerializeUserProfile<RingUserProfile> (SelectedUserProfile);
			} else {
				// Each profile goes through the same per-item steps as the selected-user branch,
				// so a change to one branch needs the same change in the other.
				for (int j = 0, jMax = NUM_SIZE_CONFIG; j < jMax; ++j) {
					if (includeHistory) {
						for (int i = 0, iMax = _dynUserProfiles [j].PlayHistoryCount; i < iMax; ++i) {
							RingPlayHistoryItemProxy item = (RingPlayHistoryItemProxy)_dynUserProfiles [j].PlayHistory [i];
							if (item == null) {
								Debug.LogError ("DoSaveGameData() - null PlayHistoryItemProxy - index: " + i);
							} else {
								if (item.IsDirty) {
									Debug.Log ("DoSaveGameData() - item.IsDirty - index: " + i);
									string json_bak = item.ReportJSON;
									Serializer saved;
									if (!string.IsNullOrEmpty (item.ReportJSON)) {
										Compression cmp = new Compression ();
										int uncompressedLength = 0;
										byte[] cmpArray = cmp.Compress (item.ReportJSON, out uncompressedLength);
										string compObj = System.Convert.ToBase64String (cmpArray);
										item.ReportJSON = compObj;
										item.CompressedJsonbyteLength = uncompressedLength;
										item.IsJsonCompressed = true;
									}

									if (item.IsLoaded) {
										Debug.Log ("DoSaveGameData() - item.IsLoaded - index: " + i);
										saved = ser.SerializeOldPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (_dynUserProfiles [j], item.HistoryItem, i);
									} else if (item.IsSaved) {
										Debug.Log ("DoSaveGameData() - item.IsSaved - index: " + i);
										saved = ser.SerializeOldPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (_dynUserProfiles [j], (RingPlayHistoryItem)item, i);
									} else {
										Debug.Log ("DoSaveGameData() - new item - index: " + i);
										saved = ser.SerializeNewPlayHistoryItem<RingUserProfile, RingPlayHistoryItem> (_dynUserProfiles [j], (RingPlayHistoryItem)item);
										Debug.Log ("The follow item will be saved: " + item.ReportJSON);
										item.IsSaved = saved != null;
									} //if
									item.ReportJSON = json_bak;
									item.IsJsonCompressed = false;
									item.IsDirty = saved == null;
								} //if item.IsDirty
							} //if item != null
						} //for i
					} //if includeHistory
					ser.SerializeUserProfile<RingUserProfile> (_dynUserProfiles [j]);
				} //for j
			} //if
		} //fcn
	} //cls
} //ns
