namespace PhoneDetectorCommon.Models
{
    /// <summary>A request to check a number, as the app sends it to the server.</summary>
    public class RequestPhoneInfo
    {
        public string PhoneNumber { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
