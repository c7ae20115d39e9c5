/*
 * Flat record that satisfies IData, holding one card event with card, customer, club, price,
 * billing and round values. All members are auto-properties, and nothing here checks that they
 * agree with one another.
 */
using System;
using BrilaLia.Base.Interfaces;

namespace PelroRo.Models;

public class Data : IData
{
    public int? CardNumber { get; set; }

    public string? DataType { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public int? CustomerClubId { get; set; }

    public string? CustId { get; set; }

    public DateTime? AccessDate { get; set; }

    public int? ClubId { get; set; }

    public string? Remarks { get; set; }

    public int? Acceptance { get; set; }

    public int? Price { get; set; }

    public string? RemarkPlus { get; set; }

    public string? ClubLabel { get; set; }

    public int? BonId { get; set; }

    public int? BillId { get; set; }

    /// <summary>
    /// Discount and NewPriceValue are nullable decimals, while Price is a nullable int.
    /// </summary>
    public decimal? Discount { get; set; }

    public decimal? NewPriceValue { get; set; }

    public DateTime? Created { get; set; }

    public int Id { get; set; }

    public DateTime? ValidDate { get; set; }

    public bool? IsClosed { get; set; }

    public string? BillPath { get; set; }

    public DateTime? Eingeloest { get; set; }

    public string? History { get; set; }

    public string? Plz { get; set; }

    public string? KundenPin { get; set; }

    /// <summary>
    /// MaxRounds is an int while RestRounds is a decimal, so remaining rounds can hold fractions
    /// such as 0.5.
    /// </summary>
    public int MaxRounds { get; set; }

    public decimal RestRounds { get; set; }

    public int? Rounds { get; set; }

    public string? Telefon { get; set; }

    public string? Email { get; set; }

    public string? Ean { get; set; }

    public string? DgvAusweis { get; set; }

    public string? Kartentyp { get; set; }

    public DateTime? SoldDate { get; set; }

    public bool? Inactive { get; set; }
}
