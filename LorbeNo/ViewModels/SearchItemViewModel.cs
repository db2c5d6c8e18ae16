/*
 * Copies one PhoneOrganizationUnion row into display strings, translating the business status and
 * splitting opening hours into one line per weekday. It offers commands to call the number, open
 * the organization's detail page, or open a phone or organization history. The history flags and
 * lists are read from the directory only when asked, each through a short-lived unit of work from
 * Search. Every new page is pushed onto the navigation stack of whichever tab is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorbeNo.Extensions;
using LorbeNo.Helpers;
using LorbeNo.Services;
using LorbeNo.Views;
using PhonesDAL.Models;
using PhonesDAL.Repository;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>One organization that owns a number, as the search and the record page list it.</summary>
    public class SearchItemViewModel : BaseViewModel
    {
        private bool? hasPhoneNumberHistory;
        private bool? hasOrganizationHistory;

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
        /// <summary>Asked of the directory when the organization's page first reads it, not for every search row.</summary>
        public bool HasPhoneNumberHistory => hasPhoneNumberHistory ??= Search(r => r.HasPhoneNumberHistory(PhoneNumber));
        /// <summary>
        /// The ??= keeps the first answer, so later reads never query the directory again even if
        /// its data changes.
        /// </summary>
        public bool HasOrganizationHistory => hasOrganizationHistory ??= Search(r => r.HasOrganizationHistory(OrganizationName));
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
            // One TranslateExtension is reused for the status and for every weekday line; its Text
            // is overwritten before each ProvideValue.
            var translate = new TranslateExtension();
            if (!string.IsNullOrEmpty(union.BusinessStatus))
            {
                // A status with no resource is shown as it is stored.
                translate.Text = union.BusinessStatus;
                var status = (string)translate.ProvideValue(null);
                BusinessStatus = status == string.Empty ? union.BusinessStatus : status;
            }
            // A single line for the whole week goes to Monday's line.
            var days = WorkHoursConversion.SplitIntoWeekdays(union.OpeningHours) ?? new string[0];
            // Day(i) gives null for weekdays past the end of days. If SplitIntoWeekdays returns
            // one line, Monday gets it and Tuesday to Sunday stay null; a null result leaves all
            // seven null.
            string Day(int i) => i < days.Length ? WorkHoursConversion.Translate(translate, days[i]) : null;
            WorkHoursMonday = Day(0);
            WorkHoursTuesday = Day(1);
            WorkHoursWednesday = Day(2);
            WorkHoursThursday = Day(3);
            WorkHoursFriday = Day(4);
            WorkHoursSaturday = Day(5);
            WorkHoursSunday = Day(6);
            IsDefaultPhoneDialer = DependencyService.Get<IPermissionService>().IsDefaultPhoneApp();
            // Each command captures this item's PhoneNumber or OrganizationName. The bool tells
            // HistoryItemViewModel whether it lists a phone's history (true) or an organization's
            // history (false).
            ShowPhoneHistoryCommand = new Command(() => ShowHistory(PhoneNumber, true, r => r.GetPhoneNumberHistory(PhoneNumber)));
            ShowOrganizationHistoryCommand = new Command(() => ShowHistory(OrganizationName, false, r => r.GetOrganizationHistory(OrganizationName)));
            MakeACallCommand = new Command(() => DependencyService.Get<IStartCallService>().StartCall(PhoneNumber));
            ShowPhoneOrganizationItemCommand = new Command(() => PushPage(new SearchItemDetailPage(this)));
        }

        private static void ShowHistory(string record, bool isPhoneHistory, Func<ISearchRepository, IEnumerable<PhoneOrganizationUnion>> history)
        {
            // ToList runs inside Search, so the sequence is read before the unit of work is
            // disposed.
            var items = Search(r => history(r).Select(x => new HistoryItemViewModel(x, isPhoneHistory)).ToList());
            PushPage(new HistoryPage(record, items));
        }

        private static T Search<T>(Func<ISearchRepository, T> query)
        {
            // The using declaration disposes the unit of work when the method returns, so T must
            // not be a sequence still waiting to be enumerated.
            using var unitOfWork = DbHelper.CreateUnitOfWork();
            return query(unitOfWork.SearchRepository);
        }

        /// <summary>Opens the page in the tab that is shown.</summary>
        private static void PushPage(Page page)
        {
            // Assumes MainPage is a TabbedPage; any other main page makes this cast throw.
            var tabs = (TabbedPage)Application.Current.MainPage;
            // PushAsync is not awaited, so the method returns before the page appears.
            tabs.CurrentPage.Navigation.PushAsync(page);
        }
    }
}
