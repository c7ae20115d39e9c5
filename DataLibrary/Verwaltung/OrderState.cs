/*
 * Tracks an order's state, its delivery and invoice numbers and dates, and a SEPA marker, as an
 * entity of its own.
 */
using DataLibrary.Pelroro;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System.Text.Json.Serialization;

namespace DataLibrary.Verwaltung
{
    public class OrderState : Entity
    {
        private EnumOrderState _state;
        private Date? _deliveryDate;
        private string? _deliveryNumber;
        private Date? _invoiceDate;
        private string? _invoiceNumber;
        private string? _sepaCreated;

        public Date? DeliveryDate { get; set; }
        public string? DeliveryNumber { get; set; }
        public Date? InvoiceDate { get; set; }
        public string InvoiceNumber { get; set; }


        /// <summary>
        /// JSON writes the state by name, while BSON uses the project's underline enum serializer,
        /// so both forms stay readable as text.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        [BsonSerializer(typeof(UnderlineEnumSerializer<EnumOrderState>))]
        public EnumOrderState State { get; set; }
        public string? SepaCreated { get; set; }
    }
}
