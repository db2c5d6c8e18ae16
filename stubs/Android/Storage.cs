// Stand-in for the Android platform's storage and settings screens (Android.OS.StatFs, Java.IO.File,
// Android.Provider.Settings): the device's free space is a plain number that a run or a test sets.
namespace Android
{
    public static partial class DeviceState
    {
        public const long DefaultFreeBytes = 8L << 30;
        /// <summary>Free bytes of the device's storage, as StatFs reports them for any of its folders.</summary>
        public static long FreeBytes { get; set; } = DefaultFreeBytes;
    }
}

namespace Android.Content
{
    public partial class Context
    {
        /// <summary>The app's folder on the shared storage: here the device's storage (HOME).</summary>
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(System.Environment.GetEnvironmentVariable("HOME"));
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}

namespace Android.OS
{
    public class StatFs
    {
        public StatFs(string path) { }
        public long AvailableBytes => DeviceState.FreeBytes;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
