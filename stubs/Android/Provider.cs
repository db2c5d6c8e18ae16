// Stand-in for the Android platform's content providers (Android.Provider, Android.Database,
// ContentResolver): the device's call log and contacts are tables of rows that a run or a test fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Provider;

namespace Android
{
    public static partial class DeviceState
    {
        /// <summary>The call log's rows, by column name (number, name, type, date, duration).</summary>
        public static readonly List<Dictionary<string, object>> CallLog = new List<Dictionary<string, object>>();
        public static readonly List<(string Name, string Number)> Contacts = new List<(string, string)>();

        static partial void ResetMore()
        {
            CallLog.Clear();
            Contacts.Clear();
            ResetTelecom();
        }

        static partial void ResetTelecom();
    }
}

namespace Java.Lang
{
    public class SecurityException : System.Exception
    {
        public SecurityException(string message) : base(message) { }
    }
}

namespace Android.Provider
{
    public static class CallLog
    {
        public static class Calls
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://call_log/calls");
            public const string Number = "number";
            public const string CachedName = "name";
            public const string Type = "type";
            public const string Date = "date";
            public const string Duration = "duration";
            public const string DefaultSortOrder = "date DESC";
        }
    }

    public static class ContactsContract
    {
        public static class PhoneLookup
        {
            public static readonly Android.Net.Uri ContentFilterUri = Android.Net.Uri.Parse("content://com.android.contacts/phone_lookup");

            public static class InterfaceConsts
            {
                public const string DisplayName = "display_name";
                public const string Number = "number";
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }
}

namespace Android.Content
{
    public class ContentValues
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
    }

    public partial class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    /// <summary>Reads and writes the device's call log and contacts, as far as the app's permissions allow.</summary>
    public class ContentResolver
    {
        /// <summary>
        /// Projection, selection and selectionArgs are ignored, so every row and every column comes
        /// back; sortOrder is read only as one column optionally followed by DESC.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var text = uri.ToString();
            if (text == CallLog.Calls.ContentUri.ToString())
            {
                Demand(Manifest.Permission.ReadCallLog);
                IEnumerable<Dictionary<string, object>> rows = DeviceState.CallLog.ToList();
                var order = sortOrder?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (order != null && order.Length > 0)
                {
                    rows = order.Length > 1 && order[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)
                        ? rows.OrderByDescending(r => r.GetValueOrDefault(order[0]))
                        : rows.OrderBy(r => r.GetValueOrDefault(order[0]));
                }
                return new Cursor(rows.ToList());
            }
            var lookup = ContactsContract.PhoneLookup.ContentFilterUri.ToString() + "/";
            if (text.StartsWith(lookup))
            {
                Demand(Manifest.Permission.ReadContacts);
                var number = Uri.UnescapeDataString(text.Substring(lookup.Length));
                return new Cursor(DeviceState.Contacts.Where(c => SameNumber(c.Number, number))
                    .Select(c => new Dictionary<string, object>
                    {
                        [ContactsContract.PhoneLookup.InterfaceConsts.DisplayName] = c.Name,
                        [ContactsContract.PhoneLookup.InterfaceConsts.Number] = c.Number,
                    }).ToList());
            }
            return null;
        }

        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            if (uri.ToString() != CallLog.Calls.ContentUri.ToString())
                return null;
            Demand(Manifest.Permission.WriteCallLog);
            DeviceState.CallLog.Add(new Dictionary<string, object>(values.Values));
            return Android.Net.Uri.Parse(uri + "/" + DeviceState.CallLog.Count);
        }

        private static void Demand(string permission)
        {
            if (!DeviceState.GrantedPermissions.Contains(permission))
                throw new Java.Lang.SecurityException("Permission denial: requires " + permission);
        }

        /// <summary>Numbers match as the phone lookup matches them: by their last digits, whatever the prefix.</summary>
        private static bool SameNumber(string a, string b)
        {
            string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());
            var x = Digits(a);
            var y = Digits(b);
            var length = Math.Min(9, Math.Min(x.Length, y.Length));
            return length > 0 && x.EndsWith(y.Substring(y.Length - length)) && y.EndsWith(x.Substring(x.Length - length));
        }

        private class Cursor : ICursor
        {
            private readonly List<Dictionary<string, object>> rows;
            private readonly List<string> columns;
            private int position = -1;

            public Cursor(List<Dictionary<string, object>> rows)
            {
                this.rows = rows;
                columns = rows.SelectMany(r => r.Keys).Distinct().ToList();
            }

            public int Count => rows.Count;
            public bool MoveToNext() => MoveToPosition(position + 1);

            public bool MoveToPosition(int position)
            {
                this.position = Math.Min(Math.Max(position, -1), rows.Count);
                return this.position >= 0 && this.position < rows.Count;
            }

            public int GetColumnIndex(string columnName) => columns.IndexOf(columnName);
            private object Value(int columnIndex) => rows[position].GetValueOrDefault(columns[columnIndex]);
            public string GetString(int columnIndex) => Value(columnIndex)?.ToString();
            public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);
            public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0);
            /// <summary>
            /// Close and Dispose do nothing, so a closed cursor still reads its rows, where
            /// Android's cursor fails once closed.
            /// </summary>
            public void Close() { }
            public void Dispose() { }
        }
    }
}

namespace Android.Media
{
    internal static class MediaNamespace { }
}
