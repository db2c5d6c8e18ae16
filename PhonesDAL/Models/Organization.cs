/*
 * Holds one organization's place details and links it to phones both directly through Phones and
 * through PhoneOrganization link rows, which carry a nullable DeleteDate.
 */
using System.Collections.Generic;

namespace PhonesDAL.Models
{
    public class Organization
    {
        public int OrganizationId { get; set; }
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string BusinessStatus { get; set; }
        public string FormattedAddress { get; set; }
        public string MapUrl { get; set; }
        public string OpeningHours { get; set; }
        public string Website { get; set; }
        public List<PhoneOrganization> PhoneOrganizations { get; set; }
        public List<Phone> Phones { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add or iterate right away.
        /// </summary>
        public Organization()
        {
            PhoneOrganizations = new List<PhoneOrganization>();
            Phones = new List<Phone>();
        }
    }
}
