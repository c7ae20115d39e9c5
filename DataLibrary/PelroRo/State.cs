/*
 * Entity holding one date, read back as local time.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class State : Entity
{
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]public DateTime Date { get; set; }
}
