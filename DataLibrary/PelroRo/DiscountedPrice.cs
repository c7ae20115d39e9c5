/*
 * Discounted price for one club, keyed by club number.
 */
namespace DataLibrary.Pelroro;

public class DiscountedPrice
{
    public int ClubId { get; set; }
    public decimal Price { get; set; }
}
