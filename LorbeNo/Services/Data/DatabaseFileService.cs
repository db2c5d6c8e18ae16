using System;
using PhonesDAL;

namespace PhoneDetectorCommon.Services.Data
{
    /// <summary>Reads what a database file holds about itself; disposing it closes the database.</summary>
    public class DatabaseFileService : IDisposable
    {
        private readonly IUnitOfWork unitOfWork;

        public DatabaseFileService(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        /// <summary>The highest data version in the database, 0 when it has none.</summary>
        public int GetLocalDataVersion()
        {
            return unitOfWork.DataVersionRepository.GetLastVersion()?.VersionId ?? 0;
        }

        public void Dispose()
        {
            unitOfWork.Dispose();
        }
    }
}
