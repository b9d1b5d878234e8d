/*
 * Holds the installation-wide settings (the selected profile index and the music and sound
 * volumes) as a serializable record whose public fields back the matching properties.
 */
using System;

namespace TALVEFEN
{
    /// <summary>
    /// The installation's master record: the selected profile and the volumes.
    /// </summary>
    [Serializable]
    public class Master
    {
        public int _selectedUserIndex;
        /// <summary>
        /// Both volumes start at 1 on a new record, while the selected index starts at 0.
        /// </summary>
        public float _musicVolume = 1f;
        public float _soundVolume = 1f;

        public int SelectedUserIndex
        {
            get { return _selectedUserIndex; }
            set { _selectedUserIndex = value; }
        }

        public float MusicVolume
        {
            get { return _musicVolume; }
            set { _musicVolume = value; }
        }

        public float SoundVolume
        {
            get { return _soundVolume; }
            set { _soundVolume = value; }
        }

        public override string ToString()
        {
            // A new record prints as "Master[SelectedUserIndex=0, MusicVolume=1, SoundVolume=1]".
            return string.Format("Master[SelectedUserIndex={0}, MusicVolume={1}, SoundVolume={2}]", _selectedUserIndex, _musicVolume, _soundVolume);
        }
    }
}
