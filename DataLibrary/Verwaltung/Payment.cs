/*
 * Stores how an order is paid, by bank account or credit card, with timestamps.
 */
using MongoDB.Entities;

namespace DataLibrary.Verwaltung
{
    public class Payment : Entity, ICreatedOn, IModifiedOn
    {
        /// <summary>
        /// New payments default to SEPA.
        /// </summary>
        public EnumPaymentMethod PaymentMethod { get; set; } = EnumPaymentMethod.Sepa;
        public BankAccount? BankAccount { get; set; }
        public CreditCard? CreditCard { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}
