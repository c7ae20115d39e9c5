/*
 * Named discount with a price and a DiscountType; new instances start active, with an empty name
 * rather than null.
 */
using DataLibrary.CheckinTerminals.Enums;
using MongoDB.Bson;
using System;

namespace DataLibrary.CheckinTerminals.Models
{
    public class Discount
    {
        public ObjectId Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public DiscountType Type { get; set; }
        public bool IsActive { get; set; } = true;
    }
}
