/*
 * Record with a name, two decimal values and a bool flag, keyed by Id.
 */
namespace PelroRo.Models;

public class Mandant
{
    public int Id { get; set; }

    public string Mandant1 { get; set; }

    public decimal GueltigkeitV { get; set; }

    public decimal GueltigkeitR { get; set; }

    public bool KalenderJahr { get; set; }
}
