/*
 * Price for one round type together with its discounts; Discounts starts as an empty list rather
 * than null.
 */
using DataLibrary.CheckinTerminals.Enums;
using MongoDB.Bson;

namespace DataLibrary.CheckinTerminals.Models;

public class RoundPrice
{
    public ObjectId Id { get; set; }
    public RoundType RoundType { get; set; } // 9 holes, 18 holes, driving range
    public decimal Price { get; set; }
    public List<Discount> Discounts { get; set; } = new();
}
