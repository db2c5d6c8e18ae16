/*
 * Shared compile-time values: file names for the phone database, its temporary copy, settings,
 * update info and call logs, plus a server host name, notification IDs and numeric settings.
 */
namespace LorbeNo {
    static public class Constants {
        public const string DbFileName = "phones.db";
        public const string DbTempFileName = "phonesTemp.db";
        public const string ServerName = "storage-server.example";
        public const string NotificationChannelId = "LorbeNoChannel";
        public const string FireBaseKey = "YOUR_FIREBASE_API_KEY";
        public const string UpdateFileName = "UPDINFO";
        public const string AppSettingsFileName = "APPSET";
        /// <summary>
        /// The {0} is a composite-format placeholder, so a value must be substituted, for example
        /// with string.Format, before this is used as a file name.
        /// </summary>
        public const string CallLogFileName = "LOGCALL{0}";
        public const int CallNotificationId = 1000;
        public const int MissedCallNotificationId = 1001;
        public const int NextUpdateCheckDays = 10;
        public const int PolicyVersion = 1;
    }
}
