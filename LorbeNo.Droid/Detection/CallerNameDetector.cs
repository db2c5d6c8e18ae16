/*
 * Finds a caller's display name in the device's contacts by querying the PhoneLookup content
 * provider, serving as the Android contacts step of the shared caller name detector.
 */
using Android.App;
using Android.Provider;
using LorbeNo.Detection;

namespace LorbeNo.Droid.Detection
{
    /// <summary>Names a caller from the device's contacts, else from the directory.</summary>
    public class CallerNameDetector : AbstractCallerNameDetector
    {
        public override string GetCallerFromContacts(string phoneNumber)
        {
            // PhoneLookup's filter URI takes the number as its last path segment, so the number is
            // encoded first to keep characters such as '+' or '#' from breaking the URI.
            var uri = Android.Net.Uri.WithAppendedPath(ContactsContract.PhoneLookup.ContentFilterUri, Android.Net.Uri.Encode(phoneNumber));
            var projection = new[] { ContactsContract.PhoneLookup.InterfaceConsts.DisplayName };

            using (var cursor = Application.Context.ContentResolver.Query(uri, projection, null, null, null))
            {
                // A null cursor or no matching row gives null; when several contacts match, only
                // the first row's name is returned.
                if (cursor == null || !cursor.MoveToNext())
                    return null;
                return cursor.GetString(cursor.GetColumnIndex(ContactsContract.PhoneLookup.InterfaceConsts.DisplayName));
            }
        }
    }
}
