/*
 * Holds one price record with a selling price, a round price and an optional discount, valid from
 * a given local date.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

/// <summary>
/// Stored documents that carry fields this class lacks still load, because those fields are
/// skipped.
/// </summary>
[BsonIgnoreExtraElements]
public class CardPrice : Entity
{
    public int DgvNr { get; set; }
    public int Acceptance { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal RoundPrice { get; set; }
    public decimal? DiscountPrice { get; set; }
    public decimal? RoundPriceLastYear { get; set; }

    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? ValidFrom { get; set; }
}
