// Stand-in for the Android platform (Android.App): activities run their lifecycle on the stand-in device.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public partial class Application : Context
    {
        public static Context Context => DeviceState.Application;
    }

    public partial class Activity : Context
    {
        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public bool IsFinishing { get; private set; }
        /// <summary>The views SetContentView inflated, for a reader of the screen.</summary>
        public View ContentView { get; private set; }

        /// <summary>Runs OnCreate, OnStart and OnResume, as Android does for a started activity.</summary>
        internal void Launch()
        {
            ResourceTable.Register(GetType().Assembly);
            OnCreate(null);
            if (IsFinishing) return;
            OnStart();
            OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>What Android does when the user answers a request this activity made.</summary>
        public void DeliverActivityResult(int requestCode, Result resultCode, Intent data) =>
            OnActivityResult(requestCode, resultCode, data);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            DeviceState.ActivityResultRequests.Add((this, intent, requestCode));
            StartActivity(intent);
        }

        /// <summary>
        /// The request is only recorded: no dialog is shown and OnRequestPermissionsResult is never
        /// called, unlike Android, which asks the user and then calls back.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            DeviceState.PermissionRequests.Add((permissions, requestCode));

        public void SetContentView(int layoutResId) => ContentView = View.Inflate(ResourceTable.Layout(layoutResId).Root);

        public T FindViewById<T>(int id) where T : View => ContentView?.Find(id) as T;

        /// <summary>
        /// The action runs at once on the calling thread; Android posts it to the UI thread when
        /// the caller is on another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            if (DeviceState.Activities.Remove(this))
            {
                // This runs OnPause and OnStop even for an activity finished inside OnCreate,
                // where Android calls only onDestroy.
                OnPause();
                OnStop();
                OnDestroy();
            }
        }

        public void FinishAffinity()
        {
            foreach (var activity in DeviceState.Activities.ToArray().Reverse())
                activity.Finish();
            Finish();
        }
    }

    public enum NotificationImportance { Default = 3, High = 4, Max = 5 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public partial class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            DeviceState.NotificationChannels.RemoveAll(c => c.Id == channel.Id);
            DeviceState.NotificationChannels.Add(channel);
        }
    }
}

namespace Android.App.Roles
{
    public class RoleManager
    {
        public const string RoleDialer = "android.app.role.DIALER";
        public bool IsRoleHeld(string role) => role == RoleDialer && DeviceState.IsDefaultDialer;
        /// <summary>
        /// The role argument is ignored, unlike Android, which puts the role name into the intent's
        /// extras.
        /// </summary>
        public Intent CreateRequestRoleIntent(string role) => new Intent("android.app.role.action.REQUEST_ROLE");
    }
}
