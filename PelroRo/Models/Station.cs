/*
 * Station record satisfying IStation, with club label, sold and access counters and flags.
 * Acceptance is a string here, unlike the int used in other models, and ActiveYears starts as null
 * until assigned.
 */
using System.ComponentModel.DataAnnotations;
using BrilaLia.Base.Interfaces;

namespace PelroRo.Models;

public class Station : IStation
{
    public int? StationId { get; set; }

    public int ClubId { get; set; }

    public string? ClubLabel { get; set; }

    public string? Acceptance { get; set; }

    public string ActiveYears { get; set; } = null!;

    public int Active { get; set; }

    public int Sold0 { get; set; }

    public int Sold1 { get; set; }

    public int Sold2 { get; set; }

    public int Access0 { get; set; }

    public int Access1 { get; set; }

    public int Access2 { get; set; }

    public string? Mandant { get; set; }

    public int Id { get; set; }

    public bool? NinerRounds { get; set; }
}
