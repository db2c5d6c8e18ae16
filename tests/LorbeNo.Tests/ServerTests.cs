using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorbeNo.Server;
using LorbeNo.ViewModels;
using LorbeNo.Views;
using Microsoft.AspNetCore.Builder;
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
            var stored = File.ReadAllText(Directory.GetFiles(Path.Combine(storage, "requests")).Single());
            Assert.Equal("{\"PhoneNumber\":\"80291234567\",\"AdditionalInfo\":\"Calls at night\"}", stored);
        }

        [Fact]
        public async Task RequestFormRefusesAnEmptyNumberAndShowsServerErrorsAndNoInternet()
        {
            var storage = TestDevice.NewStorage();
            await using var server = await StartServer(storage);
            var form = new RequestPhoneInfoViewModel(new RequestPhoneInfo { AdditionalInfo = "text" });

            await Run(form.SendCommand, () => form.IsSending);
            Assert.Equal("Enter a phone number", form.Message);
            Assert.False(Directory.Exists(Path.Combine(storage, "requests")));

            form.PhoneNumber = "80291234567";
            foreach (var address in new[] { server.Urls.Single() + "/nowhere", "http://127.0.0.1:1" })
            {
                Environment.SetEnvironmentVariable("LORBENO_SERVER", address);
                await Run(form.SendCommand, () => form.IsSending);
                Assert.Equal("Server error", form.Message);
            }

            Connectivity.NetworkAccess = NetworkAccess.None;
            form = new RequestPhoneInfoViewModel(null);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Assert.False(form.IsInternetEnabled);
            Assert.Equal("No internet connection", form.Message);
        }

        /// <summary>The server stand-in on a free loopback port, serving the folder; the app is pointed at it.</summary>
        private static async Task<WebApplication> StartServer(string root)
        {
            var server = StandInServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--root", root });
            await server.StartAsync();
            Environment.SetEnvironmentVariable("LORBENO_SERVER", server.Urls.Single());
            return server;
        }

        /// <summary>Runs a page's command and waits while it works.</summary>
        private static async Task Run(ICommand command, Func<bool> busy)
        {
            command.Execute(null);
            for (var i = 0; i < 500 && busy(); i++)
                await Task.Delay(20);
        }
    }
}
