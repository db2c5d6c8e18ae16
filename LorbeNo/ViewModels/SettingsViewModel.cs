/*
 * Backs the settings page. It reads the local database version at construction, checks the
 * server's latest version (through a cached answer), downloads a newer database file, and offers
 * commands for the default-dialer role and the app's system settings. DownloadCommand relies on
 * latest, which only a completed check sets; CanDownload, set by that check, signals that a
 * download is offered. Both update commands go through Busy, which sets IsBusy around the work and
 * turns any exception into UpdateError.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using LorbeNo.Helpers;
using LorbeNo.Models;
using LorbeNo.Services;
using Newtonsoft.Json;
using PhoneDetectorCommon.Services.Data;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>The settings: the database and its update from the server, the permissions.</summary>
    public class SettingsViewModel : BaseViewModel
    {
        private UpdateInfoCache latest;
        private string message;
        private bool isBusy;
        private bool canDownload;

        public int CurrentVersion { get; }
        /// <summary>
        /// Zero until a check has stored latest.
        /// </summary>
        public int LatestVersion => latest?.VersionId ?? 0;
        public bool HasLatestVersion => latest != null;

        public string Message
        {
            get => message;
            private set => SetProperty(ref message, value);
        }

        public bool IsBusy
        {
            get => isBusy;
            private set => SetProperty(ref isBusy, value);
        }

        public bool CanDownload
        {
            get => canDownload;
            private set => SetProperty(ref canDownload, value);
        }

        public bool NotDefaultPhoneApp { get; }
        public ICommand CheckUpdateCommand { get; }
        public ICommand DownloadCommand { get; }
        public ICommand RequestDefaultPhoneAppCommand { get; }
        public ICommand NavigateToSettingsCommand { get; }

        public SettingsViewModel()
        {
            // The service is disposed right after the version is read.
            using (var service = new DatabaseFileService(DbHelper.CreateUnitOfWork()))
                CurrentVersion = service.GetLocalDataVersion();
            var permissions = DependencyService.Get<IPermissionService>();
            // Read once; granting the role through RequestDefaultPhoneAppCommand does not refresh
            // it.
            NotDefaultPhoneApp = !permissions.IsDefaultPhoneApp();
            CheckUpdateCommand = Busy(CheckUpdateAsync);
            DownloadCommand = Busy(DownloadAsync);
            RequestDefaultPhoneAppCommand = new Command(permissions.RequestDefaultPhoneAppRole);
            NavigateToSettingsCommand = new Command(() => DependencyService.Get<IDeviceNavigationService>().NavigateToApplicationSettings());
        }

        /// <summary>The server's answer, asked again only when the cached one is Constants.NextUpdateCheckDays days old.</summary>
        private async Task CheckUpdateAsync()
        {
            var info = DirectoryHelper.ReadCache(Constants.UpdateFileName);
            // Suppose NextUpdateCheckDays is N and the cache was written at 10:00 on day 1: it is
            // reused until 10:00 on day 1+N and refreshed from the server after that. A missing
            // cache always asks the server.
            if (info == null || info.CheckDate.AddDays(Constants.NextUpdateCheckDays) < DateTime.Now)
            {
                // With a stale or missing cache and no internet, the method returns before latest
                // or CanDownload change, keeping NoInternet's message.
                if (NoInternet())
                    return;
                info = JsonConvert.DeserializeObject<UpdateInfoCache>(await ServerHelper.Client.GetStringAsync(ServerHelper.Url(Constants.UpdateFileName)));
                // Stamping CheckDate before the cache is written lets the next call skip the
                // server.
                info.CheckDate = DateTime.Now;
                DirectoryHelper.WriteCache(info, Constants.UpdateFileName);
            }
            latest = info;
            OnPropertyChanged(nameof(LatestVersion));
            OnPropertyChanged(nameof(HasLatestVersion));
            // Only a strictly higher server version offers a download; an equal or lower one shows
            // the up-to-date message.
            CanDownload = info.VersionId > CurrentVersion;
            Message = CanDownload ? Resource.NewDatabaseVersionText : Resource.LastDatabaseVersionText;
        }

        /// <summary>Downloads the newest database to phonesTemp.db, which the next start applies.</summary>
        private async Task DownloadAsync()
        {
            // Free space is compared with the size the server reported before any data is fetched.
            if (DependencyService.Get<IDeviceMemoryService>().GetAvailableInternalMemorySize() < latest.FileSize)
            {
                Message = Resource.NoFreeSpace;
                return;
            }
            if (NoInternet())
                return;
            var data = await ServerHelper.Client.GetByteArrayAsync(ServerHelper.Url(Constants.DbFileName));
            File.WriteAllBytes(DbHelper.CreateDbPath(Constants.DbTempFileName), data);
            // Turned off so the same file is not fetched again before the restart.
            CanDownload = false;
            Message = Resource.RestartAppMessage;
        }

        private bool NoInternet()
        {
            // When it returns true it has already set Message, so callers only need to return.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return false;
            Message = Resource.InternetConnectionForUpdate;
            return true;
        }

        /// <summary>A command that shows progress while it works and a failure as UpdateError.</summary>
        private Command Busy(Func<Task> work) => new Command(async () =>
        {
            IsBusy = true;
            try
            {
                await work();
            }
            catch (Exception)
            {
                // A failure replaces any message the work had set.
                Message = Resource.UpdateError;
            }
            // Reset after both success and failure, so the progress indicator always stops.
            IsBusy = false;
        });
    }
}
