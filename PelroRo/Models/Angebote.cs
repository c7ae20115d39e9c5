/*
 * Plain data holder with an integer key, three nullable text fields, optional raw image bytes and
 * a reference string.
 */
namespace PelroRo.Models;

public class Angebote
{
    public int Id { get; set; }

    public string? Angebotsname { get; set; }

    public string? Homepage { get; set; }

    public string? Textfeld { get; set; }

    public byte[]? Bild { get; set; }

    public string? RefKommDgvNr { get; set; }
}
