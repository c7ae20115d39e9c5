/*
 * Data holder linking an optional club label and club ID to a key.
 */
namespace PelroRo.Models;

public class Club
{
    public string? RepId { get; set; }

    public string? ClubLabel { get; set; }

    public int? ClubId { get; set; }

    public int Id { get; set; }
}
