/*
 * Data holder pairing an optional card number with an optional access time.
 */
using System;

namespace PelroRo.Models;

public class Golfpaketkarten
{
    public int? CardNumber { get; set; }

    public DateTime? AccessDate { get; set; }
}
