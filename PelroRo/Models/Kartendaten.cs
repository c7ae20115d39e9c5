/*
 * Card data record; RestRunden is a float and Gueltigkeit an optional DateOnly, while the string
 * fields start as null.
 */
using System;

namespace PelroRo.Models;

public class Kartendaten
{
    public int Id { get; set; }

    public string Kartenart { get; set; }

    public int Akzeptanz { get; set; }

    public int KartenNr { get; set; }

    public string BarCode { get; set; }

    public DateOnly? Gueltigkeit { get; set; }

    public float RestRunden { get; set; }

    public string Mobil { get; set; }
}
