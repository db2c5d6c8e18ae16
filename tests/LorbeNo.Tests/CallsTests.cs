/*
 * Drives the app's Calls tab end to end on the simulated device. Helpers seed DeviceState with
 * call-log rows, permissions and the default-dialer flag, and TestDevice.Start builds the app from
 * that state. Assertions read the rendered text through TestDevice.Screen, while Find walks the
 * logical tree to reach the list and buttons that the helpers tap or click. Each test calls
 * TestDevice.NewStorage first and only then seeds state and starts the app. The closing theory
 * checks CityNumbersDictionary's prefix lookup directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Content.PM;
using LorbeNo.Helpers;
using PhonesDAL;
using PhonesDAL.Models;
using Xamarin.Forms;
using Xunit;

namespace LorbeNo.Tests
{
    public class CallsTests
    {
        /// <summary>
        /// Appends one entry shaped like a call-log row, with the date stored as Unix milliseconds
        /// and every call lasting 30. The type codes line up with the labels asserted below: 1
        /// Incoming, 2 Outgoing, 3 Missed, 5 Rejected.
        /// </summary>
        private static void Call(string number, string name, int type, DateTime date) =>
            DeviceState.CallLog.Add(new Dictionary<string, object>
            {
                ["number"] = number, ["name"] = name, ["type"] = type,
                ["date"] = new DateTimeOffset(date).ToUnixTimeMilliseconds(), ["duration"] = 30L,
            });

        /// <summary>
        /// The Calls tab is the first child of the TabbedPage the app sets as its main page; the
        /// casts throw if the app has not been started.
        /// </summary>
        private static NavigationPage CallsTab() => (NavigationPage)((TabbedPage)Application.Current.MainPage).Children[0];

        /// <summary>
        /// Searches the element and its logical descendants depth first, yielding every T with the
        /// element itself ahead of its children. Unlike the Find in SearchTests, it returns all
        /// matches, not just the first.
        /// </summary>
        private static IEnumerable<T> Find<T>(Element element) =>
            (element is T found ? new[] { found } : new T[0]).Concat(((IElementController)element).LogicalChildren.SelectMany(Find<T>));

        /// <summary>
        /// Simulates a tap on a row of the one ListView on the tab's root page; Single throws if
        /// the page holds none or several.
        /// </summary>
        private static void Tap(int row) => Find<ListView>(CallsTab().RootPage).Single().NotifyRowTapped(row, null);

        [Fact]
        public async Task CallsTabListsTheCallLogAndARowOpensItsRecord()
        {
            // The database is written to phones.db in the fresh storage before the app starts, so
            // the tab's record lookups can find these links.
            var path = Path.Combine(TestDevice.NewStorage(), "phones.db");
            TestDevice.CreateDatabase(path, 1);
            using (var context = new PhonesContext(path))
            {
                var phone = new Phone { PhoneNumber = "+375172223344" };
                // The number gets one open link and one closed by DeleteDate, and only the open
                // organization appears in the record's Organizations list.
                context.PhoneOrganizations.Add(new PhoneOrganization { Phone = phone, Organization = new Organization { Name = "City Clinic", FormattedAddress = "Main St 1" } });
                context.PhoneOrganizations.Add(new PhoneOrganization { Phone = phone, Organization = new Organization { Name = "Old Shop" }, DeleteDate = DateTime.Now });
                context.SaveChanges();
            }
            DeviceState.GrantedPermissions.Add(Manifest.Permission.ReadCallLog);
            DeviceState.GrantedPermissions.Add(Manifest.Permission.CallPhone);
            DeviceState.IsDefaultDialer = true;
            var today = DateTime.Today.AddHours(9);
            // The calls are added out of date order, and the list must come back newest first. A
            // name stored with the call beats the directory name, an empty number shows as Hidden
            // number, and a foreign number with no record shows only the number.
            Call("+375172223344", null, 1, today.AddDays(-3));
            Call("+375172223344", "Dr. Anna", 2, today);
            Call("", null, 3, today.AddDays(-1));
            Call("+48221234567", null, 5, today.AddDays(-4));

            TestDevice.Start();

            // Only lines starting with "- " are list rows. Today's call shows Today plus the short
            // time, yesterday's shows Yesterday, and older ones use the general date-time pattern.
            Assert.Equal(new[]
            {
                $"- Dr. Anna | +375172223344 | Outgoing | Today {today:t}",
                $"- Hidden number | Missed | Yesterday {today:t}",
                $"- City Clinic | +375172223344 | Incoming | {today.AddDays(-3):g}",
                $"- +48221234567 | Rejected | {today.AddDays(-4):g}",
            }, TestDevice.Screen().Split('\n').Where(l => l.StartsWith("- ")));

            // Row 2 is the incoming call from three days ago, which has no stored name. Its record
            // title therefore comes from the directory's open organization, and the city line
            // comes from the number's prefix.
            Tap(2);
            Assert.Equal("== City Clinic ==\nIncoming\nCity Clinic\n+375172223344\nMinsk\nOrganizations\n- City Clinic | Main St 1",
                string.Join("\n", TestDevice.Screen().Split('\n').Skip(1)));
            // These are the image buttons on the pushed record page, in tree order. Clicking
            // indexes 1 and 2 must copy the number with a Copied toast and place a call with a
            // tel: URI.
            var buttons = Find<ImageButton>(CallsTab().CurrentPage).Cast<IButtonController>().ToList();
            buttons[1].SendClicked();
            buttons[2].SendClicked();
            Assert.Equal("+375172223344", Xamarin.Essentials.Clipboard.Text);
            Assert.Equal(new[] { "Copied" }, DeviceState.Toasts);
            Assert.Equal(new[] { "tel:+375172223344" }, DeviceState.PlacedCalls);

            // Popping back first makes the next record opened the current page, which is what the
            // screen then shows.
            await CallsTab().PopAsync();
            // Row 3 is the +48 number, which has no directory link, so the record shows the
            // country and offers a check request instead.
            Tap(3);
            Assert.EndsWith("Poland\nNo data for this number\n(Request a check)", TestDevice.Screen());
        }

        [Fact]
        public void WithoutCallLogAccessTheTabAsksForItAndAGrantReloadsIt()
        {
            // ReadCallLog is not granted, so the tab shows its access prompt even though the log
            // already holds a call.
            TestDevice.NewStorage();
            Call("+375291234567", "Ivan", 1, DateTime.Now);
            var activity = TestDevice.Start();
            Assert.EndsWith("== Calls ==\nNo access to the call log\n(Allow access)", TestDevice.Screen());

            // The prompt's only Button asks for access. The request must carry ReadCallLog alone
            // with request code 1, the code the activity is later answered with.
            Find<Button>(CallsTab().RootPage).Cast<IButtonController>().Single().SendClicked();
            var request = DeviceState.PermissionRequests.Last();
            Assert.Equal((Manifest.Permission.ReadCallLog, 1), (request.Permissions.Single(), request.RequestCode));

            // The grant goes into DeviceState before the callback runs, so the reload it triggers
            // can read the log; the single call then becomes the last screen line.
            DeviceState.GrantedPermissions.Add(Manifest.Permission.ReadCallLog);
            activity.OnRequestPermissionsResult(1, request.Permissions, new[] { Permission.Granted });
            Assert.StartsWith("- Ivan | +375291234567 | Incoming", TestDevice.Screen().Split('\n').Last());
        }

        [Fact]
        public void TheLastRowComingIntoViewLoadsTheNextPage()
        {
            TestDevice.NewStorage();
            DeviceState.GrantedPermissions.Add(Manifest.Permission.ReadCallLog);
            // Adds 31 calls one minute apart, with C0 the newest. The test reads cell 29 as the
            // last row of a first page of 30, and its appearing must pull in C30.
            for (var i = 0; i < 31; i++)
                Call("", "C" + i, 1, DateTime.Today.AddMinutes(-i));
            TestDevice.Start();
            var list = Find<ListView>(CallsTab().RootPage).Single();
            // rows is the live ItemsSource collection, so the assertion sees items appended after
            // the cell appears, in newest-first order.
            var rows = (IList<ViewModels.PhoneRecordViewModel>)list.ItemsSource;

            ((IListViewController)list).SendCellAppearing(list.TemplatedItems[29]);

            Assert.Equal(Enumerable.Range(0, 31).Select(i => "C" + i), rows.Select(r => r.CallerName));
        }

        /// <summary>
        /// The cases show that spaces, brackets and dashes are ignored and that a longer prefix
        /// beats a shorter one. They also cover the 80 and 00 dialing forms, and numbers with no
        /// known prefix or with a non-digit giving null.
        /// </summary>
        [Theory]
        [InlineData("+375 (17) 222-33-44", "CityNameBelarusMinsk")]
        [InlineData("+375 17 13 12345", "CityNameBelarusMinskMarinaGorka")]
        [InlineData("+375291234567", "CityNameBelarusMobile")]
        [InlineData("80291234567", "CityNameBelarusMobile")]
        [InlineData("0048221234567", "CityNamePoland")]
        [InlineData("+12025550123", "CityNameNorthAmerica")]
        [InlineData("88001234567", null)]
        [InlineData("112", null)]
        [InlineData("+375#1234567", null)]
        public void CityNumbersDictionaryNamesThePlaceByTheLongestPrefix(string number, string cityName) =>
            Assert.Equal(cityName, CityNumbersDictionary.GetCityName(number));
    }
}
