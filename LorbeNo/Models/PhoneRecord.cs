namespace LorbeNo.Models
{
    /// <summary>One call of the device's call log.</summary>
    public class PhoneRecord
    {
        public string PhoneNumber { get; set; }
        /// <summary>The contact's name the call log keeps, null when the number is no contact.</summary>
        public string CachedName { get; set; }
        /// <summary>The call log's type: 1 incoming, 2 outgoing, 3 missed, 5 rejected, 6 blocked.</summary>
        public int CallType { get; set; }
        /// <summary>Milliseconds since the Unix epoch.</summary>
        public long Date { get; set; }
        /// <summary>Seconds.</summary>
        public long Duration { get; set; }
    }
}
