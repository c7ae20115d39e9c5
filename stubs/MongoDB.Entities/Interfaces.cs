// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
namespace MongoDB.Entities;

/// <summary>
/// A storable entity: a string ID (the document's _id) that the entity can generate itself.
/// </summary>
public interface IEntity
{
    string ID { get; set; }

    /// <summary>A new ID for this entity; called on save when <see cref="HasDefaultID"/> is true.</summary>
    object GenerateNewID();

    /// <summary>True while the entity has no ID of its own yet.</summary>
    bool HasDefaultID();
}

/// <summary>CreatedOn is set (UTC now) on the first save, when it still holds its default.</summary>
public interface ICreatedOn
{
    DateTime CreatedOn { get; set; }
}

/// <summary>ModifiedOn is set (UTC now) on every save and update.</summary>
public interface IModifiedOn
{
    DateTime ModifiedOn { get; set; }
}

/// <summary>One step of a data migration.</summary>
public interface IMigration
{
    Task UpgradeAsync();
}
