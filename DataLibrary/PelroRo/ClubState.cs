/*
 * Played-round count per club; the string ID is stored as ClubId, and GenerateNewID just returns
 * the ID already set.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class ClubState : IEntity
{
    [BsonId]
    [Field("ClubId")]
    public string ID { get; set; }

    public object GenerateNewID() => ID.ToString();
    public bool HasDefaultID() => string.IsNullOrEmpty(ID);

    public decimal PlayedRounds { get; set; }
}
