using System;

namespace LorbeNo.Models
{
    /// <summary>The server's answer about the newest database, and when it was asked.</summary>
    public class UpdateInfoCache
    {
        public int VersionId { get; set; }
        /// <summary>Size of the database file in bytes.</summary>
        public long FileSize { get; set; }
        public DateTime CheckDate { get; set; }
    }
}
