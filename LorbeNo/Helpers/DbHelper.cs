using System;
using System.IO;
using PhonesDAL;

namespace LorbeNo.Helpers
{
    public static class DbHelper
    {
        public static IUnitOfWork CreateUnitOfWork()
        {
            // Same file name and folder as the detector's own database, so both open one database.
            string dbFileName = "phones.db";
            string dbPath = CreateDbPath(dbFileName);
            return new UnitOfWork(new PhonesContext(dbPath));
        }

        public static IUnitOfWork CreateUnitOfWorkTempDb()
        {
            // A separate file in the same folder, kept apart from phones.db.
            string dbFileName = "phonesTemp.db";
            string dbPath = CreateDbPath(dbFileName);
            return new UnitOfWork(new PhonesContext(dbPath));
        }

        public static string CreateDbPath(string fileName)
        {
            // Resolves to the app's personal documents folder on the device.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
        }
    }
}
