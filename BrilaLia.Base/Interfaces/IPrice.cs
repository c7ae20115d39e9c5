/*
 * Describes a price entry for an acceptance and card type: a selling price, separate 18-round and
 * 9-round prices, two optional card numbers, an optional validity period and three display text
 * rows.
 */
namespace BrilaLia.Base.Interfaces;

public interface IPrice
{
    int Acceptance { get; set; }

    decimal SellingPrice { get; set; }

    decimal Round18Price { get; set; }

    decimal Round9Price { get; set; }

    string CardType { get; set; }

    int? CardNumber1 { get; set; }

    int? CardNumber2 { get; set; }

    DateTime? ValidFrom { get; set; }

    DateTime? ExpiryDate { get; set; }

    string DisplayRow1 { get; set; }

    string DisplayRow2 { get; set; }

    string DisplayRow3 { get; set; }
}
