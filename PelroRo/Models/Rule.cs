/*
 * Rule record tying a club and acceptance to a card number range and optional validity dates, with
 * price amounts, a round limit and an active flag. Its three nullable strings are initialized with
 * null!, so they simply start as null.
 */
using System;

namespace PelroRo.Models;

public class Rule
{
    public int Id { get; set; }

    public int Acceptance { get; set; }

    public string? Name { get; set; } = null!;

    public int ClubId { get; set; }

    public DateTime? ValidFrom { get; set; }

    public DateTime? ValidTill { get; set; }

    public int CardNumberFrom { get; set; }

    public int CardNumberTo { get; set; }

    public decimal SellingPrice { get; set; }

    public decimal AccessPrice { get; set; }

    public int MaxRounds { get; set; }

    public bool RuleActive { get; set; }

    public string? SecondRow { get; set; } = null!;

    public decimal ResellingPrice { get; set; }

    public string? WiederverkaufContent { get; set; } = null!;

    public decimal Pfand { get; set; }
}
