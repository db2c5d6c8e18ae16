/*
 * Entry activity for the launcher and for dial and tel: intents. When a call is stored, it hands
 * straight over to the call screen in a fresh task and skips Xamarin.Forms setup. Otherwise it
 * copies the database asset, initialises Xamarin.Essentials and Xamarin.Forms, creates the
 * notification channel, asks for contacts access and loads the Forms app. A granted permission
 * result and the return from the default phone app request both refresh the phone records page.
 */
using System.Linq;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;

using AndroidX.Core.App;

using LorbeNo.Droid.AssetHandlers;
using LorbeNo.Droid.Services;
using LorbeNo.Droid.Storage;
using LorbeNo.Helpers;
using LorbeNo.Services;
using LorbeNo.Views;

using Xamarin.Essentials;
using Xamarin.Forms;

using Application = Android.App.Application;

namespace LorbeNo.Droid
{
    [IntentFilter(new[] { Intent.ActionView, Intent.ActionDial },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "tel")]
    [IntentFilter(new[] { "android.intent.action.DIAL" },
        Categories = new[] { "android.intent.category.DEFAULT" })]

    [Activity(Label = "MelvetroPoshuk", Icon = "@mipmap/icon", RoundIcon = "@mipmap/icon_round", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize )]
    public partial class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            string phoneNumber = CallStorage.TryGetCallNumber();

            if (!string.IsNullOrEmpty(phoneNumber))
            {
                // NewTask with ClearTask replaces the whole task with the call screen, so Back
                // does not lead here. The number goes under the key that CallNativeActivity reads.
                Intent intent = new Intent(ApplicationContext, typeof(CallNativeActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.NoUserAction);
                intent.PutExtra("PhoneNumber", phoneNumber);
                StartActivity(intent);
            }
            else
            {
                // These layout resources are set before LoadApplication so the Forms renderers use
                // the app's tab and toolbar layouts.
                TabLayoutResource = Resource.Layout.tabs;
                ToolbarResource = Resource.Layout.toolbar;

                // The database file is copied from the assets to the personal folder before the
                // Forms app is loaded.
                AssetFileHandler.CopyToPersonalFolder(Constants.DbFileName);

                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
                CreateNotificationChannel();
                CheckContactsPermission();

                LoadApplication(new App());
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwarded first so that pending Xamarin.Essentials permission requests complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Request code 1 is the call log and contacts permission request; the list is refreshed
            // only once access is granted.
            if(requestCode == PermissionService.CallLogRequestCode)
            {
                // Only the first grant result is checked.
                if(grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    GetPhoneRecordsListViewPage().TryUpdateItems();
                }
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if(requestCode == PermissionService.DefaultPhoneAppRequestCode)
            {
                var page = GetPhoneRecordsListViewPage();
                // Waits two seconds, then refreshes the page from a continuation that runs off the
                // UI thread. The returned task is discarded.
                _ = Task.Delay(2000).ContinueWith((task) => page.TryUpdateItems());
            }
        }

        private void CreateNotificationChannel()
        {
            // Android version is too low
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            // Max importance lets notifications on this channel show as heads-up alerts; the
            // channel is created only on Android O and later.
            NotificationChannel channel = new NotificationChannel(Constants.NotificationChannelId, "Local notifications",
                NotificationImportance.Max)
            {
                Description = "Incoming phone detection"
            };

            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        private void CheckContactsPermission()
        {
            var permissionService = new PermissionService();
            // Contacts access is asked for only when the app is already the default phone app and
            // the permission is missing. Each launch therefore asks again until access is granted.
            if(permissionService.IsDefaultPhoneApp() && !permissionService.IsReadContactsPermissionGranted())
            {
                permissionService.RequestReadContactsPermission();
            }
        }
    }
}
