/*
 * Minimal club entity pairing a Dgv number with an optional club name.
 */
using MongoDB.Entities;

namespace DataLibrary.CheckinTerminals.Models;

public class Club : Entity
{
    public int Dgv { get; set; }
    public string? ClubName { get; set; } = null;
}
