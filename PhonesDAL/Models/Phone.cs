/*
 * Holds one phone number and its organizations, in the same two ways Organization holds its
 * phones: link rows and a direct list.
 */
using System.Collections.Generic;

namespace PhonesDAL.Models
{
    public class Phone
    {
        public int PhoneId { get; set; }
        public string PhoneNumber { get; set; }
        public List<PhoneOrganization> PhoneOrganizations { get; set; }
        public List<Organization> Organizations { get; set; }
        /// <summary>
        /// Both lists start empty, not null.
        /// </summary>
        public Phone()
        {
            PhoneOrganizations = new List<PhoneOrganization>();
            Organizations = new List<Organization>();
        }
    }
}
