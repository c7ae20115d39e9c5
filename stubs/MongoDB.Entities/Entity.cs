// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace MongoDB.Entities;

/// <summary>
/// Base class of entities whose ID is an ObjectId: the string ID is stored as the ObjectId _id.
/// </summary>
public abstract class Entity : IEntity
{
    static Entity() => EntityConventions.Register();

    [BsonId]
    [BsonRepresentation(BsonType.ObjectId)]
    public string ID { get; set; }

    public virtual object GenerateNewID() => ObjectId.GenerateNewId().ToString();

    public virtual bool HasDefaultID() => string.IsNullOrEmpty(ID);
}
