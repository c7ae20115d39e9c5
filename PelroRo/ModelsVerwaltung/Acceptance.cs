/*
 * Data holder pairing an acceptance number with an optional active flag.
 */
namespace PelroRo.ModelsVerwaltung;

public class Acceptance
{
    public int Acceptance1 { get; set; }

    public bool? Active { get; set; }
}
