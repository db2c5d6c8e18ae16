/*
 * Receives calls from Android's telecom service. Each added call is stored in CallStorage under
 * its number, and CallNativeActivity is started with that number as the "PhoneNumber" extra. A
 * removed call is dropped from the storage by the same key, read again from the call's details.
 */
using Android.App;
using Android.Content;
using Android.Telecom;
using LorbeNo.Droid.Storage;

namespace LorbeNo.Droid.Services
{
    /// <summary>Android's telecom service hands each call to this service while the app is the default phone app.</summary>
    [Service(Permission = "android.permission.BIND_INCALL_SERVICE", Exported = true)]
    [MetaData("android.telecom.IN_CALL_SERVICE_UI", Value = "true")]
    [IntentFilter(new[] { "android.telecom.InCallService" })]
    public class CallService : InCallService
    {
        public override void OnCallAdded(Call call)
        {
            base.OnCallAdded(call);
            // The handle can be null, and then null is passed both as the storage key and as the
            // extra.
            var phoneNumber = call.GetDetails().Handle?.SchemeSpecificPart;
            CallStorage.AddCall(phoneNumber, call);

            // NewTask is needed because the activity is started from a service, not from another
            // activity.
            var intent = new Intent(this, typeof(CallNativeActivity)).AddFlags(ActivityFlags.NewTask);
            intent.PutExtra("PhoneNumber", phoneNumber);
            StartActivity(intent);
        }

        public override void OnCallRemoved(Call call)
        {
            base.OnCallRemoved(call);
            CallStorage.RemoveCall(call.GetDetails().Handle?.SchemeSpecificPart);
        }
    }
}
