/*
 * Lets shared code open this app's page in the system settings; it is registered with
 * Xamarin.Forms' DependencyService.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(DeviceNavigationService))]
namespace LorbeNo.Droid.Services
{
    public class DeviceNavigationService : IDeviceNavigationService
    {
        /// <summary>Opens the system's settings page of this app (permissions, storage).</summary>
        public void NavigateToApplicationSettings()
        {
            var context = Application.Context;
            // The details screen picks which app to show from a "package:" URI that carries this
            // app's package name.
            var intent = new Intent(Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + context.PackageName));
            // NewTask is required because the application context, not an activity, starts the
            // screen.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
