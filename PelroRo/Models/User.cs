/*
 * User record with optional name fields, a Kuerzel and an optional logged-in flag.
 */
namespace PelroRo.Models;

public class User
{
    public int Id { get; set; }

    public string? Nachname { get; set; } = null;

    public string? Vorname { get; set; } = null;

    public string? Kuerzel { get; set; } = null;

    public bool? LoggedIn { get; set; }
}
