/*
 * Tests app start-up on a fresh test device: a first start shows three tabs, creates one
 * notification channel and leaves database version 1, while a downloaded temp database replaces
 * the local one only if newer and is deleted either way.
 */
using System.IO;
using LorbeNo.Helpers;
using Microsoft.Data.Sqlite;
using PhoneDetectorCommon.Services.Data;
using Xunit;

namespace LorbeNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherStartShowsTheThreeTabsAndCopiesTheDatabase()
        {
            TestDevice.NewStorage();

            TestDevice.Start();

            Assert.StartsWith("Tabs: Calls | Search | Settings", TestDevice.Screen());
            using var service = new DatabaseFileService(DbHelper.CreateUnitOfWork());
            Assert.Equal(1, service.GetLocalDataVersion());
            Assert.Single(Android.DeviceState.NotificationChannels);
        }

        [Theory]
        [InlineData(2, 2)]
        [InlineData(1, 3)]
        public void StartAppliesOnlyANewerDownloadedDatabaseAndDeletesIt(int downloaded, int expected)
        {
            var storage = TestDevice.NewStorage();
            // The existing version is 1 in the (2, 2) case, so the download wins, and 3 in the (1,
            // 3) case, so the older download is discarded.
            TestDevice.CreateDatabase(Path.Combine(storage, "phones.db"), expected == 2 ? 1 : 3);
            TestDevice.CreateDatabase(Path.Combine(storage, "phonesTemp.db"), downloaded);
            // Drops pooled connections left from creating both files so Start can replace or
            // delete them.
            SqliteConnection.ClearAllPools();

            TestDevice.Start();

            Assert.False(File.Exists(Path.Combine(storage, "phonesTemp.db")));
            using var service = new DatabaseFileService(DbHelper.CreateUnitOfWork());
            Assert.Equal(expected, service.GetLocalDataVersion());
        }
    }
}
