/*
 * Drives the Search tab. Start makes fresh storage, starts the app, writes directory links into
 * its phones database and switches to the second tab. Search types a query into the named search
 * bar and presses search. The tests then read the rendered screen, or the view models behind the
 * result list and the detail pages. OpenCafe gives one number a current owner and a closed one, so
 * the detail and history pages have something to show.
 */
using System;
using System.IO;
using System.Linq;
using LorbeNo.ViewModels;
using LorbeNo.Views;
using PhonesDAL;
using PhonesDAL.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LorbeNo.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Stored opening hours use Russian weekday names. The detail page must show the English
        /// day names, Closed for Закрыто and Open 24 hours for the last value, and other values as
        /// stored.
        /// </summary>
        const string Hours = "понедельник: 09:00–18:00;вторник: Закрыто;среда: 1;четверг: 2;пятница: 3;суббота: 4;воскресенье: 24 часа в сутки";
        static readonly DateTime Closed = new DateTime(2024, 5, 1, 12, 0, 0);

        // A new device with these directory links, the app on its Search tab.
        static NavigationPage Start(params (string Name, string Address, string Number, DateTime? Closed)[] links)
        {
            var storage = TestDevice.NewStorage();
            TestDevice.Start();
            using (var context = new PhonesContext(Path.Combine(storage, "phones.db")))
            {
                foreach (var (name, address, number, closed) in links)
                    context.PhoneOrganizations.Add(new PhoneOrganization
                    {
                        DeleteDate = closed,
                        Phone = context.Phones.Local.FirstOrDefault(p => p.PhoneNumber == number) ?? new Phone { PhoneNumber = number },
                        Organization = new Organization
                        {
                            Name = name, FormattedAddress = address, BusinessStatus = "OPERATIONAL", OpeningHours = Hours,
                            MapUrl = "https://maps.example", Website = "https://cafe.example",
                        },
                    });
                context.SaveChanges();
            }
            var tabs = (TabbedPage)Application.Current.MainPage;
            // Search is the second tab.
            tabs.CurrentPage = tabs.Children[1];
            return (NavigationPage)tabs.CurrentPage;
        }

        static ListView Search(NavigationPage tab, string query)
        {
            // The bar and the list are found by their x:Name on the root page, and pressing search
            // runs the query.
            var bar = tab.RootPage.FindByName<SearchBar>("QueryBar");
            bar.Text = query;
            ((ISearchBarController)bar).OnSearchButtonPressed();
            return tab.RootPage.FindByName<ListView>("ResultList");
        }

        // The page of a cafe whose number had an owner before.
        static SearchItemDetailPage OpenCafe()
        {
            var tab = Start(("CAFE LENINA", "Ул. Ленина 1", "+375171111111", null), ("OLD SHOP", "Ул. Победы 2", "+375171111111", Closed));
            Search(tab, "ленина").NotifyRowTapped(0, null);
            return (SearchItemDetailPage)tab.CurrentPage;
        }

        [Fact]
        public void QueryListsRowsMatchingEveryWordWithTheTotalAndLoadsMoreOnScroll()
        {
            // Twenty-one cafes are on Ленина, plus one cafe and one bank elsewhere, so only the 21
            // match both words.
            var tab = Start(Enumerable.Range(10, 21).Select(i => ("CAFE " + i, "Ул. Ленина " + i, "+3751700000" + i, (DateTime?)null))
                .Append(("CAFE CENTRAL", "Пр. Победы 2", "+375172222222", null)).Append(("BANK", "Ул. Ленина 3", "+375173333333", null)).ToArray());

            var list = Search(tab, "cafe ленина");

            // The screen reports a total of 21 while the list holds only the first 20, with CAFE
            // 10 first.
            Assert.Contains("(Create a request)\n[cafe ленина]\nFound: 21\n- CAFE 10 | Ул. Ленина 10\n", TestDevice.Screen());
            var rows = list.ItemsSource.Cast<SearchItemViewModel>();
            Assert.Equal(20, rows.Count());
            // A cell bound to the last loaded row appearing loads the next page, which brings in
            // CAFE 30.
            list.SendCellAppearing(new TextCell { BindingContext = rows.Last() });
            Assert.Equal("CAFE 30", rows.Last().OrganizationName);
            ((IMenuItemController)tab.RootPage.ToolbarItems[0]).Activate();
            Assert.IsType<RequestPhoneCheckPage>(tab.CurrentPage);
        }

        [Fact]
        public void ResultOpensItsPageWithFieldsAndTranslatedWeekdayHours()
        {
            var page = OpenCafe();

            // The status OPERATIONAL shows as Open, and each weekday line shows in English.
            Assert.EndsWith("== CAFE LENINA ==\nCAFE LENINA\n+375171111111\nAddress\nУл. Ленина 1\nStatus\nOpen\nMap\nhttps://maps.example\n" +
                "Website\nhttps://cafe.example\nWork hours\nMonday: 09:00–18:00\nTuesday: Closed\nWednesday: 1\nThursday: 2\nFriday: 3\n" +
                "Saturday: 4\nSunday: Open 24 hours", TestDevice.Screen());
            var item = (SearchItemViewModel)page.BindingContext;
            // The number had OLD SHOP before, so it has phone history; CAFE LENINA has no closed
            // link, so it has no organization history.
            Assert.Equal((true, false), (item.HasPhoneNumberHistory, item.HasOrganizationHistory));
        }

        [Fact]
        public void HistoryPageListsPastOwnersAndATapCopiesOne()
        {
            var page = OpenCafe();
            ((SearchItemViewModel)page.BindingContext).ShowPhoneHistoryCommand.Execute(null);

            // The row must show the closing date passed through ToLocalTime in short date form,
            // followed by the former owner.
            Assert.EndsWith("+375171111111\nArchive date\nRecord\n- " + Closed.ToLocalTime().ToShortDateString() + " | OLD SHOP", TestDevice.Screen());
            // The history page is the newest page on the navigation stack. Tapping its row copies
            // the organization name and shows a toast.
            Find<ListView>(page.Navigation.NavigationStack.Last()).NotifyRowTapped(0, null);
            Assert.Equal("OLD SHOP", Clipboard.Text);
            Assert.Equal("Copied", Android.DeviceState.Toasts.Last());
        }

        [Theory]
        [InlineData("OPERATIONAL", "Open")]
        [InlineData("CLOSED_PERMANENTLY", "CLOSED_PERMANENTLY")]
        [InlineData(null, null)]
        public void StatusShowsItsResourceElseAsStored(string status, string shown)
        {
            Start();
            // Known statuses map to a resource string, unknown ones pass through unchanged, and
            // null stays null.
            Assert.Equal(shown, new SearchItemViewModel(new PhoneOrganizationUnion { BusinessStatus = status, PhoneNumber = "1" }).BusinessStatus);
        }

        [Fact]
        public void OneLineOfHoursGoesToMondayAndNoHistoryHidesTheButtons()
        {
            Start();
            // Hours without weekday labels: the single line lands on Monday, translated, and the
            // other days stay null. With no hours at all, Monday is null too.
            var item = new SearchItemViewModel(new PhoneOrganizationUnion { OrganizationName = "SHOP", PhoneNumber = "1", OpeningHours = "24 часа в сутки" });

            Assert.Equal(new[] { "Open 24 hours", null }, new[] { item.WorkHoursMonday, item.WorkHoursTuesday });
            // Both history flags stay false for a name and number that have no closed links.
            Assert.Equal((false, false), (item.HasPhoneNumberHistory, item.HasOrganizationHistory));
            Assert.Null(new SearchItemViewModel(new PhoneOrganizationUnion { PhoneNumber = "1" }).WorkHoursMonday);
        }

        /// <summary>
        /// Returns the element itself if it is a T, otherwise the first match depth first among its
        /// logical children, or null when there is none.
        /// </summary>
        static T Find<T>(Element element) where T : Element => element as T ??
            ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(x => x != null);
    }
}
