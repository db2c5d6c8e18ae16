/*
 * Reports free storage space in bytes through StatFs, for the personal folder on internal storage
 * and for the app's own external files directory, and is registered with Xamarin.Forms'
 * DependencyService for shared code.
 */
using System;
using Android.App;
using Android.OS;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(DeviceMemoryService))]
namespace LorbeNo.Droid.Services
{
    public class DeviceMemoryService : IDeviceMemoryService
    {
        /// <summary>Free bytes where the app keeps its databases (the personal folder).</summary>
        public long GetAvailableInternalMemorySize() =>
            new StatFs(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).AvailableBytes;

        public long GetAvailableExternalMemorySize() =>
            new StatFs(Application.Context.GetExternalFilesDir(null).AbsolutePath).AvailableBytes;
    }
}
