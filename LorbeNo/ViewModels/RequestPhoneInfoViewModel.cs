/*
 * Collects a number and optional notes, possibly prefilled from a RequestPhoneInfo, and posts them
 * as JSON to the server's requests endpoint when SendCommand runs. Message shows the outcome:
 * missing number, sent, server error, or no internet. IsSending and NotSending let the form
 * disable itself during the post.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using LorbeNo.Helpers;
using Newtonsoft.Json;
using PhoneDetectorCommon.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>The form that asks the server to check a number.</summary>
    public class RequestPhoneInfoViewModel : BaseViewModel
    {
        private string message;
        private bool isSending;

        public string PhoneNumber { get; set; }
        public string AdditionalInfo { get; set; }

        public string Message
        {
            get => message;
            private set => SetProperty(ref message, value);
        }

        public bool IsSending
        {
            get => isSending;
            private set
            {
                if (SetProperty(ref isSending, value))
                    OnPropertyChanged(nameof(NotSending));
            }
        }

        public bool NotSending => !IsSending;
        public bool IsInternetEnabled { get; }
        public ICommand SendCommand { get; }

        public RequestPhoneInfoViewModel(RequestPhoneInfo phoneInfo)
        {
            // A null phoneInfo leaves both fields null, so the form starts empty.
            PhoneNumber = phoneInfo?.PhoneNumber;
            AdditionalInfo = phoneInfo?.AdditionalInfo;
            // Connectivity is checked only here, to set the initial message; SendAsync does not
            // consult it.
            IsInternetEnabled = Connectivity.NetworkAccess == NetworkAccess.Internet;
            if (!IsInternetEnabled)
                Message = Resource.NoInternet;
            SendCommand = new Command(async () => await SendAsync());
        }

        private async Task SendAsync()
        {
            // A blank or whitespace-only number is rejected before IsSending is set, so the form
            // never looks busy for it.
            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                Message = Resource.PhoneNumberRequired;
                return;
            }
            IsSending = true;
            // Clears an earlier result so it is not shown while this send runs.
            Message = null;
            try
            {
                var json = JsonConvert.SerializeObject(new RequestPhoneInfo { PhoneNumber = PhoneNumber, AdditionalInfo = AdditionalInfo });
                // Only a success status counts as sent; any other status shows ServerError. The
                // response is disposed once its status is read.
                using (var response = await ServerHelper.Client.PostAsync(ServerHelper.Url("requests"), new StringContent(json, Encoding.UTF8, "application/json")))
                    Message = response.IsSuccessStatusCode ? Resource.Sent : Resource.ServerError;
            }
            catch (Exception)
            {
                // A command's failure has no caller to go to: the form shows it.
                Message = Resource.ServerError;
            }
            // Reached after both success and a caught failure, so the form is always re-enabled.
            IsSending = false;
        }
    }
}
