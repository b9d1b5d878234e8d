namespace TALVEFEN
{
    /// <summary>
    /// A player's saved profile, as Serializer stores it (the history items in their own files).
    /// </summary>
    public interface IUserProfile
    {
        int ProfileIndex { get; set; }
        int HistoryFileLength { get; set; }
        IPlayHistoryItem[] PlayHistory { get; set; }
        /// <summary>
        /// No setter, so this cannot be assigned alongside PlayHistory.
        /// </summary>
        int PlayHistoryCount { get; }
    }
}
