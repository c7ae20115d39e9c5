/*
 * Stored clearing entity with invoice data and a one-to-many link to Data, set up by InitOneToMany
 * in the constructor.
 */
using MongoDB.Entities;

namespace PelroRo.MongoModels;

public class Clearing : Entity
{
    public Clearing()
    {
        this.InitOneToMany(() => Datas);
    }

    public Date InvoiceDate { get; set; }

    public string? InvoiceNumber { get; set; }

    public int ClearedBy { get; set; }

    public bool EmailSent { get; set; }

    public Many<Data, Clearing> Datas { get; set; }
}
