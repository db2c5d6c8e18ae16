/*
 * Returns the newest DataVersion row by sorting on VersionId from highest to lowest and taking the
 * first, or null when the table is empty.
 */
using Microsoft.EntityFrameworkCore;
using PhonesDAL.Models;
using System.Linq;

namespace PhonesDAL.Repository
{
    public class DataVersionRepository : IDataVersionRepository
    {
        private readonly PhonesContext context;

        public DataVersionRepository(PhonesContext context)
        {
            this.context = context;
        }

        public DataVersion GetLastVersion()
        {           
            return context.DataVersions.OrderByDescending(x => x.VersionId).FirstOrDefault();
        }
    }
}
