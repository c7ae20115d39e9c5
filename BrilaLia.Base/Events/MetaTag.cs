/*
 * Payload for SellMandantCardEvent; MaxRounds is nullable, and the other numbers default to zero.
 */
namespace BrilaLia.Base.Events;

public class MetaTag
{
    public int Acceptance { get; set; }
    public decimal RoundPrice { get; set; }
    public int? MaxRounds { get; set; }
    public decimal SellPrice { get; set; }
    public decimal DiscountedPrice { get; set; }
}
