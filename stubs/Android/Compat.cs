// Stand-in for the Android platform's manifest constants and AndroidX.Core's permission helpers.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadCallLog = "android.permission.READ_CALL_LOG";
            public const string WriteCallLog = "android.permission.WRITE_CALL_LOG";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);
    }
}

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// Adds nothing to Activity in this stub, unlike AndroidX's class, which brings its own theme
    /// and action bar support.
    /// </summary>
    public class AppCompatActivity : Activity { }
}
