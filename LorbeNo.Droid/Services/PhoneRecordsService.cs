/*
 * Pages through the device's call log for shared code. Each call queries the CallLog provider in
 * its default newest-first order, jumps to the requested position and copies up to the requested
 * number of rows into PhoneRecord objects. GetLastPhoneRecord is simply the one-row page at
 * position zero.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Database;
using Android.Provider;
using LorbeNo.Droid.Services;
using LorbeNo.Models;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PhoneRecordsService))]
namespace LorbeNo.Droid.Services
{
    /// <summary>Reads the device's call log, newest first.</summary>
    public class PhoneRecordsService : IPhoneRecordsService
    {
        /// <summary>
        /// Read looks each of these columns up by name, so a column added there must be added here
        /// too, or the lookup finds no column.
        /// </summary>
        private static readonly string[] Projection =
            { CallLog.Calls.Number, CallLog.Calls.CachedName, CallLog.Calls.Type, CallLog.Calls.Date, CallLog.Calls.Duration };

        public List<PhoneRecord> GetPhoneRecordsFromDevice(int startPosition, int amount)
        {
            var records = new List<PhoneRecord>();
            using (var cursor = Application.Context.ContentResolver.Query(CallLog.Calls.ContentUri, Projection, null, null, CallLog.Calls.DefaultSortOrder))
            {
                // A startPosition past the last row makes MoveToPosition fail and yields an empty
                // list; for example, position 50 of a 40-call log returns no records.
                if (cursor == null || !cursor.MoveToPosition(startPosition))
                    return records;
                // A do/while is used because the cursor already stands on the first wanted row.
                // Example: startPosition 20 and amount 10 on a 25-row log return rows 20 to 24,
                // five records. Since the count is checked only after the first Add, an amount of
                // 0 still returns one row.
                do
                {
                    records.Add(Read(cursor));
                }
                while (records.Count < amount && cursor.MoveToNext());
            }
            return records;
        }

        /// <summary>
        /// Null when the call log is empty, through FirstOrDefault on an empty list.
        /// </summary>
        public PhoneRecord GetLastPhoneRecord() => GetPhoneRecordsFromDevice(0, 1).FirstOrDefault();

        private static PhoneRecord Read(ICursor cursor) => new PhoneRecord
        {
            PhoneNumber = cursor.GetString(cursor.GetColumnIndex(CallLog.Calls.Number)),
            CachedName = cursor.GetString(cursor.GetColumnIndex(CallLog.Calls.CachedName)),
            CallType = cursor.GetInt(cursor.GetColumnIndex(CallLog.Calls.Type)),
            Date = cursor.GetLong(cursor.GetColumnIndex(CallLog.Calls.Date)),
            Duration = cursor.GetLong(cursor.GetColumnIndex(CallLog.Calls.Duration)),
        };
    }
}
