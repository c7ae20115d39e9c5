/*
 * Stored form of a user-added data type: code, description, client-search flag and a creation time
 * read back as local.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro.DataTypes;

public class DataType : Entity
{
    public string Kuerzel { get; set; }
    public string Beschreibung { get; set; }
    public bool ClientSearchable { get; set; }

    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? ErstelltAm { get; set; }
}
