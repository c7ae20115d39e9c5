/*
 * Stored log entry per DgvNr and register number; ICreatedOn lets MongoDB.Entities set CreatedOn
 * when saving.
 */
using MongoDB.Entities;
using System;

namespace PelroRo.Models;

public class Protocol : Entity, ICreatedOn
{
    public int DgvNr { get; set; }

    public int CashRegisterNo { get; set; }

    public string? Message { get; set; }

    public DateTime CreatedOn { get; set; }

    public string? Paramater { get; set; }
}
