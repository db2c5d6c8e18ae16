using System.Collections.Generic;
using System.Linq;
using Android.Telecom;

namespace LorbeNo.Droid.Storage
{
    /// <summary>The calls the telecom service handed the app and that are not over, by number.</summary>
    public static class CallStorage
    {
        private static readonly Dictionary<string, Call> calls = new Dictionary<string, Call>();

        public static void AddCall(string phoneNumber, Call call)
        {
            lock (calls)
                calls[phoneNumber] = call;
        }

        public static void RemoveCall(string phoneNumber)
        {
            lock (calls)
                calls.Remove(phoneNumber);
        }

        /// <summary>The number of a call waiting, else null.</summary>
        public static string TryGetCallNumber()
        {
            lock (calls)
                return calls.Keys.FirstOrDefault();
        }

        public static Call GetCall(string phoneNumber)
        {
            lock (calls)
                return phoneNumber != null && calls.TryGetValue(phoneNumber, out var call) ? call : null;
        }
    }
}
