using System;
using System.IO;
using Android;
using Android.Content;
using LorbeNo.Droid;
using PhonesDAL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorbeNo.Tests
{
    /// <summary>A new stand-in device with its storage in a scratch folder, and the app started on it.</summary>
    public static class TestDevice
    {
        /// <summary>The app's personal folder (MyDocuments) on a new device.</summary>
        public static string NewStorage()
        {
            DeviceState.Reset();
            var home = Path.Combine(Path.GetTempPath(), "lorbeno-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            return Directory.CreateDirectory(Path.Combine(home, "Documents")).FullName;
        }

        public static MainActivity Start()
        {
            DeviceState.Application.StartActivity(new Intent(DeviceState.Application, typeof(MainActivity)));
            return (MainActivity)DeviceState.TopActivity;
        }

        public static string Screen() => string.Join("\n", DeviceState.DescribeScreen());

        /// <summary>A directory database with the schema, the given version and nothing else.</summary>
        public static void CreateDatabase(string path, int version)
        {
            using var context = new PhonesContext(path);
            context.Database.EnsureCreated();
            context.DataVersions.Add(new PhonesDAL.Models.DataVersion { VersionId = version });
            context.SaveChanges();
        }
    }
}
