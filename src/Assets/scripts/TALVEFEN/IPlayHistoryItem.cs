using System;

namespace TALVEFEN
{
    /// <summary>
    /// One played game; the flags are kept in its file name by Serializer.
    /// </summary>
    public interface IPlayHistoryItem : ICloneable
    {
        /// <summary>
        /// RingPlayHistoryItem keeps this flag in _isReportUploaded.
        /// </summary>
        bool IsUploaded { get; set; }
        bool IsSubmitting { get; set; }
        bool IsSubmitted { get; set; }
    }
}
