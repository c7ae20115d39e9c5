/*
 * Stored price entity satisfying IPrice, with a selling price, Round18Price and Round9Price, an
 * optional card number range, validity dates and three display rows.
 */
using MongoDB.Entities;
using System;
using BrilaLia.Base.Interfaces;

namespace PelroRo.MongoModels;

public class Price : Entity, IPrice
{
    public int Acceptance { get; set; }

    public decimal SellingPrice { get; set; }

    public decimal Round18Price { get; set; }

    public decimal Round9Price { get; set; }

    public string? CardType { get; set; }

    public int? CardNumber1 { get; set; }

    public int? CardNumber2 { get; set; }

    public DateTime? ValidFrom { get; set; }

    public DateTime? ExpiryDate { get; set; }

    public string? DisplayRow1 { get; set; }

    public string? DisplayRow2 { get; set; }

    public string? DisplayRow3 { get; set; }

    public int? MaxRounds { get; set; }

    public int? ClubId { get; set; }

    /// <summary>
    /// Per-club prices, each entry pairing a ClubId with a price; the array is nullable, so callers
    /// must check it before looking up a club.
    /// </summary>
    public DiscountedPrice[]? DiscountPrice { get; set; }
}
