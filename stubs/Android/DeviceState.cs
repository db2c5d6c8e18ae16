// Stand-in for the Android platform and device: the device's state that the real system keeps.
// Plain public static members that a run or a test sets and reads.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android
{
    public static partial class DeviceState
    {
        /// <summary>Activities started and not finished, the top one last.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        /// <summary>Intents that asked for something other than one of the app's activities.</summary>
        public static readonly List<Intent> StartedIntents = new List<Intent>();
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        /// <summary>Each permission request: the permissions and the request code.</summary>
        public static readonly List<(string[] Permissions, int RequestCode)> PermissionRequests = new List<(string[], int)>();
        /// <summary>Each StartActivityForResult: the activity that asked, the intent and the request code.</summary>
        public static readonly List<(Activity Activity, Intent Intent, int RequestCode)> ActivityResultRequests = new List<(Activity, Intent, int)>();
        public static readonly List<NotificationChannel> NotificationChannels = new List<NotificationChannel>();
        public static bool IsDefaultDialer { get; set; }
        public static int SdkInt { get; set; } = 30;
        public static string Locale { get; set; } = "en-US";
        public static Application Application { get; } = new Application();

        public static Activity TopActivity => Activities.Count == 0 ? null : Activities[Activities.Count - 1];

        /// <summary>Forgets everything the device remembers, as a new device would.</summary>
        public static void Reset()
        {
            foreach (var activity in Activities.ToArray())
                activity.Finish();
            Activities.Clear();
            StartedIntents.Clear();
            GrantedPermissions.Clear();
            PermissionRequests.Clear();
            ActivityResultRequests.Clear();
            NotificationChannels.Clear();
            IsDefaultDialer = false;
            Toasts.Clear(); Notifications.Clear();
            FreeBytes = DefaultFreeBytes;
            ResetMore();
        }

        static partial void ResetMore();
    }
}
