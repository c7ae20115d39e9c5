/*
 * Customer subtype kept in the shared "Customer" collection and told apart through the base class
 * discriminator; it adds order headers, clearing and handicap fields.
 */
using System.Text.Json.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Verwaltung;

[Collection("Customer")]
[BsonIgnoreExtraElements]
public class BCustomer : Customer
{
    public BCustomer()
    {
        // The one-to-many relation must be initialised in the constructor so that OrderHeaders is
        // usable on new and loaded instances.
        this.InitOneToMany(() => OrderHeaders);
    }

    public Many<OrderHeader, BCustomer> OrderHeaders { get; set; }
    public bool Clearing { get; set; } = false;
    public string Salutation { get; set; } = "Andere";
    public string HandicapIn { get; set; }
    public string HandicapAt { get; set; }
    public override string ToString()
    {
        // Empty parts leave inner double spaces; only the ends are trimmed, so empty companies
        // with names A and B give "A B".
        return $"{Company1} {Company2} {FirstName} {LastName}".Trim();
    }
}
