/*
 * Shows short toasts and a single call notification on behalf of shared code, through
 * DependencyService. Both use the application context, so no activity has to be open.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.Core.App;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NotificationService))]
namespace LorbeNo.Droid.Services
{
    public class NotificationService : INotificationService
    {
        public void ShowToast(string message) => Toast.MakeText(Application.Context, message, ToastLength.Short).Show();

        /// <summary>Shows the notification on the app's channel; a new one replaces the last.</summary>
        public void CreateNotification(string title, string text)
        {
            // On Android 8 and later the channel named by Constants.NotificationChannelId must
            // already exist or nothing is shown; SetAutoCancel removes the notification once the
            // user taps it.
            var notification = new NotificationCompat.Builder(Application.Context, Constants.NotificationChannelId)
                .SetContentTitle(title)
                .SetContentText(text)
                .SetSmallIcon(Resource.Mipmap.icon)
                .SetAutoCancel(true)
                .Build();
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(Constants.CallNotificationId, notification);
        }
    }
}
