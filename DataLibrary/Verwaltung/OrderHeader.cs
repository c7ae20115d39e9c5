/*
 * An order header groups many Order entities under one customer and keeps a running Total. It sets
 * its own string ID instead of a generated one. AddOrder and RemoveOrderReference change the link
 * and Total together, so Total matches the linked orders only if every change goes through them.
 */
using DataLibrary.Pelroro;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace DataLibrary.Verwaltung
{
    public class OrderHeader : IEntity, ICreatedOn, IModifiedOn
    {
        public One<BCustomer> Customer { get; set; }
        public Many<Order, OrderHeader> Orders { get; set; }
        public string ClearingType { get; set; } = "Privat";
        public string ContactPer { get; set; } = "Internet";
        public decimal Porto { get; set; } = 0.00M;
        public Payment Payment { get; set; }
        public int CustomerId { get; set; }
        public int HeaderOrderId { get; set; }
        public decimal Provision { get; set; }
        public bool PaymentInAdvance { get; set; }
        public int? OnlineOrderNumber { get; set; }

        /// <summary>
        /// With HeaderOrderId 123 and OnlineOrderNumber 42 this gives "123-00042". If
        /// OnlineOrderNumber is null, 0 or negative, it gives "123".
        /// </summary>
        public object GenerateNewID()
        {
            if (OnlineOrderNumber.HasValue && OnlineOrderNumber.Value > 0)
                return $"{HeaderOrderId}-{OnlineOrderNumber.Value:00000}";
            return $"{HeaderOrderId}";
        }
        /// <summary>
        /// A HeaderOrderId of 0 counts as having no ID yet.
        /// </summary>
        public bool HasDefaultID() => HeaderOrderId == 0;
        public OrderHeader() => this.InitOneToMany(() => Orders);

        [BsonId]
        public string ID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public OrderState OrderState { get; set; }
        public Date OrderDate { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))]
        [BsonSerializer(typeof(UnderlineEnumSerializer<EnumBillingType>))]
        public EnumBillingType BillingType { get; set; }
        public decimal Total { get; set; }
        public Buyer Buyer { get; set; }
        public string ArticleNames { get; set; }
        /// <summary>
        /// A selection flag that is kept out of mapping and out of preserving saves.
        /// </summary>
        [NotMapped]
        [DontPreserve]
        public bool IsSelected { get; set; }
        public decimal OrderShippingAmount { get; set; }

        /// <summary>
        /// Total is raised once the add completes, so callers await this before saving the header;
        /// a failed add reaches them.
        /// </summary>
        public async Task AddOrder(Order order)
        {
            await Orders.AddAsync(order);
            Total += order.OrderValue;
        }

        /// <summary>
        /// The order's Header is cleared before the link is removed. Total drops only after
        /// RemoveAsync completes, so a failed removal leaves Total as it was.
        /// </summary>
        public async Task RemoveOrderReference(Order order)
        {
            order.Header = null;
            await Orders.RemoveAsync(order);
            Total -= order.OrderValue;
        }
    }
}
