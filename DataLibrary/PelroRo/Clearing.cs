/*
 * Invoice clearing record kept in the named collection. It holds an invoice date read back as
 * local time, a number, the clearing user, an email flag, and a one-to-many link to Data entries.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

[Collection("Clearing_neu")]
public class Clearing : Entity
{
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)] public DateTime? InvoiceDate { get; set; }
    public string InvoiceNumber { get; set; }
    public int ClearedBy { get; set; }
    public bool EmailSent { get; set; }

    public Many<Data, Clearing> Datas { get; set; }

    public Clearing()
    {
        this.InitOneToMany(() => Datas);
    }

}
