/*
 * Groups the three directory repositories behind one disposable object; the callers shown create
 * one per operation and dispose it. SaveChanges writes pending changes.
 */
using System;
using System.Threading.Tasks;
using PhonesDAL.Repository;

namespace PhonesDAL
{
    public interface IUnitOfWork : IDisposable
    {
        IPhoneRepository PhoneRepository { get; }
        ISearchRepository SearchRepository { get; }
        IDataVersionRepository DataVersionRepository { get; }
        Task SaveChanges();
    }
}
