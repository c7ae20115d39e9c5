/*
 * MongoDB.Entities entity stored in the GolfCustomer collection, whose ID is derived from
 * CustomerId; Active defaults to false.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace PelroRo.Models;

[BsonIgnoreExtraElements]
[Collection("GolfCustomer")]
public class GolfCustomer : IEntity
{
    [BsonId] public string ID { get; set; } = null!;

    public Mandate[]? Mandates { get; set; }

    public string Company1 { get; set; } = null!;
    public string Company2 { get; set; } = null!;
    public string? LastName { get; set; }
    public string? FirstName { get; set; }
    public string ShortName { get; set; } = null!;
    public int DgvNr { get; set; }
    public int CustomerId { get; set; }

    public bool? Active { get; set; } = false;

    /// <summary>
    /// Returns CustomerId as text, e.g. 4711 gives "4711", so equal CustomerIds yield equal IDs.
    /// </summary>
    public object GenerateNewID()
    {
        return $"{CustomerId}";
    }

    public bool HasDefaultID()
    {
        return string.IsNullOrEmpty(ID);
    }

    /// <summary>
    /// Trim removes only outer spaces: Company1 "A", LastName "B" and empty middle parts give "A
    /// B".
    /// </summary>
    public override string ToString()
    {
        return $"{Company1} {Company2} {FirstName} {LastName}".Trim();
    }
}
