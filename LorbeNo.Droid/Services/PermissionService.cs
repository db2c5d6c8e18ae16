/*
 * Checks and requests the runtime permissions the phone features need, as well as the dialer role,
 * for shared code through DependencyService. Checks read the application context and answer at
 * once. Requests only start the system dialog from the current activity, and the answers arrive
 * later in that activity's result callbacks, told apart by the request codes below. Callers
 * therefore have to check again after the callback instead of assuming a request succeeded.
 */
using Android;
using Android.App;
using Android.App.Roles;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PermissionService))]
namespace LorbeNo.Droid.Services
{
    public class PermissionService : IPermissionService
    {
        /// <summary>MainActivity reloads the call log when a request with this code is granted.</summary>
        public const int CallLogRequestCode = 1;
        public const int CallPhoneRequestCode = 2;
        public const int PhoneStateRequestCode = 3;
        /// <summary>MainActivity reloads the call log when the role request with this code returns.</summary>
        public const int DefaultPhoneAppRequestCode = 10;

        public bool IsReadCallLogPermissionGranted() => IsGranted(Manifest.Permission.ReadCallLog);

        public bool IsCallPhonePermissionGranted() => IsGranted(Manifest.Permission.CallPhone);

        public bool IsReadContactsPermissionGranted() => IsGranted(Manifest.Permission.ReadContacts);

        public bool IsReadPhoneStatePermissionGranted() => IsGranted(Manifest.Permission.ReadPhoneState);

        public void RequestReadCallLogPermission() => Request(Manifest.Permission.ReadCallLog, CallLogRequestCode);

        public void RequestReadContactsPermission() => Request(Manifest.Permission.ReadContacts, CallLogRequestCode);

        public void RequestCallPhonePermission() => Request(Manifest.Permission.CallPhone, CallPhoneRequestCode);

        public void RequestReadPhoneStatePermission() => Request(Manifest.Permission.ReadPhoneState, PhoneStateRequestCode);

        public bool IsDefaultPhoneApp()
        {
            var roleManager = (RoleManager)Application.Context.GetSystemService(Application.RoleService);
            // True only while the app holds the dialer role, which is the condition under which
            // the telecom service hands calls to CallService.
            return roleManager.IsRoleHeld(RoleManager.RoleDialer);
        }

        public void RequestDefaultPhoneAppRole()
        {
            var roleManager = (RoleManager)Application.Context.GetSystemService(Application.RoleService);
            var intent = roleManager.CreateRequestRoleIntent(RoleManager.RoleDialer);
            // StartActivityForResult needs an activity, so Xamarin.Essentials' current activity is
            // used rather than the application context; the role dialog's outcome returns to that
            // activity with DefaultPhoneAppRequestCode.
            Xamarin.Essentials.Platform.CurrentActivity.StartActivityForResult(intent, DefaultPhoneAppRequestCode);
        }

        /// <summary>
        /// Any result other than Permission.Granted counts as not granted.
        /// </summary>
        private static bool IsGranted(string permission) =>
            ContextCompat.CheckSelfPermission(Application.Context, permission) == Permission.Granted;

        /// <summary>
        /// Asks for one permission per dialog; if the user has refused it for good, the system can
        /// answer denied without showing anything.
        /// </summary>
        private static void Request(string permission, int requestCode) =>
            ActivityCompat.RequestPermissions(Xamarin.Essentials.Platform.CurrentActivity, new[] { permission }, requestCode);
    }
}
