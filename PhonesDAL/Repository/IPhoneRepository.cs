/*
 * Writes and reads the directory's organizations, phones and links between them. The example saves
 * added rows before looking them up by number or place id, to get the ids AddPhoneOrganization
 * takes. It ends a link by setting DeleteDate and calling UpdatePhoneOrganization rather than
 * removing it. StartTransaction groups several saves.
 */
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Storage;
using PhonesDAL.Models;

namespace PhonesDAL.Repository
{
    public interface IPhoneRepository
    {
        void AddOrganization(Organization organization);
        void UpdateOrganization(Organization organization);
        Task<Organization> GetOrganization(string placeId);
        void AddPhone(Phone phone);
        void UpdatePhone(Phone phone);
        Task<Phone> GetPhone(string phoneNumber);
        Task<PhoneOrganization> GetPhoneOrganization(int phoneId, int organizationId);
        Task<PhoneOrganization> LastPhoneOrganization(int organizationId);
        void AddPhoneOrganization(int phoneId, int organizationId);
        void UpdatePhoneOrganization(PhoneOrganization phoneOrganization);
        void RunSqlScript(string script);
        IDbContextTransaction StartTransaction();
    }
}
