using System.Collections.ObjectModel;
using System.Windows.Input;
using LorbeNo.Models;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>One call of the call log, and what the directory knows of its number.</summary>
    public class PhoneRecordViewModel : BaseViewModel
    {
        public PhoneRecord PhoneRecord { get; }
        public string CallerName { get; }
        public bool HasCallerName => !string.IsNullOrEmpty(CallerName);
        public string DialedNumber { get; }
        public bool HasDialedNumber => !string.IsNullOrEmpty(DialedNumber);
        public string CityName { get; }
        public string CallTypeName { get; }
        public ImageSource CallTypeImage { get; }
        public string CallDate { get; }
        public ObservableCollection<SearchItemViewModel> SearchItems { get; } = new ObservableCollection<SearchItemViewModel>();
        public bool IsSearchRunning { get; }
        public bool IsRecordInfoVisible { get; }
        public bool IsCheckPhoneVisible { get; }
        public bool IsDefaultPhoneDialer { get; }
        public ICommand MakeACallCommand { get; }

        public PhoneRecordViewModel(PhoneRecord phoneRecord)
        {
            PhoneRecord = phoneRecord;
            CallerName = phoneRecord.CachedName;
            DialedNumber = phoneRecord.PhoneNumber;
        }

        public void RetrieveRecordInfo()
        {
        }
    }
}
