/*
 * Record with an optional text, restart and Dgv numbers and a Bemerkung string.
 */
namespace PelroRo.Models;

public class Update
{
    public int Id { get; set; }

    public string? Update1 { get; set; } = null;
    public int Restart { get; set; }

    public int Dgv { get; set; }

    public string Bemerkung { get; set; }
}
