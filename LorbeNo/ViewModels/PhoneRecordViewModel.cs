/*
 * Turns one call-log record into display values. The constructor works out the shown number, city,
 * call type, image and date. When the log kept no name and the number is not hidden, it also
 * starts a directory lookup that later sets CallerName on the main thread. RetrieveRecordInfo is
 * not run by the constructor; a caller awaits it to fill SearchItems and choose which panel is
 * visible. Each lookup opens and disposes its own unit of work.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LorbeNo.Helpers;
using LorbeNo.Models;
using LorbeNo.Services;
using Microsoft.EntityFrameworkCore;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>One call of the call log, and what the directory knows of its number.</summary>
    public class PhoneRecordViewModel : BaseViewModel
    {
        private string callerName;
        private bool isSearchRunning;
        private bool isRecordInfoVisible;
        private bool isCheckPhoneVisible;

        public PhoneRecord PhoneRecord { get; }

        /// <summary>The contact's name the call log keeps, else the number's current owner in the directory.</summary>
        public string CallerName
        {
            get => callerName;
            private set
            {
                // SetProperty returns true only when the value really changed, so HasCallerName is
                // announced only then; assigning the same name twice raises nothing.
                if (SetProperty(ref callerName, value))
                    OnPropertyChanged(nameof(HasCallerName));
            }
        }

        public bool HasCallerName => !string.IsNullOrEmpty(CallerName);
        public string DialedNumber { get; }
        public bool HasDialedNumber => !string.IsNullOrEmpty(DialedNumber);
        public string CityName { get; }
        public string CallTypeName { get; }
        public ImageSource CallTypeImage { get; }
        public string CallDate { get; }
        public ObservableCollection<SearchItemViewModel> SearchItems { get; } = new ObservableCollection<SearchItemViewModel>();
        public bool IsSearchRunning { get => isSearchRunning; private set => SetProperty(ref isSearchRunning, value); }
        public bool IsRecordInfoVisible { get => isRecordInfoVisible; private set => SetProperty(ref isRecordInfoVisible, value); }
        public bool IsCheckPhoneVisible { get => isCheckPhoneVisible; private set => SetProperty(ref isCheckPhoneVisible, value); }
        public bool IsDefaultPhoneDialer { get; }
        public ICommand MakeACallCommand { get; }

        public PhoneRecordViewModel(PhoneRecord phoneRecord)
        {
            PhoneRecord = phoneRecord;
            // A null or empty number counts as hidden: it shows Resource.HiddenNumber and never
            // starts a directory lookup.
            var hidden = string.IsNullOrEmpty(phoneRecord.PhoneNumber);
            DialedNumber = hidden ? Resource.HiddenNumber : phoneRecord.PhoneNumber;
            var cityName = CityNumbersDictionary.GetCityName(phoneRecord.PhoneNumber);
            // GetCityName gives a resource key, not text; a null key gives an empty city instead
            // of a lookup.
            CityName = cityName == null ? string.Empty : Resource.ResourceManager.GetString(cityName);
            // The resource key and the image file name are both built from CallType's string form,
            // so each call type needs a matching resource and a matching png.
            CallTypeName = Resource.ResourceManager.GetString("CallTypeKey" + phoneRecord.CallType);
            CallTypeImage = ImageSource.FromFile("call_type" + phoneRecord.CallType + ".png");
            CallDate = FormatDate(phoneRecord.Date.ToDateTimeFromUnixEpoch());
            // Read once here; a later change of the default dialer is not reflected until a new
            // view model is built.
            IsDefaultPhoneDialer = DependencyService.Get<IPermissionService>().IsDefaultPhoneApp();
            MakeACallCommand = new Command(() => DependencyService.Get<IStartCallService>().StartCall(phoneRecord.PhoneNumber));

            CallerName = phoneRecord.CachedName;
            // The task is discarded, so the constructor returns at once and the name arrives later
            // through the CallerName setter.
            if (!HasCallerName && !hidden)
                _ = FindCallerNameInDirectory();
        }

        /// <summary>Fills SearchItems with the organizations that own the number now.</summary>
        public async Task RetrieveRecordInfo()
        {
            IsSearchRunning = true;
            using (var unitOfWork = DbHelper.CreateUnitOfWork())
            {
                // ToListAsync reads every row before the unit of work is disposed at the end of
                // the using block.
                var unions = await unitOfWork.SearchRepository.GetPhoneOrganizationUnionByNumber(PhoneRecord.PhoneNumber).ToListAsync();
                // Rows are appended to whatever SearchItems already holds.
                foreach (var union in unions)
                    SearchItems.Add(new SearchItemViewModel(union));
            }
            IsSearchRunning = false;
            // After a search exactly one panel is visible: record info when at least one
            // organization was found, otherwise the offer to check the phone.
            IsRecordInfoVisible = SearchItems.Count > 0;
            IsCheckPhoneVisible = !IsRecordInfoVisible;
        }

        private async Task FindCallerNameInDirectory()
        {
            using (var unitOfWork = DbHelper.CreateUnitOfWork())
            {
                var name = await unitOfWork.SearchRepository.GetOrganizationNameByNumberAsync(PhoneRecord.PhoneNumber);
                // CallerName raises bound change notifications, and the await may resume off the
                // main thread, so the assignment is posted there; a null name keeps HasCallerName
                // false.
                Device.BeginInvokeOnMainThread(() => CallerName = name);
            }
        }

        /// <summary>Today's and yesterday's calls by the word and the time, older ones by the date and time.</summary>
        private static string FormatDate(DateTime date)
        {
            // A call at 14:05 today gives TodayText plus the culture's short time ("t"); one from
            // two days ago gets the general short date and time ("g").
            if (date.Date == DateTime.Today)
                return Resource.TodayText + " " + date.ToString("t");
            if (date.Date == DateTime.Today.AddDays(-1))
                return Resource.YesterdayText + " " + date.ToString("t");
            return date.ToString("g");
        }
    }
}
