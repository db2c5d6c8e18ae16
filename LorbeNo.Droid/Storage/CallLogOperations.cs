/*
 * Writes a PhoneRecord into the device's call log through the CallLog content provider, using the
 * same five columns that PhoneRecordsService reads back.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using LorbeNo.Models;

namespace LorbeNo.Droid.Storage
{
    public static class CallLogOperations
    {
        /// <summary>Adds the call to the device's call log.</summary>
        public static void AddPhoneRecord(PhoneRecord phoneRecord)
        {
            var values = new ContentValues();
            values.Put(CallLog.Calls.Number, phoneRecord.PhoneNumber);
            values.Put(CallLog.Calls.CachedName, phoneRecord.CachedName);
            values.Put(CallLog.Calls.Type, phoneRecord.CallType);
            values.Put(CallLog.Calls.Date, phoneRecord.Date);
            values.Put(CallLog.Calls.Duration, phoneRecord.Duration);
            // Inserting needs the WRITE_CALL_LOG permission; the URI of the new row is not kept.
            Application.Context.ContentResolver.Insert(CallLog.Calls.ContentUri, values);
        }
    }
}
