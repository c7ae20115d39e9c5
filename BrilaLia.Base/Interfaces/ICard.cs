/*
 * Defines a card record: identity and holder names, validity and closing details, price, club and
 * order links, group membership and usage figures, all as read-write properties. Nullable members
 * such as OwnerId or ValidTill mark values that may be absent, while ClosedIn and Price are plain
 * ints.
 */
using System;

namespace BrilaLia.Base.Interfaces
{
    public interface ICard
    {
        string CustId { get; set; }

        int CardNumber { get; set; }

        string LastName { get; set; }

        string FirstName { get; set; }

        int? OwnerId { get; set; }

        DateTime? ClosedDate { get; set; }

        int ClosedIn { get; set; }

        string ClosedReason { get; set; }

        int Price { get; set; }

        string ClubName { get; set; }

        DateTime? ConfigDate { get; set; }

        string CardLabel { get; set; }

        /// <summary>
        /// This is a nullable int here, while MandantType and ICardMetaData hold acceptance codes
        /// as strings.
        /// </summary>
        int? Acceptance { get; set; }

        DateTime? ValidTill { get; set; }

        DateTime? ValidFrom { get; set; }

        string PrintName { get; set; }

        string Reason { get; set; }

        string Back { get; set; }

        string FirstUsed { get; set; }

        string Sold { get; set; }

        int? ClubId { get; set; }

        int? OrderId { get; set; }

        int? OrderPositionId { get; set; }

        int Id { get; set; }

        bool Closed { get; set; }

        bool? NoShowChanger { get; set; }

        int? MaxEntries { get; set; }

        decimal? Verfallen { get; set; }

        decimal? Played { get; set; }

        /// <summary>
        /// A DateOnly, unlike the DateTime validity dates, so it carries no time of day.
        /// </summary>
        DateOnly? ValidExtendedTill { get; set; }

        bool? MarkedAsExtended { get; set; }

        string Group { get; set; }

        int? GroupNr { get; set; }
    }
}
