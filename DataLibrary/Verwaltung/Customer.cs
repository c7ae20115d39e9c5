/*
 * Root of the type hierarchy stored in the "Customer" collection. BCustomer and VCustomer are
 * registered as known types, so saved documents carry a discriminator and load back as their
 * subtype. BsonIgnoreExtraElements lets documents with fields this class lacks still load. Instead
 * of deriving from Entity, the class implements IEntity itself, and its ID is taken from
 * CustomerId when the library finds no ID on save. The constructor seeds one Original address.
 */
using MongoDB.Entities;
using System;
using System.Text.Json.Serialization;
using DataLibrary.Pelroro;
using MongoDB.Bson.Serialization.Attributes;

namespace DataLibrary.Verwaltung;

[Collection("Customer")]
[BsonDiscriminator(RootClass = true)]
[BsonIgnoreExtraElements]
[BsonKnownTypes(typeof(BCustomer), typeof(VCustomer))]
public class Customer : IEntity, ICreatedOn, IModifiedOn
{
   [BsonId]
   public string ID { get; set; }
   public Customer()
   {
      // Every new customer starts with one address of type Original; a loaded document replaces
      // this array with its stored addresses.
      Addresses = [new Address { AddressType = EnumAddressType.Original }];
   }
    public int CustomerId { get; set; }
    public Address[] Addresses { get; set; }
    public string Company1 { get; set; }
    public string Company2 { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string Email { get; set; }
    public string Homepage { get; set; }
    public string Phone { get; set; }
    public string Mobile { get; set; }
    public string Remarks { get; set; }
    public decimal Discount { get; set; }
    public string MandateReference { get; set; }
    public Date MandateDate { get; set; }
    public int MandateCounter { get; set; } = 0;
    public int DgvNr { get; set; }
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [BsonSerializer(typeof(UnderlineEnumSerializer<EnumCustomerType>))]
    public EnumCustomerType CustomerType { get; set; } = EnumCustomerType.Private;
    public bool GetInfos { get; set; } = true;
    public string Country { get; set; } = "Deutschland";
    public DateTime CreatedOn { get; set; }
    public DateTime ModifiedOn { get; set; }

    public object GenerateNewID()
    {
        // The ID is CustomerId as text, so CustomerId 1234 gives "1234"; customers sharing a
        // CustomerId get the same ID, and an unset CustomerId gives "0".
        return $"{CustomerId}";
    }
    /// <summary>
    /// A customer without an ID gets one (from its CustomerId) on save; a stored ID is kept.
    /// </summary>
    public bool HasDefaultID()
    {
        return string.IsNullOrEmpty(ID);
    }
    public string AlertRemarks { get; set; }
}
