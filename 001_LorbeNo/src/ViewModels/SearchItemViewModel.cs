using System.Windows.Input;
using LorbeNo.Views;
using PhonesDAL.Models;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>One organization that owns a number, as the search and the record page list it.</summary>
    public class SearchItemViewModel : BaseViewModel
    {
        public string OrganizationName { get; }
        public string PhoneNumber { get; }
        public string FormattedAddress { get; }
        public string MapUrl { get; }
        public string Website { get; }
        public string BusinessStatus { get; }
        public string WorkHoursMonday { get; }
        public string WorkHoursTuesday { get; }
        public string WorkHoursWednesday { get; }
        public string WorkHoursThursday { get; }
        public string WorkHoursFriday { get; }
        public string WorkHoursSaturday { get; }
        public string WorkHoursSunday { get; }
        public bool HasPhoneNumberHistory { get; }
        public bool HasOrganizationHistory { get; }
        public bool IsDefaultPhoneDialer { get; }
        public ICommand ShowPhoneHistoryCommand { get; }
        public ICommand ShowOrganizationHistoryCommand { get; }
        public ICommand MakeACallCommand { get; }
        public ICommand ShowPhoneOrganizationItemCommand { get; }

        public SearchItemViewModel(PhoneOrganizationUnion union)
        {
            OrganizationName = union.OrganizationName;
            PhoneNumber = union.PhoneNumber;
            FormattedAddress = union.FormattedAddress;
            MapUrl = union.MapUrl;
            Website = union.Website;
            ShowPhoneOrganizationItemCommand = new Command(() => PushPage(new SearchItemDetailPage(this)));
        }

        /// <summary>Opens the page in the tab that is shown.</summary>
        private static void PushPage(Page page)
        {
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage.Navigation.PushAsync(page);
        }
    }
}
