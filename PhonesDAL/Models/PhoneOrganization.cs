/*
 * Link row that pairs a phone and an organization by their ids, with optional object references to
 * both.
 */
using System;

namespace PhonesDAL.Models
{
    public class PhoneOrganization
    {
        public int PhoneId { get; set; }
        public int OrganizationId { get; set; }
        public DateTime? DeleteDate { get; set; }
        public Phone Phone { get; set; }
        public Organization Organization { get; set; }

    }
}
