/*
 * Flat card record that satisfies the ICard interface, holding owner names, club, price, validity
 * dates, closing details and grouping fields. Every member is an auto-property with no logic, so
 * callers fill and read it directly.
 */
using System;
using System.Text.Json.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using BrilaLia.Base.Interfaces;

namespace PelroRo.Models;

public class Card : BrilaLia.Base.Interfaces.ICard
{
    public int CardNumber { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public int? OwnerId { get; set; }

    public DateTime? ClosedDate { get; set; }

    public int ClosedIn { get; set; }

    public string? ClosedReason { get; set; }

    public int Price { get; set; }

    public string? ClubName { get; set; }

    public DateTime? ConfigDate { get; set; }

    public string? CardLabel { get; set; }

    public int? Acceptance { get; set; }

    public DateTime? ValidTill { get; set; }

    public DateTime? ValidFrom { get; set; }

    public string? PrintName { get; set; }

    public string? Reason { get; set; }

    public string? Back { get; set; }

    public string? FirstUsed { get; set; }

    /// <summary>
    /// CustId is non-nullable yet starts as null via null!, so it must be assigned before any code
    /// relies on it.
    /// </summary>
    public string CustId { get; set; } = null!;

    public string? Sold { get; set; }

    public int? ClubId { get; set; }

    public int? OrderId { get; set; }

    public int? OrderPositionId { get; set; }

    public int Id { get; set; }

    public bool Closed { get; set; }

    public bool? NoShowChanger { get; set; }

    public int? MaxEntries { get; set; }

    public decimal? Verfallen { get; set; }

    public decimal? Played { get; set; }

    /// <summary>
    /// ValidExtendedTill is a DateOnly while ValidFrom and ValidTill are DateTime values, so
    /// comparing them needs a conversion.
    /// </summary>
    public DateOnly? ValidExtendedTill { get; set; }

    public bool? MarkedAsExtended { get; set; }

    public string? Group { get; set; }

    public int? GroupNr { get; set; }
}
