/*
 * Builds database units of work over either the main or the temporary database file, both placed
 * in the personal documents folder by CreateDbPath; each call opens a new context that the caller
 * owns and must dispose.
 */
using System;
using System.IO;
using PhonesDAL;

namespace LorbeNo.Helpers
{
    public static class DbHelper
    {
        public static IUnitOfWork CreateUnitOfWork()
        {
            return new UnitOfWork(new PhonesContext(CreateDbPath(Constants.DbFileName)));
        }

        public static IUnitOfWork CreateUnitOfWorkTempDb()
        {
            return new UnitOfWork(new PhonesContext(CreateDbPath(Constants.DbTempFileName)));
        }

        public static string CreateDbPath(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
        }
    }
}
