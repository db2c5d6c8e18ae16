// Stand-in for Xamarin.Essentials (Android build): the members LorbeNo calls, over the stand-in device.
// The state a real device keeps (clipboard, network, opened links) sits in plain public static members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public static class FileSystem
    {
        /// <summary>The app's cache folder in the device's storage, made when first asked for.</summary>
        public static string CacheDirectory =>
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "cache")).FullName;
    }

    public static class Clipboard
    {
        public static string Text { get; set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class Launcher
    {
        /// <summary>Every address handed to the device to open, the newest last.</summary>
        public static readonly List<string> OpenedUris = new List<string>();

        public static Task OpenAsync(string uri)
        {
            OpenedUris.Add(uri);
            return Task.CompletedTask;
        }
    }
}
