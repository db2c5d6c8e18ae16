/*
 * Wraps an EF Core PhonesContext to find, add and update organizations, phones and the link rows
 * joining them, and to run raw SQL and open transactions. The Add and Update methods only stage
 * changes in the context's change tracker, and nothing here saves them. Lookups return null when
 * no row matches.
 */
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using PhonesDAL.Models;

namespace PhonesDAL.Repository
{
    public class PhoneRepository : IPhoneRepository
    {
        private readonly PhonesContext context;
        
        public PhoneRepository(PhonesContext context)
        {
            this.context = context;
        }

        public void AddOrganization(Organization organization)
        {
            context.Organizations.Add(organization);
        }

        public void UpdateOrganization(Organization organization)
        {
            context.Organizations.Update(organization);
        }

        public async Task<Organization> GetOrganization(string placeId)
        {
            return await context.Organizations.FirstOrDefaultAsync(x => x.PlaceId == placeId);
        }

        public void AddPhone(Phone phone)
        {
            context.Phones.Add(phone);
        }

        public void UpdatePhone(Phone phone)
        {
            context.Phones.Update(phone);
        }

        public async Task<Phone> GetPhone(string phoneNumber)
        {         
            return await context.Phones.FirstOrDefaultAsync(x => x.PhoneNumber == phoneNumber);
        }

        public async Task<PhoneOrganization> GetPhoneOrganization(int phoneId, int organizationId)
        {
            // Matches on both ids only, so the row found may already carry a DeleteDate.
            return await context.PhoneOrganizations.FirstOrDefaultAsync(x =>
                x.OrganizationId == organizationId &&
                x.PhoneId == phoneId);
        }


        public async Task<PhoneOrganization> LastPhoneOrganization(int organizationId)
        {
            // Counts a link with no DeleteDate as the current one; with no ordering, which row
            // comes back when several match is not fixed.
            return await context.PhoneOrganizations.FirstOrDefaultAsync(x =>
                x.OrganizationId == organizationId &&
                x.DeleteDate == null);
        }

       

       
        public void AddPhoneOrganization(int phoneId, int organizationId)
        {
            // Only the two keys are set, so DeleteDate stays null and LastPhoneOrganization treats
            // the new link as current.
            PhoneOrganization phoneOrg = new PhoneOrganization();
            phoneOrg.OrganizationId = organizationId;
            phoneOrg.PhoneId = phoneId;
            context.PhoneOrganizations.Add(phoneOrg);
        }

        public void UpdatePhoneOrganization(PhoneOrganization phoneOrganization)
        {            
            context.PhoneOrganizations.Update(phoneOrganization);
        }

        public void RunSqlScript(string script)
        {
            // Runs against the database at once, outside the change tracker, so staged Adds and
            // Updates are not seen unless saved first.
            context.Database.ExecuteSqlRaw(script);
        }

        public IDbContextTransaction StartTransaction()
        {
            // The caller owns the returned transaction and must commit or dispose it; later saves
            // and scripts on this context run inside it.
            return context.Database.BeginTransaction();
        }
    }
}
