/*
 * Groups repository access and saving around one shared PhonesContext. Each repository property
 * builds its repository on first read and returns that same instance afterwards, so every
 * repository tracks changes in one context. Dispose releases that context once, and later calls do
 * nothing.
 */
using System;
using System.Threading.Tasks;
using PhonesDAL.Repository;
using PhonesDAL.Models;
namespace PhonesDAL
{
    public class UnitOfWork: IUnitOfWork, IDisposable
    {
        private readonly PhonesContext context;

        private IPhoneRepository phoneRepository;
        private ISearchRepository searchRepository;
        private IDataVersionRepository dataVersionRepository;

        /// <summary>
        /// Dispose disposes the context passed here, so its lifetime ends with this unit of work.
        /// </summary>
        public UnitOfWork(PhonesContext context)
        {
            this.context = context;
        }
        private bool disposed = false;

        /// <summary>
        /// Persists the changes made through any of the repositories since the last save, because
        /// they all share this context.
        /// </summary>
        public async Task SaveChanges()
        {
            await context.SaveChangesAsync();
        }

        public IPhoneRepository PhoneRepository {
            get{
                // Later reads reuse the cached repository instead of constructing another.
                if(phoneRepository == null)
                {
                    phoneRepository = new PhoneRepository(context);
                }
                return phoneRepository;
            }
        }
        public ISearchRepository SearchRepository {
            get{
                if(searchRepository == null)
                {
                    searchRepository = new SearchRepository(context);
                }
                return searchRepository;
            }
        }
        public IDataVersionRepository DataVersionRepository {
            get{
                if(dataVersionRepository == null)
                {
                    dataVersionRepository = new DataVersionRepository(context);
                }
                return dataVersionRepository;
            }
        }

         public void Dispose()
        {
            if (disposed)
                return;
            context.Dispose();
            disposed = true;
        }
    }
}
