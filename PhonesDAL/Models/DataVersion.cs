namespace PhonesDAL.Models
{
    /// <summary>One version of the directory data; the highest VersionId is the current one.</summary>
    public class DataVersion
    {
        public int VersionId { get; set; }
    }
}
