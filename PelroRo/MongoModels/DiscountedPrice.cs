/*
 * Pairs a club ID with a decimal price, used by Price.DiscountPrice.
 */
namespace PelroRo.MongoModels;

public class DiscountedPrice
{
    public int ClubId { get; set; }
    public decimal Price { get; set; }
}
