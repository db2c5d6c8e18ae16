/*
 * Places an outgoing call through TelecomManager for shared code, registered with
 * DependencyService.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Telecom;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(StartCallService))]
namespace LorbeNo.Droid.Services
{
    /// <summary>Places a call through the telecom service, or asks for the right to call first.</summary>
    public class StartCallService : IStartCallService
    {
        public void StartCall(string phoneNumber)
        {
            var permissionService = new PermissionService();
            // Without CALL_PHONE the method only starts the permission request and returns. The
            // call is not placed afterwards, so the user has to start it again once permission is
            // granted.
            if (!permissionService.IsCallPhonePermissionGranted())
            {
                permissionService.RequestCallPhonePermission();
                return;
            }
            var telecomManager = (TelecomManager)Application.Context.GetSystemService(Context.TelecomService);
            // The number becomes the scheme-specific part of a "tel" URI; the empty Bundle adds no
            // extras.
            telecomManager.PlaceCall(Android.Net.Uri.FromParts("tel", phoneNumber, null), new Bundle());
        }
    }
}
