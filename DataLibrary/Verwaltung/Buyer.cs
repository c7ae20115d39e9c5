using System;
using System.Text.Json.Serialization;
using DataLibrary.Pelroro;
using MongoDB.Entities;
using MongoDB.Bson.Serialization.Attributes;

namespace DataLibrary.Verwaltung;

/// <summary>
/// Entity for a buyer identified by CustomerId, with two name lines and a customer type defaulting
/// to Private. The type is written to BSON through UnderlineEnumSerializer and to JSON as its name.
/// </summary>
public class Buyer : Entity, ICreatedOn, IModifiedOn
{
    public Buyer()
    {
    }
   public int CustomerId { get; set; }
   public string Name1 { get; set; }
   public string Name2 { get; set; }

   [JsonConverter(typeof(JsonStringEnumConverter))]
   [BsonSerializer(typeof(UnderlineEnumSerializer<EnumCustomerType>))]
   public EnumCustomerType CustomerType { get; set; } = EnumCustomerType.Private;
   
    public override string ToString()
   {
      // Null name parts concatenate as empty text, and trimming removes the separator when either
      // part is empty.
      return (Name1 +" "+ Name2).Trim();
   }

   public DateTime CreatedOn { get; set; }

   public DateTime ModifiedOn { get; set; }
}
