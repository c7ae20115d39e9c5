using MongoDB.Entities;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DataLibrary.Verwaltung
{
    /// <summary>
    /// Entity for one order line: an embedded Article and optional Coupon, a reference to its
    /// OrderHeader, a quantity and a per-unit discount. Its ID combines the header and position
    /// numbers. Generate must be called after Article, Quantity and Discount are set, because
    /// OrderValue and DiscountTotal are only computed there.
    /// </summary>
    public class Order : IEntity, ICreatedOn, IModifiedOn
    {
        public One<OrderHeader> Header { get; set; }
        public Article Article { get; set; }
        public int CustomerId { get; set; }
        public int HeaderId { get; set; }
        public int Position { get; set; }
        public decimal? Discount { get; set; }
        public decimal OrderValue { get; set; }
        public int Acceptance { get; set; }
        public int Quantity { get; set; }
        public bool IsDigital { get; set; }
        public string ArticleName { get; set;}
        public decimal DiscountTotal { get; set;}
        public string Card1 { get; set; }
        public string Card2 { get; set; }
        public Coupon Coupon { get; set; }
        public object GenerateNewID()
        {
            // Header 42, position 3 gives "42.3", so position numbers must be unique within a
            // header.
            return $"{HeaderId}.{Position}";
        }
        public bool HasDefaultID()
        {
            // The library generates an ID only while HeaderId is 0, regardless of whether ID is
            // already set.
            return HeaderId == 0;
        }
        public void Generate()
        {
            // Throws without an Article because the unit value comes from it.
            if (Article == null) throw new ArgumentNullException();
            // Discount is per unit, and null counts as zero: Value 10, Quantity 3, Discount 2
            // gives OrderValue 24.
            OrderValue = Article.Value *Quantity - Quantity * (Discount ?? 0.00M);
            // Same example: DiscountTotal is 6, and OrderValue plus DiscountTotal equals Value
            // times Quantity.
            DiscountTotal = Quantity * (Discount ?? 0.00M);
        }
        [BsonId]

        public string ID { get; set; }
        public DateTime CreatedOn { get ; set ; }
        public DateTime ModifiedOn { get ; set ; }
    }
}
