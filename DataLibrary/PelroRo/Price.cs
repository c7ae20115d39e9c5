/*
 * Price entry per acceptance. It holds a selling price, 18- and 9-hole round prices, card type,
 * two card numbers, validity dates read back as local time, three display lines, a round cap,
 * club, and per-club discounted prices.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class Price : Entity
{
    public int Acceptance { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal Round18Price { get; set; }
    public decimal Round9Price { get; set; }
    public string CardType { get; set; }
    public int? CardNumber1 { get; set; }
    public int? CardNumber2 { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)] public DateTime? ValidFrom { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)] public DateTime? ExpiryDate { get; set; }
    public string DisplayRow1 { get; set; }
    public string DisplayRow2 { get; set; }
    public string DisplayRow3 { get; set; }
    public int? MaxRounds { get; set; }
    public int? ClubId { get; set; }
    public DiscountedPrice[] DiscountPrice { get; set; }
}
