/*
 * Resolves a display name for a phone number. A platform subclass supplies the contact-book
 * lookup, and when that gives nothing or throws, the number is searched as an organization in a
 * local database opened when the detector is created. Dispose releases that database unit of work
 * only once.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PhonesDAL;
using Xamarin.Essentials;

namespace LorbeNo.Detection
{
    /// <summary>
    /// Определение номера для абонентов без идентификатора
    /// </summary>
    public abstract class AbstractCallerNameDetector : IDisposable
    {
        private readonly IUnitOfWork unitOfWork;

        public AbstractCallerNameDetector()
        {
            var dbPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                Constants.DbFileName);
            // The context is opened on the main database file in the personal documents folder and
            // held for the detector's whole lifetime.
            unitOfWork = new UnitOfWork(new PhonesContext(dbPath));
        }

        private bool isDisposed = false;


        public void Dispose()
        {
            if (isDisposed) return;

            if (unitOfWork != null)
                unitOfWork.Dispose();

            isDisposed = true;
        }

        public async Task<string> GetCaller(string phoneNumber)
        {
            string callerName = null;

            // Any exception from the subclass lookup is swallowed, so a failure there falls
            // through to the database search instead of failing the call.
            try
            {
                callerName = GetCallerFromContacts(phoneNumber);
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(callerName))
            {
                // Fetch from local cached db
                callerName = await GetCallerFromDb(phoneNumber);
            }

            return callerName;
        }

        public async Task<string> GetCallerFromDb(string phoneNumber)
        {
            return await unitOfWork.SearchRepository.GetOrganizationNameByNumberAsync(phoneNumber);
        }

        public abstract string GetCallerFromContacts(string phoneNumber);
    }
}
