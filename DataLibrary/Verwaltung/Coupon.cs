using MongoDB.Entities;
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace DataLibrary.Verwaltung
{
    /// <summary>
    /// Entity for a coupon with a code, value and acceptance. It has a validity window of two
    /// MongoDB.Entities Date values, a redeemed flag with its date, and optional links to a bill
    /// and a customer. Order embeds a Coupon directly rather than referencing it.
    /// </summary>
    public class Coupon : Entity, ICreatedOn, IModifiedOn
    {
        public int Acceptance { get; set; }
        public string CouponCode { get; set; } = null!;
        public string MandateName { get; set; }
        public Date ValidFrom { get; set; }
        public Date ValidTill { get; set; }
        public bool IsRedeemed { get; set; }
        public Date Redeemed { get; set; }
        public decimal Value { get; set; }
        public int Position { get; set; }
        public string BillId { get; set; }
        public int? CustomerId { get; set; }
        public bool Assigned { get; set; }
        public Coupon()
        {

        }

         public DateTime CreatedOn { get; set; }

         public DateTime ModifiedOn { get; set; }
    }
}
