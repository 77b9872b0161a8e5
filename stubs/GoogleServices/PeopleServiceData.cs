// Replacement for Google.Apis.PeopleService.v1.Data (package Google.Apis.PeopleService.v1, not
// served here): the data classes of the People API v1 with only the members that AgendaSync
// reads and sets, and the request and response bodies of the calls it makes.
using System.Collections.Generic;

namespace Google.Apis.PeopleService.v1.Data
{
    public class Person
    {
        public string ResourceName { get; set; }
        public IList<Name> Names { get; set; }
        public IList<UserDefined> UserDefined { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; }
        public IList<PhoneNumber> PhoneNumbers { get; set; }
        public IList<Birthday> Birthdays { get; set; }
        public IList<Address> Addresses { get; set; }
        public IList<Biography> Biographies { get; set; }
        public IList<Membership> Memberships { get; set; }
    }

    public class Name
    {
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
    }

    public class UserDefined
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class EmailAddress
    {
        public string Value { get; set; }
    }

    public class PhoneNumber
    {
        public string Value { get; set; }
        public string Type { get; set; }
    }

    public class Birthday
    {
        public Date Date { get; set; }
    }

    public class Date
    {
        public int? Day { get; set; }
        public int? Month { get; set; }
        public int? Year { get; set; }
    }

    public class Address
    {
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
    }

    public class Biography
    {
        public string Value { get; set; }
    }

    public class Membership
    {
        public ContactGroupMembership ContactGroupMembership { get; set; }
    }

    public class ContactGroupMembership
    {
        public string ContactGroupId { get; set; }
    }

    public class ContactGroup
    {
        public string ResourceName { get; set; }
        public string Name { get; set; }
    }

    public class ListConnectionsResponse
    {
        public IList<Person> Connections { get; set; }
        public string NextPageToken { get; set; }
    }

    public class ListContactGroupsResponse
    {
        public IList<ContactGroup> ContactGroups { get; set; }
    }

    public class CreateContactGroupRequest
    {
        public ContactGroup ContactGroup { get; set; }
    }

    public class ModifyContactGroupMembersRequest
    {
        public IList<string> ResourceNamesToAdd { get; set; }
    }

    /// <summary>
    /// Has no members in this stub, while the library's response carries the resource names that
    /// were not found and those that could not be removed.
    /// </summary>
    public class ModifyContactGroupMembersResponse
    {
    }

    public class Empty
    {
    }
}
