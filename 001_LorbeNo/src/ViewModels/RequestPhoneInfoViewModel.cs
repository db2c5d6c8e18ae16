using System.Windows.Input;
using PhoneDetectorCommon.Models;

namespace LorbeNo.ViewModels
{
    /// <summary>The form that asks the server to check a number.</summary>
    public class RequestPhoneInfoViewModel : BaseViewModel
    {
        public string PhoneNumber { get; set; }
        public string AdditionalInfo { get; set; }
        public string Message { get; }
        public bool IsSending { get; }
        public bool NotSending => !IsSending;
        public bool IsInternetEnabled { get; }
        public ICommand SendCommand { get; }

        public RequestPhoneInfoViewModel(RequestPhoneInfo phoneInfo)
        {
            PhoneNumber = phoneInfo?.PhoneNumber;
            AdditionalInfo = phoneInfo?.AdditionalInfo;
        }
    }
}
