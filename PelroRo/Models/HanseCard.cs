/*
 * Holds optional club and price values, a long count and a data type string.
 */
namespace PelroRo.Models;

public class HanseCard
{
    public int? ClubId { get; set; }

    public string DataType { get; set; }

    public int? Price { get; set; }

    public long? Count { get; set; }
}
