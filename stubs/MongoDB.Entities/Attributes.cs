// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using MongoDB.Bson.Serialization.Attributes;

namespace MongoDB.Entities;

/// <summary>
/// Names the collection an entity type is stored in; without it the collection is the class name.
/// A derived class without its own attribute uses its base class's collection.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public sealed class CollectionAttribute : Attribute
{
    public CollectionAttribute(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("A collection name must not be empty.", nameof(name));
        Name = name;
    }

    public string Name { get; }
}

/// <summary>
/// Stores a property under another field name. It is a BSON element attribute, so the driver's
/// class map uses the name both when writing documents and when rendering filters and updates.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public sealed class FieldAttribute : BsonElementAttribute
{
    public FieldAttribute(string fieldName) : base(fieldName)
    {
    }
}

/// <summary>
/// Keeps a property out of the stored document (the driver's class map leaves it unmapped).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public sealed class IgnoreAttribute : BsonIgnoreAttribute
{
}

/// <summary>
/// Marks the properties that <see cref="Extensions.SavePreservingAsync{T}"/> writes: when a type has
/// any, only those (and ModifiedOn) are written and every other stored field is preserved.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public sealed class DontPreserveAttribute : Attribute
{
}
