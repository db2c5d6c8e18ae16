// Stand-in for the Android platform's toasts and notifications (Android.Widget.Toast, Android.App.Notification,
// NotificationManager.Notify, AndroidX.Core.App.NotificationCompat): what the app shows is kept in DeviceState.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android
{
    public static partial class DeviceState
    {
        /// <summary>The texts of the toasts shown, the newest last.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>The notifications shown, by their id; a new one with the same id replaces the old.</summary>
        public static readonly List<(int Id, Notification Notification)> Notifications = new List<(int, Notification)>();
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        private readonly string text;
        private Toast(string text) { this.text = text; }
        /// <summary>
        /// Context and duration are ignored; Show only records the text, where Android displays the
        /// toast for the chosen length.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => DeviceState.Toasts.Add(text);
    }
}

namespace Android.App
{
    public class Notification
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
    }

    public partial class NotificationManager
    {
        public void Notify(int id, Notification notification)
        {
            DeviceState.Notifications.RemoveAll(n => n.Id == id);
            DeviceState.Notifications.Add((id, notification));
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification notification = new Notification();
            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// Returns one shared object on each call, unlike AndroidX, which builds a new
            /// Notification.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}
