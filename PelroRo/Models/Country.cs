/*
 * Data holder with a key and one optional country text.
 */
namespace PelroRo.Models;

public class Country
{
    public string? Country1 { get; set; }

    public int Id { get; set; }
}
