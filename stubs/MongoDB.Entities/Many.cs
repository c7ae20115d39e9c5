// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using MongoDB.Bson;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>
/// One-to-many link from a parent entity to its children, kept outside the parent document in a
/// join collection "{parent collection}~{property}" of { ParentID, ChildID } records. The property
/// itself is never stored (the class-map convention in <see cref="EntityConventions"/> unmaps it);
/// the parent sets it up in its constructor with <c>this.InitOneToMany(() => Prop)</c>.
/// </summary>
public class Many<TChild, TParent> where TChild : IEntity where TParent : IEntity
{
    private readonly TParent _parent;

    internal Many(TParent parent, string propertyName)
    {
        _parent = parent;
        PropertyName = propertyName;
    }

    internal string PropertyName { get; }

    internal IMongoCollection<BsonDocument> JoinCollection =>
        DB.Database.GetCollection<BsonDocument>($"{DB.CollectionName(typeof(TParent))}~{PropertyName}");

    /// <summary>
    /// Links the child to the parent (once). A parent or child without an ID is saved first so the
    /// link can name it.
    /// </summary>
    public async Task AddAsync(TChild child, CancellationToken cancellation = default)
    {
        ArgumentNullException.ThrowIfNull(child);
        if (string.IsNullOrEmpty(_parent.ID)) await _parent.SaveAsync(cancellation);
        if (string.IsNullOrEmpty(child.ID)) await child.SaveAsync(cancellation);

        var filter = LinkFilter(child.ID);
        var record = new BsonDocument { { "ParentID", _parent.ID }, { "ChildID", child.ID } };
        await JoinCollection.ReplaceOneAsync(filter, record, new ReplaceOptions { IsUpsert = true }, cancellation);
    }

    /// <summary>Removes the link between the parent and the child; the child itself stays.</summary>
    public async Task RemoveAsync(TChild child, CancellationToken cancellation = default)
    {
        ArgumentNullException.ThrowIfNull(child);
        if (string.IsNullOrEmpty(_parent.ID) || string.IsNullOrEmpty(child.ID)) return;
        await JoinCollection.DeleteManyAsync(LinkFilter(child.ID), cancellation);
    }

    private FilterDefinition<BsonDocument> LinkFilter(string childId) =>
        Builders<BsonDocument>.Filter.And(
            Builders<BsonDocument>.Filter.Eq("ParentID", _parent.ID),
            Builders<BsonDocument>.Filter.Eq("ChildID", childId));
}
