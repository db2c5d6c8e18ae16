/*
 * Declares the search contract over phone and organization records: paged search with a matching
 * count, history existence checks and lookups, and lookups of phones and organizations by number
 * or id.
 */
using PhonesDAL.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PhonesDAL.Repository
{
    public interface ISearchRepository
    {
        /// <summary>
        /// startIndex and amount select one page of matches for query.
        /// </summary>
        public IEnumerable<PhoneOrganizationUnion> SearchPhoneOrganizations(string query, int startIndex, int amount);
        public bool HasPhoneNumberHistory(string phoneNumber);
        public bool HasOrganizationHistory(string organizationName);
        public IEnumerable<PhoneOrganizationUnion> GetPhoneNumberHistory(string phoneNumber);
        public IEnumerable<PhoneOrganizationUnion> GetOrganizationHistory(string organizationName);
        /// <summary>
        /// Takes the same query as SearchPhoneOrganizations, so callers can compute total pages.
        /// </summary>
        int GetSearchItemsCount(string query);
        /// <summary>
        /// Returns IQueryable, so callers can add further query operators before it is enumerated.
        /// </summary>
        public IQueryable<PhoneOrganizationUnion> GetPhoneOrganizationUnionByNumber(string phoneNumber);
        public IQueryable<Phone> GetPhonesByNumber(string phoneNumber, int startIndex, int amount);
        public Task<Organization> GetOrganizationById(int organizationId);
        public string GetOrganizationNameByNumber(string phoneNumber);
        /// <summary>
        /// Asynchronous counterpart of GetOrganizationNameByNumber.
        /// </summary>
        public Task<string> GetOrganizationNameByNumberAsync(string phoneNumber);
    }
}
