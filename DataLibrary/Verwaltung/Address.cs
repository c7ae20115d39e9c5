/*
 * Entity for a postal and contact address with creation and modification timestamps, linked to its
 * owning customer through a One<Customer> reference. New instances default to Country
 * "Deutschland", Clearing false and AddressType Original. The address type is written to BSON by
 * UnderlineEnumSerializer and to JSON as its enum name. Customer keeps its own Address array,
 * which its constructor seeds with one Original address.
 */
using System;
using System.Text.Json.Serialization;
using DataLibrary.Pelroro;
using MongoDB.Entities;

using MongoDB.Bson.Serialization.Attributes;

namespace DataLibrary.Verwaltung;

public class Address : Entity, ICreatedOn, IModifiedOn
{
    public Address()
    {
    }

    public string Company1 { get; set; }
    public string Company2 { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string Street { get; set; }
    public string PostalCode { get; set; }
    public string City { get; set; }
    public string CareOf { get; set; }
    /// <summary>
    /// Holds a reference to the owning customer rather than an embedded copy; it starts as null
    /// despite the non-null annotation.
    /// </summary>
    public One<Customer> Customer { get; set; } = null!;
    public string Country { get; set; } = "Deutschland";
    public bool? Clearing { get; set; } = false;

    [JsonConverter(typeof(JsonStringEnumConverter))]
    [BsonSerializer(typeof(UnderlineEnumSerializer<EnumAddressType>))]
    public EnumAddressType AddressType { get; set; } = EnumAddressType.Original;

    public DateTime CreatedOn { get; set; }

    public DateTime ModifiedOn { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string Email { get; set; }
}
