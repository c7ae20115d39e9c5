/*
 * Defines one data entry about a card and its holder: card number and data type, access, creation
 * and sale dates, club and customer links, pricing with Discount and NewPriceValue, bill
 * references and round counts. Most numbers are nullable, but Id, MaxRounds and RestRounds are
 * not.
 */
using System;

namespace BrilaLia.Base.Interfaces
{
    public interface IData
    {
        int? CardNumber { get; set; }

        /// <summary>
        /// This is a string, and ICardMetaData.Booking also takes a string data type.
        /// </summary>
        string DataType { get; set; }

        string LastName { get; set; }

        string FirstName { get; set; }

        int? CustomerClubId { get; set; }

        string CustId { get; set; }

        DateTime? AccessDate { get; set; }

        int? ClubId { get; set; }

        string Remarks { get; set; }

        int? Acceptance { get; set; }

        int? Price { get; set; }

        string RemarkPlus { get; set; }

        string ClubLabel { get; set; }

        int? BonId { get; set; }

        int? BillId { get; set; }

        decimal? Discount { get; set; }

        decimal? NewPriceValue { get; set; }

        DateTime? Created { get; set; }

        int Id { get; set; }

        DateTime? ValidDate { get; set; }

        bool? IsClosed { get; set; }

        string BillPath { get; set; }

        DateTime? Eingeloest { get; set; }

        string History { get; set; }

        string Plz { get; set; }

        string KundenPin { get; set; }

        int MaxRounds { get; set; }

        /// <summary>
        /// A decimal, like the RestRounds figures on CardStatusResponse and CommissionGroup, while
        /// MaxRounds and Rounds are ints.
        /// </summary>
        decimal RestRounds { get; set; }

        int? Rounds { get; set; }

        string Telefon { get; set; }

        string Email { get; set; }

        string Ean { get; set; }

        string DgvAusweis { get; set; }

        string Kartentyp { get; set; }

        DateTime? SoldDate { get; set; }
    }
}
