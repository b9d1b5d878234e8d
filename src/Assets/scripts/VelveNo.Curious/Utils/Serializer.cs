/*
 * Persists game data under Application.persistentDataPath with BinaryFormatter. The master and the
 * user profiles go to "dat" plus an index, a profile's whole play history to "datx" plus its
 * index, and feedback to "datfb". Every file starts with the header string "TALVEFEN". Single
 * history items are stored one per file under "history<profile>/<dir>/<slot><flags>", and the flag
 * letters mirror the item's state so GetPlayHistoryItemIndexes can filter by file name alone.
 * Reads retry with MONO_REFLECTION_SERIALIZER set to "no" after "yes" fails, and callers turn a
 * null result into a default. The writers return this for chaining, but the history item writers
 * return null when the write fails.
 */
#define debug
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using TALVEFEN;

namespace VelveNo.Curious.Utils
{
    public class Serializer
    {
        private static string PATH_PREFIX_USER_PROFILE = Application.persistentDataPath + "/dat";
        private static string PATH_PREFIX_PLAY_HISTORY = Application.persistentDataPath + "/datx";
        private static string PATH_PREFIX_FEEDBACK = Application.persistentDataPath + "/datfb";

        private static string DIRECTORY_PLAY_HISTORY = Application.persistentDataPath + "/history";

        /// <summary>
        /// Positions within the three-letter flag suffix: upload, submitting, submitted.
        /// </summary>
        private static int IS_UPLOADED_FLAG_INDEX = 0;
        private static int IS_SUBMITTING_FLAG_INDEX = 1;
        private static int IS_SUBMITTED_FLAG_INDEX = 2;

        // char representing flag is true
        private static char IS_UPLOADED_FLAG_CHAR = 'u';
        private static char IS_SUBMITTING_FLAG_CHAR = 's';
        private static char IS_SUBMITTED_FLAG_CHAR = 'd';

        // char representing flag is false
        private static char NEGATIVE_FLAG_CHAR = 'n';

        // For HistoryItem separation
        private static int DIR_MAX_LENGTH = 10000;
        /// <summary>
        /// Items per directory; with 10000 directories the history holds at most 10000 * 100 =
        /// 1,000,000 items.
        /// </summary>
        private static int FILE_MAX_LENGTH = 100;

        /// <summary>
        /// Returns a fresh profile with the given index and a history count of zero;
        /// DeserializeUserProfile falls back to it when no profile file can be read.
        /// </summary>
        public T Instantiate<T>(int id) where T : IUserProfile, new()
        {
            T userProfile = new T();
            userProfile.ProfileIndex = id;
            userProfile.HistoryFileLength = 0;
            return userProfile;
        }

        internal Serializer SerializeGameMaster(Master master)
        {
            string filename = PATH_PREFIX_USER_PROFILE + "0";

            Debug.Log("Serializer.SerializeGameMaster(): filename=[" + filename + "], master=[" + master + "]");

            DoSerialize("Serializer.SerializeGameMaster()", filename, master);
            return this;
        }

        /// <summary>
        /// The file name is the prefix plus ProfileIndex; for example, index 3 gives
        /// persistentDataPath + "/dat3".
        /// </summary>
        internal Serializer SerializeUserProfile<T>(T profile) where T : IUserProfile
        {
            string filename = PATH_PREFIX_USER_PROFILE + profile.ProfileIndex;

            Debug.Log("Serializer.SerializeUserProfile(): filename=[" + filename + "], profile=[" + profile + "]");

            DoSerialize("Serializer.SerializeUserProfile()", filename, profile);
            return this;
        }

        /// <summary>
        /// Stores the whole PlayHistory array in one file, apart from the per-item files written by
        /// SerializeNewPlayHistoryItem.
        /// </summary>
        internal Serializer SerializePlayHistory<T>(T profile) where T : IUserProfile
        {
            string filename = PATH_PREFIX_PLAY_HISTORY + profile.ProfileIndex;

            Debug.Log("Serializer.SerializePlayHistory(): filename=[" + filename + "]");
            DebugLog("Serializer.SerializePlayHistory()", profile);

            DoSerialize("Serializer.SerializePlayHistory()", filename, profile.PlayHistory);
            return this;
        }

        internal Serializer SerializeNewPlayHistoryItem<T, U>(T profile, U item) where T : IUserProfile where U : IPlayHistoryItem
        {
            // The current count becomes the new item's index, so items are numbered 0, 1, 2 in the
            // order they are saved.
            int oldCount = profile.HistoryFileLength;
            // At 1,000,000 items the history is full: nothing is written, an error is logged, and
            // this is still returned rather than null.
            if(oldCount < DIR_MAX_LENGTH * FILE_MAX_LENGTH)
            {
                // e.g. 1234 = "012" + "034"
                string dirIndex = (string.Empty + oldCount / FILE_MAX_LENGTH).PadLeft(3, '0');
                string filenameIndex = (string.Empty + oldCount % FILE_MAX_LENGTH).PadLeft(3, '0');
                // No separator follows the profile index, so profile 2 and item 1234 give
                // ".../history2/012" and the file "034" plus flags. PadLeft only widens, so
                // indexes of 100000 and above give four-digit directory names.
                string directory = DIRECTORY_PLAY_HISTORY + profile.ProfileIndex + Path.DirectorySeparatorChar + dirIndex;
                if(!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                else
                {
                    // Any file that already starts with this slot number gets a "duplicate_"
                    // prefix and a timestamp, which takes it out of the slot's pattern, so later
                    // scans see only the new file.
                    string[] oldFiles = Directory.GetFiles(directory, filenameIndex + "*");
                    if(oldFiles != null && oldFiles.Length > 0)
                    {
                        Debug.LogError("New PlayHistoryItem should not exist, duplicate will be created.");
                        for(int i = 0, imax = oldFiles.Length; i < imax; i++)
                        {
                            string fileName = Path.GetFileName(oldFiles[i]);
                            File.Move(oldFiles[i], directory + Path.DirectorySeparatorChar + "duplicate_" + fileName + GetCurrentTimestamp());
                        }
                    }
                }
                // New PlayHistoryItem
                string flags = string.Empty;
                // Builds one letter per state, with 'n' for a false state: uploaded, not
                // submitting and submitted give "uns", so the file is named for example "034uns".
                if(item.IsUploaded)
                {
                    flags += IS_UPLOADED_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                if(item.IsSubmitting)
                {
                    flags += IS_SUBMITTING_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                if(item.IsSubmitted)
                {
                    flags += IS_SUBMITTED_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                filenameIndex += flags;
                string filename = directory + Path.DirectorySeparatorChar + filenameIndex;

                Debug.Log("Serializer.SerializeNewPlayHistoryItem(): filename=[" + filename + "]");

                if(!DoSerializeWithIndex("Serializer.SerializeNewPlayHistoryItem()", filename, item, oldCount))
                {
                    return null;	// not written nor counted: the caller keeps the item to save again
                }
                // The count grows only after a successful write, so a failed save leaves the slot
                // free for the retry.
                profile.HistoryFileLength = profile.HistoryFileLength + 1;
            }
            else
            {
                Debug.LogError("History Directory Full");
            }
            return this;
        }

        /// <summary>
        /// Rewrites the item at index in place, renaming its file when the flags change. Indexes
        /// outside 0 to HistoryFileLength - 1 write nothing and still return this.
        /// </summary>
        internal Serializer SerializeOldPlayHistoryItem<T, U>(T profile, U item, int index) where T : IUserProfile where U : IPlayHistoryItem
        {
            int historyFileLength = profile.HistoryFileLength;

            if(index < historyFileLength && index >= 0)
            {
                // e.g. 1234 = "012" + "034"
                string dirIndex = (string.Empty + index / FILE_MAX_LENGTH).PadLeft(3, '0');
                string filenameIndex = (string.Empty + index % FILE_MAX_LENGTH).PadLeft(3, '0');
                string directory = DIRECTORY_PLAY_HISTORY + profile.ProfileIndex + Path.DirectorySeparatorChar + dirIndex;

                // A missing directory is recreated and the item is written anyway, restoring the
                // slot.
                if(!Directory.Exists(directory))
                {
                    Debug.LogError("Old History Directory " + dirIndex + " is missing");
                    Directory.CreateDirectory(directory);
                }

                // History integrity check
                bool duplicationFlag = false;
                bool missingFlag = false;
                string[] oldFiles = Directory.GetFiles(directory, filenameIndex + "*");
                // The first match is kept as the current file; every other match is moved aside as
                // a duplicate.
                if(oldFiles.Length > 1)
                {
                    Debug.LogError("item duplicate:");
                    for (int i = 1, imax = oldFiles.Length; i < imax; i++)
                    {
                        Debug.LogError(oldFiles[i]);
                        string fileName = Path.GetFileName(oldFiles[i]);
                        File.Move(oldFiles[i], directory + Path.DirectorySeparatorChar + "duplicate_" + fileName + GetCurrentTimestamp());
                    }
                    duplicationFlag = true;
                }
                // When no file exists, the new one is still written and nothing is deleted.
                if(oldFiles == null || oldFiles.Length == 0)
                {
                    Debug.LogError("Old History File " + filenameIndex + " is missing");
                    missingFlag = true;
                }

                // serialize old Item
                string flags = string.Empty;
                if (item.IsUploaded)
                {
                    flags += IS_UPLOADED_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                if (item.IsSubmitting)
                {
                    flags += IS_SUBMITTING_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                if (item.IsSubmitted)
                {
                    flags += IS_SUBMITTED_FLAG_CHAR;
                }
                else
                {
                    flags += NEGATIVE_FLAG_CHAR;
                }
                string nextFilename = directory + Path.DirectorySeparatorChar + filenameIndex + flags;
                // Writing to a timestamped name first leaves the old file intact until the new
                // contents are on disk. The temporary name also starts with the slot number, so it
                // matches the slot pattern until it is moved.
                string tempFilename = directory + Path.DirectorySeparatorChar + filenameIndex + GetCurrentTimestamp();

                Debug.Log("Serializer.SerializeOldPlayHistoryItem(): filename=[" + tempFilename + "]");

                if(!DoSerializeWithIndex("Serializer.SerializeOldPlayHistoryItem()", tempFilename, item, index))
                {
                    // After a failed write the partial temporary file is removed and the old file
                    // is left as it was.
                    File.Delete(tempFilename);
                    return null;	// the old file stays: the caller keeps the item to save again
                }
                if(!missingFlag)
                {
                    // Deleting comes before the move because File.Move fails when the target
                    // exists, and the new name equals the old one whenever the flags are
                    // unchanged.
                    File.Delete(oldFiles[0]);
                    Debug.Log("Serializer.SerializeOldPlayHistoryItem(): File.Delete - " + oldFiles[0]);
                }
                File.Move(tempFilename, nextFilename);
                Debug.Log("Serializer.SerializeOldPlayHistoryItem(): File.Move - From " + tempFilename + " To " + nextFilename);

            }
            return this;
        }

        internal Serializer SerializeFeedback(FeedbackItem[] feedback)
        {
            // The feedback path has no index, so each call replaces the whole saved list.
            string filename = PATH_PREFIX_FEEDBACK;

            Debug.Log("Serializer.SerializeFeedback(): filename=[" + filename + "]");
            DoSerialize("Serializer.SerializeFeedback()", filename, feedback);
            return this;
        }


        internal Master DeserializeGameMaster()
        {
            // A missing or unreadable file yields a new Master instead of null.
            Master master = (Master)DoDeserialize("Serializer.DeserializeGameMaster()", PATH_PREFIX_USER_PROFILE + "0");
            if (master == null)
            {
                master = new Master();
            }

            Debug.Log("Serializer.DeserializeGameMaster(): master=" + master);
            return master;
        }

        internal T DeserializeUserProfile<T>(int id) where T : IUserProfile, new()
        {
            T userProfile = (T)DoDeserialize("Serializer.DeserializeUserProfile()", PATH_PREFIX_USER_PROFILE + id);

            if (userProfile == null)
            {
                userProfile = Instantiate<T>(id);
            }

            DebugLog("Serializer.DeserializeUserProfile()", userProfile);
            return userProfile;
        }

        /// <summary>
        /// Sets profile.PlayHistory to the saved array, or to an empty array when none can be read,
        /// and returns the same profile.
        /// </summary>
        internal T DeserializePlayHistory<T>(T profile) where T : IUserProfile
        {
            IPlayHistoryItem[] playHistory  = (IPlayHistoryItem[])DoDeserialize("Serializer.DeserializePlayHistory()", PATH_PREFIX_PLAY_HISTORY + profile.ProfileIndex);
            profile.PlayHistory = (playHistory == null) ? new IPlayHistoryItem[0] : playHistory;
            DebugLog("Serializer.DeserializePlayHistory()", profile);
            return profile;
        }

        /// <summary>
        /// Reads the item at index without checking it against HistoryFileLength. The directory
        /// must exist, because Directory.GetFiles throws otherwise. Duplicate matches are moved
        /// aside as in SerializeOldPlayHistoryItem, and a missing slot gives default(U).
        /// </summary>
        internal U DeserializePlayHistoryItem<T, U>(T profile, int index) where T : IUserProfile where U : IPlayHistoryItem
        {
            // e.g. 1234 = "012" + "034"
            string dirIndex = (string.Empty + index / FILE_MAX_LENGTH).PadLeft(3, '0');
            string filenameIndex = (string.Empty + index % FILE_MAX_LENGTH).PadLeft(3, '0');
            string directory = DIRECTORY_PLAY_HISTORY + profile.ProfileIndex + Path.DirectorySeparatorChar + dirIndex;

            // History duplication check
            string[] oldFiles = Directory.GetFiles(directory, filenameIndex + "*");
            if (oldFiles.Length > 1)
            {
                Debug.LogError("item duplicate:");
                for (int i = 1, imax = oldFiles.Length; i < imax; i++)
                {
                    Debug.LogError(oldFiles[i]);
                    string fileName = Path.GetFileName(oldFiles[i]);
                    File.Move(oldFiles[i], directory + Path.DirectorySeparatorChar + "duplicate_" + fileName + GetCurrentTimestamp());
                }
            }

            if (oldFiles == null || oldFiles.Length == 0)
            {
                Debug.LogError("Old History File " + filenameIndex + " is missing");
                return default(U);
            }

            string deleteFilename = oldFiles[0];
            int valueIndex = -1;
            // valueIndex receives the index stored inside the file, or -1 when the read failed; it
            // is only logged, never compared with index.
            U item = (U)DoDeserializeWithIndex("Serializer.DeserializePlayHistoryItem()", deleteFilename, out valueIndex);
            Debug.Log("Serializer.DeserializePlayHistoryItem() - Deserialize item " + valueIndex);

            DebugLog("Serializer.DeserializePlayHistoryItem()", profile);
            return item;
        }

        internal FeedbackItem[] DeserializeFeedback()
        {
            // Unlike the other readers this one returns null when nothing is saved, so callers
            // must handle a null array.
            FeedbackItem[] feedback = (FeedbackItem[])DoDeserialize("Serializer.DeserializeFeedback()", PATH_PREFIX_FEEDBACK);
            if (feedback == null)
            {
                Debug.Log("Serializer.DeserializeFeedback: no saved feedback found");
            }
            else
            {
                for (int i = 0; i < feedback.Length; i++)
                {
                    Debug.Log("Serializer.DeserializeFeedback: item[" + i + "] = " + feedback[i]);
                }
            }
            return feedback;
        }


        /// <summary>
        /// Returns, in ascending order, every index whose file name meets any requested condition:
        /// 'n' in the upload position, 's' in the submitting position, or 'n' in the submitted
        /// position. An item that meets two conditions still appears once. Missing slots are logged
        /// and skipped.
        /// </summary>
        internal List<int> GetPlayHistoryItemIndexes<T>(T profile, bool notUploaded, bool isSubmitting, bool notSubmitted) where T : IUserProfile
        {
            List<int> indexes = new List<int>();

            int profileIndex = profile.ProfileIndex;
            for(int i = 0, imax = profile.HistoryFileLength; i < imax; i++)
            {
                // e.g. 1234 = "012" + "034"
                string dirIndex = (string.Empty + i / FILE_MAX_LENGTH).PadLeft(3, '0');
                string filenameIndex = (string.Empty + i % FILE_MAX_LENGTH).PadLeft(3, '0');
                string directory = DIRECTORY_PLAY_HISTORY + profileIndex + Path.DirectorySeparatorChar + dirIndex;

                // History integrity check
                string[] oldFiles = Directory.GetFiles(directory, filenameIndex + "*");
                if (oldFiles.Length > 1)
                {
                    Debug.LogError("item duplicate:");
                    for (int j = 1, jmax = oldFiles.Length; j < jmax; j++)
                    {
                        Debug.LogError(oldFiles[j]);
                        string fileName = Path.GetFileName(oldFiles[j]);
                        File.Move(oldFiles[j], directory + Path.DirectorySeparatorChar + "duplicate_" + fileName + GetCurrentTimestamp());
                    }
                }
                if (oldFiles == null || oldFiles.Length == 0)
                {
                    Debug.LogError("Old History File " + filenameIndex + " is missing");
                }
                else
                {
                    string fileName = Path.GetFileName(oldFiles[0]);
                    // filename e.g. "012usd"
                    int length = filenameIndex.Length;
                    // The suffix after the three-digit slot is the flag string; for example,
                    // "034uns" gives "uns".
                    string flags = fileName.Substring(length);
                    if(notUploaded && flags[IS_UPLOADED_FLAG_INDEX] == NEGATIVE_FLAG_CHAR && !indexes.Contains(i))
                    {
                        indexes.Add(i);
                    }
                    if(isSubmitting && flags[IS_SUBMITTING_FLAG_INDEX] == IS_SUBMITTING_FLAG_CHAR && !indexes.Contains(i))
                    {
                        indexes.Add(i);
                    }
                    if(notSubmitted && flags[IS_SUBMITTED_FLAG_INDEX] == NEGATIVE_FLAG_CHAR && !indexes.Contains(i))
                    {
                        indexes.Add(i);
                    }
                }
            }

            return indexes;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. Exceptions are logged and swallowed, so
        /// callers cannot tell whether the write succeeded.
        /// </summary>
        private void DoSerialize(string method, string filename, object obj)
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(filename, FileMode.Create);

                BinaryFormatter bf = new BinaryFormatter();
                // Set before each Serialize call, and every write uses "yes".
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                bf.Serialize(fs, "TALVEFEN");

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                bf.Serialize(fs, obj);
            }
            catch (Exception e)
            {
                Debug.LogError(method + ": Exception " + e);
            }
            finally {
                fs = Close(method, fs);
            }
        }

        /// <summary>
        /// Returns null when the file is missing or when both read attempts fail.
        /// </summary>
        private object DoDeserialize(string method, string filename)
        {
            Debug.Log(method + ": filename=[" + filename + "]");
            if (!File.Exists(filename))
            {
                Debug.Log(method + ": file \"" + filename + "\" does not exist.");
                return null;
            }

            // A null result from the "yes" attempt, whatever its cause, triggers a second full
            // read with "no".
            object obj = TryToDoDeserialize(method, filename, true);
            if (obj == null)
            {
                obj = TryToDoDeserialize(method, filename, false);
            }
            return obj;
        }

        private object TryToDoDeserialize(string method, string filename, bool isMonoReflection)
        {
            Debug.Log(method + ": filename=[" + filename + "], isMonoReflection=[" + isMonoReflection + "]");
            FileStream fs = null;
            object obj = null;
            try
            {
                fs = File.Open(filename, FileMode.Open);
                BinaryFormatter bf = new BinaryFormatter();

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", isMonoReflection ? "yes" : "no");
                // The header is read and logged but never compared with the expected string.
                string version = (string)bf.Deserialize(fs);
                Debug.Log(method + ": version=[" + version + "]");
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", isMonoReflection ? "yes" : "no");
                obj = bf.Deserialize(fs);
            }
            catch (Exception e)
            {
                Debug.LogError(method + ": Exception " + e);
            }
            finally {
                fs = Close(method, fs);
            }
            return obj;
        }

        /// <summary>
        /// Same layout as DoSerialize, with the int index between header and object. It returns
        /// true only when all three writes finish, and the finally block closes the file before
        /// either result is returned.
        /// </summary>
        private bool DoSerializeWithIndex(string method, string filename, object obj, int index)
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(filename, FileMode.Create);

                BinaryFormatter bf = new BinaryFormatter();
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                bf.Serialize(fs, "TALVEFEN");

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                bf.Serialize(fs, index);

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                bf.Serialize(fs, obj);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(method + ": Exception " + e);
                return false;
            }
            finally {
                fs = Close(method, fs);
            }
        }

        private object DoDeserializeWithIndex(string method, string filename, out int index)
        {
            Debug.Log(method + ": filename=[" + filename + "]");
            if (!File.Exists(filename))
            {
                Debug.Log(method + ": file \"" + filename + "\" does not exist.");
                index = -1;
                return null;
            }

            object obj = TryToDoDeserializeWithIndex(method, filename, true, out index);
            if (obj == null)
            {
                obj = TryToDoDeserializeWithIndex(method, filename, false, out index);
            }
            return obj;
        }

        private object TryToDoDeserializeWithIndex(string method, string filename, bool isMonoReflection, out int index)
        {
            Debug.Log(method + ": filename=[" + filename + "], isMonoReflection=[" + isMonoReflection + "]");
            // Reset at the start, so a failed attempt reports -1 even if the previous attempt had
            // read a value.
            index = -1;
            FileStream fs = null;
            object obj = null;
            try
            {
                fs = File.Open(filename, FileMode.Open);
                BinaryFormatter bf = new BinaryFormatter();

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", isMonoReflection ? "yes" : "no");
                string version = (string)bf.Deserialize(fs);
                Debug.Log(method + ": version=[" + version + "]");

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", isMonoReflection ? "yes" : "no");
                // If reading the object fails after this point, index keeps the stored value while
                // null is returned.
                index = (int)bf.Deserialize(fs);
                Debug.Log(method + ": version=[" + version + "]");

                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", isMonoReflection ? "yes" : "no");
                obj = bf.Deserialize(fs);
            }
            catch (Exception e)
            {
                Debug.LogError(method + ": Exception " + e);
            }
            finally {
                fs = Close(method, fs);
            }

            return obj;
        }

        private void DebugLog<T>(string method, T profile) where T : IUserProfile
        {
            Debug.Log(method + ": profile=[" + profile + "]");
            // Logs at most the last four history entries: a count of 10 gives 9, 8, 7, 6; a count
            // of 2 gives 1 and 0, then i reaches -1 and the loop breaks.
            for (int i = profile.PlayHistoryCount - 1, imin = profile.PlayHistoryCount - 5; i > imin; i--)
            {
                if (i < 0)
                {
                    break;
                }
                Debug.Log(method + ": history[" + i + "]=[" + profile.PlayHistory[i] + "]");
            }
        }

        /// <summary>
        /// When File.Open threw, fs is null and the resulting exception is logged as a warning.
        /// Returning null lets callers clear their reference in the same assignment.
        /// </summary>
        private FileStream Close(string method, FileStream fs)
        {
            try
            {
                fs.Close();
            }
            catch (Exception e)
            {
                Debug.LogWarning(method + ": Exception " + e);
            }
            return null;
        }


        private string GetCurrentTimestamp()
        {
            // UTC time with a leading underscore and five fractional-second digits, appended to
            // duplicate and temporary file names.
            return DateTime.UtcNow.ToString("_yyyy-MM-dd-HH-mm-ss-fffff");
        }
    }

}
