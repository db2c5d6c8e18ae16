/*
 * Runs the request form and the Settings database update flow against StandInServer, a local web
 * server that serves a folder and stores received requests under it. StartServer binds the server
 * to a free loopback port and points the app at it through the LORBENO_SERVER environment
 * variable. Some tests later repoint that variable at a bad path or a closed port to force errors.
 * Commands work in the background, so Run executes one and polls the view model's busy flag before
 * the test asserts. The update tests write the served update file and the cached answer directly
 * to steer what Settings sees.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Android;
using LorbeNo.Helpers;
using LorbeNo.Models;
using LorbeNo.Server;
using LorbeNo.ViewModels;
using LorbeNo.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using PhoneDetectorCommon.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LorbeNo.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task RequestFormFromTheSearchTabSendsARequestThatTheServerStores()
        {
            var storage = TestDevice.NewStorage();
            TestDevice.Start();
            // await using disposes the server at the end of the test.
            await using var server = await StartServer(storage);
            var tabs = (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children[1];
            var page = new RequestPhoneCheckPage();
            await tabs.CurrentPage.Navigation.PushAsync(page);
            var form = (RequestPhoneInfoViewModel)page.BindingContext;
            form.PhoneNumber = "80291234567";
            form.AdditionalInfo = "Calls at night";

            await Run(form.SendCommand, () => form.IsSending);

            Assert.Contains("Sent\n(Send)", TestDevice.Screen());
            // The server saves each request as its own file under requests, holding the form's two
            // fields as JSON.
            var stored = File.ReadAllText(Directory.GetFiles(Path.Combine(storage, "requests")).Single());
            Assert.Equal("{\"PhoneNumber\":\"80291234567\",\"AdditionalInfo\":\"Calls at night\"}", stored);
        }

        [Fact]
        public async Task RequestFormRefusesAnEmptyNumberAndShowsServerErrorsAndNoInternet()
        {
            var storage = TestDevice.NewStorage();
            await using var server = await StartServer(storage);
            var form = new RequestPhoneInfoViewModel(new RequestPhoneInfo { AdditionalInfo = "text" });

            // With no number, the command stops with a message before sending, so no requests
            // folder is created.
            await Run(form.SendCommand, () => form.IsSending);
            Assert.Equal("Enter a phone number", form.Message);
            Assert.False(Directory.Exists(Path.Combine(storage, "requests")));

            form.PhoneNumber = "80291234567";
            // A missing path on the server and a closed port both end in the same Server error
            // message.
            foreach (var address in new[] { server.Urls.Single() + "/nowhere", "http://127.0.0.1:1" })
            {
                Environment.SetEnvironmentVariable("LORBENO_SERVER", address);
                await Run(form.SendCommand, () => form.IsSending);
                Assert.Equal("Server error", form.Message);
            }

            // Network access is read when the form is built, so restoring it afterwards still
            // leaves this form reporting no internet.
            Connectivity.NetworkAccess = NetworkAccess.None;
            form = new RequestPhoneInfoViewModel(null);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Assert.False(form.IsInternetEnabled);
            Assert.Equal("No internet connection", form.Message);
        }

        [Fact]
        public async Task SettingsFindAndDownloadTheNewerDatabaseThatTheNextStartApplies()
        {
            var storage = TestDevice.NewStorage();
            var root = Directory.CreateDirectory(Path.Combine(storage, "server")).FullName;
            await using var server = await StartServer(root);
            // The served folder gets a version 2 database with one extra organization, while the
            // device starts at version 1.
            TestDevice.CreateDatabase(Path.Combine(root, "phones.db"), 2);
            using (var context = new PhonesDAL.PhonesContext(Path.Combine(root, "phones.db")))
            {
                context.Organizations.Add(new PhonesDAL.Models.Organization { Name = "NEW SHOP", Phones = { new PhonesDAL.Models.Phone { PhoneNumber = "+375170000000" } } });
                context.SaveChanges();
            }
            // Clearing the pools closes the connections on the server's database file before its
            // length is measured and it is served.
            SqliteConnection.ClearAllPools();
            ServeUpdateInfo(root, 2, new FileInfo(Path.Combine(root, "phones.db")).Length);
            TestDevice.Start();
            var settings = ShowSettings();
            Assert.Contains("Current version\n1\n(Update)", TestDevice.Screen());

            await Run(settings.CheckUpdateCommand, () => settings.IsBusy);
            Assert.Contains("Latest version\n2\nA newer database version is available\n(Update)\n(Download)", TestDevice.Screen());
            await Run(settings.DownloadCommand, () => settings.IsBusy);
            // Download only stages the file: the running app stays on version 1 until the next
            // start.
            Assert.Contains("Restart the app to apply the new database\n(Update)\nPermissions", TestDevice.Screen());

            // A second Start applies the staged file, so the version reads 2 and the new
            // organization is searchable.
            TestDevice.Start();
            settings = ShowSettings();
            Assert.Contains("Current version\n2", TestDevice.Screen());
            using (var unitOfWork = DbHelper.CreateUnitOfWork())
                Assert.Equal(1, unitOfWork.SearchRepository.GetSearchItemsCount("new shop"));
            settings.RequestDefaultPhoneAppCommand.Execute(null);
            settings.NavigateToSettingsCommand.Execute(null);
            // The default-phone-app request goes out for a result with request code 10, and the
            // settings command opens the app's details through a package: URI.
            Assert.Equal(10, DeviceState.ActivityResultRequests.Single().RequestCode);
            Assert.Equal("package:com.lorbeno.app", DeviceState.StartedIntents.Last().Data.ToString());
        }

        [Fact]
        public async Task SettingsUseTheAnswerCachedWithinTheDaysAskAgainAfterAndRefuseWithoutSpace()
        {
            var storage = TestDevice.NewStorage();
            await using var server = await StartServer(storage);
            ServeUpdateInfo(storage, 1, 100);
            TestDevice.Start();
            var settings = ShowSettings();
            // A cached answer from 3 days ago with version 3 and 5000 bytes. The check uses it
            // instead of the server's version 1.
            Cache(3, 9);

            await Run(settings.CheckUpdateCommand, () => settings.IsBusy);
            Assert.Equal(3, settings.LatestVersion);
            // 4999 free bytes is one byte less than the cached size of 5000, so the download is
            // refused and leaves no temp file.
            DeviceState.FreeBytes = 4999;
            await Run(settings.DownloadCommand, () => settings.IsBusy);
            Assert.Equal("Not enough free space on the device", settings.Message);
            Assert.False(File.Exists(Path.Combine(storage, Constants.DbTempFileName)));

            // An 11-day-old cache is asked about again: the server's version 1 equals the current
            // one, nothing can be downloaded, and the cache is rewritten with version 1.
            Cache(3, 11);
            await Run(settings.CheckUpdateCommand, () => settings.IsBusy);
            Assert.Equal("You have the latest database version", settings.Message);
            Assert.False(settings.CanDownload);
            Assert.Equal(1, DirectoryHelper.ReadCache(Constants.UpdateFileName).VersionId);

            // The cache is made old again so this check must reach the server, now pointed at a
            // closed port.
            Cache(3, 11);
            Environment.SetEnvironmentVariable("LORBENO_SERVER", "http://127.0.0.1:1");
            await Run(settings.CheckUpdateCommand, () => settings.IsBusy);
            Assert.Equal("Update failed", settings.Message);
            // With no network, the check ends with its own connect message.
            Connectivity.NetworkAccess = NetworkAccess.None;
            await Run(settings.CheckUpdateCommand, () => settings.IsBusy);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Assert.Equal("Connect to the internet to check for updates", settings.Message);
        }

        /// <summary>
        /// Writes the JSON update description that the server serves from its root.
        /// </summary>
        private static void ServeUpdateInfo(string root, int version, long size) =>
            File.WriteAllText(Path.Combine(root, Constants.UpdateFileName), $"{{\"VersionId\":{version},\"FileSize\":{size}}}");

        /// <summary>
        /// Backdates the cached answer by daysOld so a test can put the last check recently or long
        /// ago.
        /// </summary>
        private static void Cache(int version, int daysOld) => DirectoryHelper.WriteCache(
            new UpdateInfoCache { VersionId = version, FileSize = 5000, CheckDate = DateTime.Now.AddDays(-daysOld) }, Constants.UpdateFileName);

        private static SettingsViewModel ShowSettings()
        {
            var tabs = (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children[2];
            // Settings is the third tab, and its view model is the binding context of the tab's
            // root page.
            return (SettingsViewModel)((NavigationPage)tabs.CurrentPage).RootPage.BindingContext;
        }

        /// <summary>The server stand-in on a free loopback port, serving the folder; the app is pointed at it.</summary>
        private static async Task<WebApplication> StartServer(string root)
        {
            // Port 0 lets the system pick a free port, and Urls then reports the address actually
            // bound.
            var server = StandInServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--root", root });
            await server.StartAsync();
            Environment.SetEnvironmentVariable("LORBENO_SERVER", server.Urls.Single());
            return server;
        }

        /// <summary>Runs a page's command and waits while it works.</summary>
        private static async Task Run(ICommand command, Func<bool> busy)
        {
            command.Execute(null);
            // Polls every 20 ms up to 500 times, about 10 s, and returns even if still busy, so a
            // hung command fails an assertion instead of stalling the test.
            for (var i = 0; i < 500 && busy(); i++)
                await Task.Delay(20);
        }
    }
}
