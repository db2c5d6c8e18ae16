/*
 * Flat row joining a phone number, a link's DeleteDate and organization details, with no ids or
 * nested lists.
 */
using System;

namespace PhonesDAL.Models
{
    public class PhoneOrganizationUnion
    {
	    public string PhoneNumber {get; set;}
	    public DateTime? DeleteDate {get; set;}
	    public string OrganizationName {get; set;}
	    public string BusinessStatus {get; set;}
	    public string FormattedAddress {get; set;}
	    public string MapUrl {get; set;}
	    public string OpeningHours {get; set;}
	    public string Website {get; set;}
    }
}
