/*
 * Stored key/value setting scoped by DgvNr, club and Kasse; Value is an untyped object.
 */
using MongoDB.Entities;

namespace PelroRo.Models;

public class Setting : Entity
{
    public int DgvNr { get; set; }

    public string? Club { get; set; }

    public int Kasse { get; set; }

    public string Key { get; set; }

    public object Value { get; set; }
}
