// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>Saving and deleting single entities, one-to-many set-up and DateTime to Date.</summary>
public static class Extensions
{
    /// <summary>
    /// Inserts or replaces the whole entity in T's collection (by ID, upsert). An entity without an
    /// ID (or whose HasDefaultID says so) first gets GenerateNewID(); CreatedOn is set when still
    /// default, ModifiedOn always. Write errors surface as MongoBulkWriteException.
    /// </summary>
    public static async Task SaveAsync<T>(this T entity, CancellationToken cancellation = default) where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(entity);
        PrepareForSave(entity);
        var model = new ReplaceOneModel<T>(DB.IdFilter<T>(entity.ID), entity) { IsUpsert = true };
        await DB.Collection<T>().BulkWriteAsync(new[] { model }, cancellationToken: cancellation).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes only the named members (plus ModifiedOn) with $set, leaving the rest of the stored
    /// document as it is; e.g. <c>e.SaveOnlyAsync(x => new { x.IsRunning, x.UpdateMessage })</c>.
    /// The names of an anonymous object are the entity's member names.
    /// </summary>
    public static Task<UpdateResult> SaveOnlyAsync<T>(this T entity, Expression<Func<T, object>> members,
        CancellationToken cancellation = default) where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(entity);
        ArgumentNullException.ThrowIfNull(members);
        var names = MemberNames(members);
        var isNew = PrepareForSave(entity);
        var classMap = BsonClassMap.LookupClassMap(entity.GetType());
        var chosen = new List<BsonMemberMap>();
        foreach (var name in names)
        {
            var memberMap = classMap.AllMemberMaps.LastOrDefault(m => m.MemberName == name)
                            ?? throw new ArgumentException($"{entity.GetType().Name} has no stored member named '{name}'.", nameof(members));
            chosen.Add(memberMap);
        }
        AddStamps(entity, classMap, chosen, isNew);
        return SetMembersAsync(entity, classMap, chosen, cancellation);
    }

    /// <summary>
    /// Writes the entity with $set but preserves stored fields: when its type marks members with
    /// [DontPreserve], only those are written; otherwise every member except CreatedOn. ModifiedOn is
    /// always written. The entity must already have an ID.
    /// </summary>
    public static Task<UpdateResult> SavePreservingAsync<T>(this T entity, CancellationToken cancellation = default)
        where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(entity);
        if (string.IsNullOrEmpty(entity.ID))
            throw new InvalidOperationException("SavePreservingAsync needs an entity that has an ID; save it first.");
        if (entity is IModifiedOn modified) modified.ModifiedOn = DateTime.UtcNow;

        var classMap = BsonClassMap.LookupClassMap(entity.GetType());
        var chosen = PreservingMembers(entity, classMap);
        AddStamps(entity, classMap, chosen, isNew: false);
        return SetMembersAsync(entity, classMap, chosen, cancellation);
    }

    /// <summary>The members SavePreservingAsync writes (before the ModifiedOn stamp).</summary>
    internal static List<BsonMemberMap> PreservingMembers(IEntity entity, BsonClassMap classMap)
    {
        var candidates = classMap.AllMemberMaps.Where(m => m != classMap.IdMemberMap).ToList();
        var marked = candidates.Where(m => m.MemberInfo.IsDefined(typeof(DontPreserveAttribute), true)).ToList();
        return marked.Count > 0
            ? marked
            : candidates.Where(m => !(entity is ICreatedOn && m.MemberName == nameof(ICreatedOn.CreatedOn))).ToList();
    }

    /// <summary>Deletes the entity's document (by ID) from T's collection.</summary>
    public static Task<DeleteResult> DeleteAsync<T>(this T entity, CancellationToken cancellation = default) where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(entity);
        if (string.IsNullOrEmpty(entity.ID))
            throw new InvalidOperationException("The entity has no ID, so there is nothing stored to delete.");
        return DB.Collection<T>().DeleteOneAsync(DB.IdFilter<T>(entity.ID), cancellation);
    }

    /// <summary>
    /// Sets up a one-to-many property in the parent's constructor: <c>this.InitOneToMany(() => Datas)</c>.
    /// </summary>
    public static void InitOneToMany<TChild, TParent>(this TParent parent, Expression<Func<Many<TChild, TParent>>> propertyToInit)
        where TChild : IEntity where TParent : IEntity
    {
        ArgumentNullException.ThrowIfNull(parent);
        ArgumentNullException.ThrowIfNull(propertyToInit);
        if (propertyToInit.Body is not MemberExpression { Member: PropertyInfo property })
            throw new ArgumentException("Pass the property itself, e.g. () => Datas.", nameof(propertyToInit));
        property.SetValue(parent, new Many<TChild, TParent>(parent, property.Name));
    }

    /// <summary>The DateTime as a stored Date { DateTime, Ticks }.</summary>
    public static Date ToDate(this DateTime dateTime) => new(dateTime);

    /// <summary>Gives the entity its ID and time stamps; true when the ID was generated now.</summary>
    private static bool PrepareForSave(IEntity entity)
    {
        var isNew = false;
        if (string.IsNullOrEmpty(entity.ID) || entity.HasDefaultID())
        {
            var id = Convert.ToString(entity.GenerateNewID(), CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(id))
                throw new InvalidOperationException($"{entity.GetType().Name}.GenerateNewID() gave no ID.");
            entity.ID = id;
            isNew = true;
        }
        var now = DateTime.UtcNow;
        if (entity is ICreatedOn created && created.CreatedOn == default) created.CreatedOn = now;
        if (entity is IModifiedOn modified) modified.ModifiedOn = now;
        return isNew;
    }

    private static void AddStamps(IEntity entity, BsonClassMap classMap, List<BsonMemberMap> chosen, bool isNew)
    {
        void Add(string memberName)
        {
            var memberMap = classMap.AllMemberMaps.LastOrDefault(m => m.MemberName == memberName);
            if (memberMap != null && !chosen.Contains(memberMap)) chosen.Add(memberMap);
        }
        if (entity is IModifiedOn) Add(nameof(IModifiedOn.ModifiedOn));
        if (isNew && entity is ICreatedOn) Add(nameof(ICreatedOn.CreatedOn));
    }

    /// <summary>
    /// Serialises the entity as T's collection stores it and $sets the chosen members' elements
    /// (null for members the serialiser left out), upserting by ID.
    /// </summary>
    private static Task<UpdateResult> SetMembersAsync<T>(T entity, BsonClassMap classMap, List<BsonMemberMap> chosen,
        CancellationToken cancellation) where T : IEntity
    {
        var update = new BsonDocumentUpdateDefinition<T>(SetDocument(entity, classMap, chosen));
        return DB.Collection<T>().UpdateOneAsync(DB.IdFilter<T>(entity.ID), update,
            new UpdateOptions { IsUpsert = true }, cancellation);
    }

    /// <summary>The { $set: ... } document for the chosen members of the entity.</summary>
    internal static BsonDocument SetDocument<T>(T entity, BsonClassMap classMap, List<BsonMemberMap> chosen) where T : IEntity
    {
        var document = entity.ToBsonDocument(BsonSerializer.LookupSerializer<T>());
        var set = new BsonDocument();
        foreach (var memberMap in chosen)
        {
            if (memberMap == classMap.IdMemberMap) continue;
            set[memberMap.ElementName] = document.TryGetValue(memberMap.ElementName, out var value) ? value : BsonNull.Value;
        }
        // A document of a derived type keeps its discriminator when the update inserts it.
        var discriminator = BsonSerializer.LookupDiscriminatorConvention(typeof(T)).ElementName;
        if (document.TryGetValue(discriminator, out var typeValue)) set[discriminator] = typeValue;
        if (set.ElementCount == 0)
            throw new ArgumentException("There is no member to save.");

        return new BsonDocument("$set", set);
    }

    private static List<string> MemberNames(LambdaExpression members)
    {
        var body = members.Body;
        switch (body)
        {
            case NewExpression { Members: not null } created:
                return created.Members.Select(m => m.Name).ToList();
            default:
                throw new ArgumentException("Name the members as x => new { x.A, x.B }.", nameof(members));
        }
    }
}
