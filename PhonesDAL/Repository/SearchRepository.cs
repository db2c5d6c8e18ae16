/*
 * Answers phone and organization lookups against PhonesContext, mostly as composable queries or
 * eagerly loaded lists. Each PhoneOrganization row links a phone to an organization, and a null
 * DeleteDate marks a current link while a set one marks an ended link kept as history. Name
 * lookups share CreatePhoneOrganizationByNumberQuery, while free-text search and its count share
 * ConstructSearchQuery, so paging and totals always apply the same filters. Methods returning
 * IQueryable run nothing until the caller enumerates them, which must happen while the context is
 * still alive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using PhonesDAL.Models;

namespace PhonesDAL.Repository
{
    public class SearchRepository : ISearchRepository
    {
        private readonly PhonesContext context;
        /// <summary>
        /// Russian-culture text rules, used by ConstructSearchQuery to title-case address words
        /// before matching.
        /// </summary>
        private readonly TextInfo textInfo;


        public SearchRepository(PhonesContext context)
        {
            this.context = context;
            this.textInfo = new CultureInfo("ru").TextInfo;
        }

        public async Task<Organization> GetOrganizationById(int organizationId)
        {
            // FindAsync looks the key up in the context's tracked entities before querying, and
            // yields null when no organization has that id.
            return await this.context.Organizations.FindAsync(organizationId);
        }

        /// <summary>
        /// Explicit interface implementation, so it is callable only through an ISearchRepository
        /// reference.
        /// </summary>
        string ISearchRepository.GetOrganizationNameByNumber(string phoneNumber)
        {
            // Takes the first current link for the exact number; with no match phoneOrganization
            // is null and the method returns null.
            var phoneOrganization = CreatePhoneOrganizationByNumberQuery(phoneNumber).FirstOrDefault();
            return phoneOrganization?.Organization.Name;
        }

        public async Task<String> GetOrganizationNameByNumberAsync(string phoneNumber)
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            var phoneOrganization = await CreatePhoneOrganizationByNumberQuery(phoneNumber).FirstOrDefaultAsync().ConfigureAwait(false);
            return phoneOrganization?.Organization.Name;
        }

        public IQueryable<PhoneOrganizationUnion> GetPhoneOrganizationUnionByNumber(string phoneNumber)
        {
            // Only current links whose number equals phoneNumber exactly, flattened into
            // PhoneOrganizationUnion rows.
            return this.context.PhoneOrganizations
                .Where(x => x.DeleteDate == null)
                .Include(x => x.Phone)
                .Where(x => x.Phone.PhoneNumber.Equals(phoneNumber))
                .Include(x => x.Organization).Select(x => new PhoneOrganizationUnion
                {
                    BusinessStatus = x.Organization.BusinessStatus,
                    DeleteDate = x.DeleteDate,
                    FormattedAddress = x.Organization.FormattedAddress,
                    MapUrl = x.Organization.MapUrl,
                    OpeningHours = x.Organization.OpeningHours,
                    OrganizationName = x.Organization.Name,
                    PhoneNumber = x.Phone.PhoneNumber,
                    Website = x.Organization.Website
                });
        }

        public IQueryable<Phone> GetPhonesByNumber(string phoneNumber, int startIndex, int amount)
        {
            // Matches numbers containing phoneNumber anywhere, then skips startIndex rows and
            // takes amount, loading each phone's links and their organizations.
            return this.context.Phones.Where(x => x.PhoneNumber.Contains(phoneNumber))
                .Skip(startIndex).Take(amount).Include(x => x.PhoneOrganizations).ThenInclude(x => x.Organization);
        }

        public IEnumerable<PhoneOrganizationUnion> SearchPhoneOrganizations(string query, int startIndex,
            int amount)
        {
            // Sorting by organization name before Skip and Take gives pages a defined order; with
            // startIndex 20 and amount 10 this returns rows 21 to 30.
            return ConstructSearchQuery(query).OrderBy(x => x.OrganizationName).Skip(startIndex).Take(amount);
        }

        public int GetSearchItemsCount(string query)
        {
            // Counts the same filtered query that SearchPhoneOrganizations pages, so the two stay
            // consistent for paging.
            return ConstructSearchQuery(query).Count();
        }

        public IEnumerable<PhoneOrganizationUnion> GetPhoneNumberHistory(string phoneNumber)
        {
            // Ended links only, matched by substring of the number, newest deletion first; ToList
            // runs the query immediately.
            return this.context.PhoneOrganizations
                .Where(x => x.DeleteDate != null)
                .Include(x => x.Phone)
                .Where(x => x.Phone.PhoneNumber.Contains(phoneNumber))
                .Include(x => x.Organization).Select(x => new PhoneOrganizationUnion
                {
                    BusinessStatus = x.Organization.BusinessStatus,
                    DeleteDate = x.DeleteDate,
                    FormattedAddress = x.Organization.FormattedAddress,
                    MapUrl = x.Organization.MapUrl,
                    OpeningHours = x.Organization.OpeningHours,
                    OrganizationName = x.Organization.Name,
                    PhoneNumber = x.Phone.PhoneNumber,
                    Website = x.Organization.Website
                }).OrderByDescending(x => x.DeleteDate).ToList();
        }

        public IEnumerable<PhoneOrganizationUnion> GetOrganizationHistory(string organizationName)
        {
            // Same as GetPhoneNumberHistory but keyed on an exact organization name instead of a
            // phone number.
            return this.context.PhoneOrganizations
                .Where(x => x.DeleteDate != null)
                .Include(x => x.Organization)
                .Where(x => x.Organization.Name == organizationName)
                .Include(x => x.Phone).Select(x => new PhoneOrganizationUnion
                {
                    BusinessStatus = x.Organization.BusinessStatus,
                    DeleteDate = x.DeleteDate,
                    FormattedAddress = x.Organization.FormattedAddress,
                    MapUrl = x.Organization.MapUrl,
                    OpeningHours = x.Organization.OpeningHours,
                    OrganizationName = x.Organization.Name,
                    PhoneNumber = x.Phone.PhoneNumber,
                    Website = x.Organization.Website
                }).OrderByDescending(x => x.DeleteDate).ToList();
        }

        public bool HasPhoneNumberHistory(string phoneNumber)
        {
            // True when at least one ended link exists for a number containing phoneNumber.
            return this.context.PhoneOrganizations.Where(x => x.DeleteDate != null)
                .Include(x => x.Phone).Where(x => x.Phone.PhoneNumber.Contains(phoneNumber)).Count() > 0;
        }

        public bool HasOrganizationHistory(string organizationName)
        {
            return this.context.PhoneOrganizations.Where(x => x.DeleteDate != null)
                .Include(x => x.Organization).Where(x => x.Organization.Name == organizationName).Count() > 0;
        }

        private IQueryable<PhoneOrganizationUnion> ConstructSearchQuery(string query)
        {
            // Joins links to phones and then to organizations on their ids, producing one flat row
            // per link.
            var phoneOrgsWithPhones =
                this.context.PhoneOrganizations.Join(this.context.Phones, po => po.PhoneId, phone => phone.PhoneId,
                    (po, phone) => new { po = po, phone = phone });

            var relatedOrganizations =
                phoneOrgsWithPhones.Join(this.context.Organizations, h => h.po.OrganizationId,
                        organization => organization.OrganizationId,
                        (h, organization) => new PhoneOrganizationUnion
                        {
                            PhoneNumber = h.phone.PhoneNumber,
                            BusinessStatus = organization.BusinessStatus,
                            DeleteDate = h.po.DeleteDate,
                            FormattedAddress = organization.FormattedAddress,
                            MapUrl = organization.MapUrl,
                            OrganizationName = organization.Name,
                            OpeningHours = organization.OpeningHours,
                            Website = organization.Website
                        });


            // Splitting on single spaces yields empty entries for repeated spaces, and the check
            // below skips them.
            var words = query.Split(' ');

            foreach (var word in words)
            {
                if (!String.IsNullOrWhiteSpace(word))
                {
                    // Each non-blank word adds its own Where, so every word must match (AND),
                    // while one word may hit any of three fields (OR). For "555 lenina", a current
                    // row must contain "555" somewhere and also contain "LENINA" in the name or
                    // "Lenina" in the address. A query of only spaces adds no filter at all, so
                    // even deleted links are returned. The foreach variable is fresh per
                    // iteration, so each filter keeps its own word.
                    relatedOrganizations = relatedOrganizations.Where(x =>
                        x.DeleteDate == null
                        && (
                            x.PhoneNumber.Contains(word)
                            || x.OrganizationName.Contains(word.ToUpper())
                            || x.FormattedAddress.Contains(textInfo.ToTitleCase(word))));
                }
            }

            return relatedOrganizations;
        }

        private IQueryable<PhoneOrganization> CreatePhoneOrganizationByNumberQuery(string phoneNumber)
        {
            // Current links whose number equals phoneNumber exactly, with Organization loaded so
            // callers can read its Name.
            return this.context.PhoneOrganizations.Where(x => x.DeleteDate == null)
                .Include(x => x.Phone).Where(x => x.Phone.PhoneNumber.Equals(phoneNumber))
                .Include(x => x.Organization);
        }
    }
}
