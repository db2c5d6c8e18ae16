/*
 * Checks and requests access to the call log, contacts, calling and phone state, plus the default
 * phone app role. Request methods return nothing, so callers learn the outcome by calling the
 * matching check again.
 */
namespace LorbeNo.Services {
    public interface IPermissionService {
        bool IsReadCallLogPermissionGranted();
        bool IsCallPhonePermissionGranted();
        void RequestReadCallLogPermission();
        bool IsReadContactsPermissionGranted();
        void RequestReadContactsPermission();
        void RequestCallPhonePermission();
        bool IsReadPhoneStatePermissionGranted();
        void RequestReadPhoneStatePermission();
        bool IsDefaultPhoneApp();
        void RequestDefaultPhoneAppRole();
    }
}
