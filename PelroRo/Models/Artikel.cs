/*
 * Data holder for a priced item with a validity range given as two DateOnly values, plus quantity,
 * value and club link; the three strings are non-nullable but start as null via null! until
 * assigned.
 */
using System;

namespace PelroRo.Models;

public class Artikel
{
    public int Id { get; set; }

    public int Acceptance { get; set; }

    public decimal Preis { get; set; }

    public bool? Gesperrt { get; set; }

    public DateOnly GueltigVon { get; set; }

    public DateOnly GueltigBis { get; set; }

    public int ArtikelNummer { get; set; }

    public int Menge { get; set; }

    public decimal Wert { get; set; }

    public int ClubId { get; set; }

    public string ArtikelName { get; set; } = null!;

    public string Satzart { get; set; } = null!;

    public string BuchungsMeldung { get; set; } = null!;
}
