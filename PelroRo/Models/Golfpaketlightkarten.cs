/*
 * Same shape as Golfpaketkarten: an optional card number and an optional access time.
 */
using System;

namespace PelroRo.Models;

public class Golfpaketlightkarten
{
    public int? CardNumber { get; set; }

    public DateTime? AccessDate { get; set; }
}
