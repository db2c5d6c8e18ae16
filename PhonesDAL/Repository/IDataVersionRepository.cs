/*
 * Gives the directory's latest data version; the example allows for a null result.
 */
using PhonesDAL.Models;

namespace PhonesDAL.Repository
{
    public interface IDataVersionRepository
    {
        DataVersion GetLastVersion();
    }
}
