/*
 * Stored MongoDB entity with prices per DgvNr and Acceptance; BsonIgnoreExtraElements lets
 * documents with extra fields load without errors.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace PelroRo.Models;

[BsonIgnoreExtraElements]
public class CardPrice : Entity
{
    public int DgvNr { get; set; }

    public int Acceptance { get; set; }

    public decimal SellingPrice { get; set; }

    public decimal RoundPrice { get; set; }

    public decimal? DiscountPrice { get; set; }

    public decimal? RoundPriceLastYear { get; set; }
}
