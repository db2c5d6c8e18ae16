/*
 * At startup, the app reads the data version of the local database. If a temporary database file
 * exists and its version is newer, it copies that file over the local database. It then deletes
 * the temporary file and shows the tabbed main page.
 */
using PhoneDetectorCommon.Services.Data;
using LorbeNo.Helpers;
using LorbeNo.Views;
using System;
using System.IO;
using Xamarin.Forms;

namespace LorbeNo
{
    public partial class App : Application
    {
       

        public App()
        {
            InitializeComponent();
            using (var databaseService = new DatabaseFileService(DbHelper.CreateUnitOfWork()))
            {
                var currentDataVersion = databaseService.GetLocalDataVersion();

                var tempDbPath = DbHelper.CreateDbPath(Constants.DbTempFileName);
                var targetDbPath = DbHelper.CreateDbPath(Constants.DbFileName);

                if (File.Exists(tempDbPath))
                {
                    try
                    {
                        using (var service = new DatabaseFileService(DbHelper.CreateUnitOfWorkTempDb()))
                        {
                            var updatedDataVersion = service.GetLocalDataVersion();
                            // A negative result means the local data is older. A temporary file
                            // with an equal or older version is removed without copying.
                            if (currentDataVersion.CompareTo(updatedDataVersion) < 0)
                            {
                                File.Copy(tempDbPath, targetDbPath, true);
                                // Pooled connections opened before the copy would go on reading the old data.
                                Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
                            }
                        }

                        // This runs whether or not the copy happened. If any step throws, the
                        // empty catch skips this delete and startup continues with the existing
                        // database.
                        File.Delete(tempDbPath);
                    }
                    catch
                    {

                    }
                }
            }




            // The main page is created only after the database swap has finished.
            MainPage = new MainTabbedPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
