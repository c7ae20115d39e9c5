/*
 * Data holder pairing an optional string key and timestamp with raw byte content.
 */
using System;

namespace PelroRo.Models;

public class Bon
{
    public string? BonId { get; set; }

    public DateTime? BonDate { get; set; }

    public byte[]? Bon1 { get; set; }

    public int Id { get; set; }
}
