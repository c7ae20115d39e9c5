// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Serializers;

namespace MongoDB.Entities;

/// <summary>
/// A reference to one entity of type T, stored as { ID: ... } (an ObjectId when the ID is one, else
/// a string).
/// </summary>
public class One<T> where T : IEntity
{
    public One()
    {
    }

    [BsonSerializer(typeof(ReferenceIdSerializer))]
    public string ID { get; set; }

    /// <summary>Loads the referenced entity from its collection; null when it is not there.</summary>
    public Task<T> ToEntityAsync(CancellationToken cancellation = default)
    {
        if (string.IsNullOrEmpty(ID)) return Task.FromResult<T>(default!);
        return DB.Find<T>().MatchID(ID).ExecuteSingleAsync(cancellation);
    }
}

/// <summary>
/// Writes a string ID as an ObjectId when it parses as one, otherwise as a string; reads either.
/// </summary>
internal sealed class ReferenceIdSerializer : SerializerBase<string>
{
    public override string Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        var reader = context.Reader;
        switch (reader.GetCurrentBsonType())
        {
            case BsonType.ObjectId: return reader.ReadObjectId().ToString();
            case BsonType.String: return reader.ReadString();
            case BsonType.Null: reader.ReadNull(); return null!;
            default:
                // Any other id type (e.g. a number) is kept in its JSON text form.
                return BsonSerializer.Deserialize<BsonValue>(reader).ToString()!;
        }
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, string value)
    {
        if (value is null) context.Writer.WriteNull();
        else if (ObjectId.TryParse(value, out var oid)) context.Writer.WriteObjectId(oid);
        else context.Writer.WriteString(value);
    }
}
