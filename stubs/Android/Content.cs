// Stand-in for the Android platform (Android.Content, Android.OS, Android.Runtime): the members LorbeNo calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTask = 0x8000, NoUserAction = 0x40000 }

    public partial class Context
    {
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string InputMethodService = "input_method";
        public const string TelecomService = "telecom";
        public const string RoleService = "role";

        public virtual Context ApplicationContext => DeviceState.Application;
        /// <summary>
        /// Always the same fixed string here, whatever the app, unlike Android, which returns the
        /// app's own package.
        /// </summary>
        public string PackageName => "com.lorbeno.app";
        public Resources Resources { get; } = new Resources();

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual object GetSystemService(string name) => SystemServices.Get(name);

        /// <summary>One of the app's activities is created and run; any other intent is kept as asked for.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // The activity is created and its whole lifecycle runs before this call returns;
            // Android starts activities asynchronously, after the call returns.
            if (intent.ComponentType == null)
            {
                DeviceState.StartedIntents.Add(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            DeviceState.Activities.Add(activity);
            activity.Launch();
        }

        public Permission CheckSelfPermission(string permission) =>
            DeviceState.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent(Context context, Type type) { ComponentType = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Type ComponentType { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value)
        {
            Extras ??= new Bundle();
            Extras.PutString(name, value);
            return this;
        }
    }

    /// <summary>The system services, by name; a run may replace one.</summary>
    public static class SystemServices
    {
        public static readonly Dictionary<string, Func<object>> Factories = new Dictionary<string, Func<object>>
        {
            [Context.NotificationService] = () => new NotificationManager(),
            [Context.PowerService] = () => new Android.OS.PowerManager(),
            [Context.InputMethodService] = () => new Android.Views.InputMethods.InputMethodManager(),
            [Context.RoleService] = () => new Android.App.Roles.RoleManager(),
            [Context.TelecomService] = () => new Android.Telecom.TelecomManager(),
        };

        public static object Get(string name) => Factories.TryGetValue(name, out var make) ? make() : null;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;
        private Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new Uri(baseUri.text + "/" + pathSegment);
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");
        /// <summary>
        /// The fragment is dropped and the part is not encoded, unlike Android's fromParts, which
        /// encodes the part and appends a non-null fragment after "#".
        /// </summary>
        public static Uri FromParts(string scheme, string part, string fragment) => new Uri(scheme + ":" + part);
        public string SchemeSpecificPart => text.Substring(text.IndexOf(':') + 1);
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;
        public void PutString(string key, string value) => values[key] = value;
    }

    public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)DeviceState.SdkInt;
        }
    }

    [Flags]
    public enum WakeLockFlags { ProximityScreenOff = 32 }

    public class PowerManager
    {
        /// <summary>
        /// Flags and tag are ignored, and Acquire only sets IsHeld; Android really keeps the device
        /// or screen awake while the lock is held.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock();

        public class WakeLock : IDisposable
        {
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            public void Release() => IsHeld = false;
            public void Dispose() => IsHeld = false;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Called by the app's Resource class: makes its constants known to the resource table.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateIdValues() =>
            ResourceTable.Register(System.Reflection.Assembly.GetCallingAssembly());
    }
}
