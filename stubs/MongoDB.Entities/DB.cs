// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;
using MongoDB.Bson;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>
/// Static entry point: one database (the one named by the last InitAsync) over a MongoClient, and
/// the Find/Update builders and deletes on the entity collections in it.
/// </summary>
public static class DB
{
    private static readonly ConcurrentDictionary<Type, string> CollectionNames = new();
    private static volatile IMongoDatabase _database;

    static DB() => EntityConventions.Register();

    /// <summary>
    /// Connects to the server with these settings, checks it answers a ping, and makes the named
    /// database the one all later DB calls use.
    /// </summary>
    public static async Task InitAsync(string database, MongoClientSettings settings)
    {
        if (string.IsNullOrWhiteSpace(database))
            throw new ArgumentException("A database name is required.", nameof(database));
        ArgumentNullException.ThrowIfNull(settings);

        var client = new MongoClient(settings);
        var db = client.GetDatabase(database);
        await db.RunCommandAsync((Command<BsonDocument>)new BsonDocument("ping", 1)).ConfigureAwait(false);
        _database = db;
    }

    internal static IMongoDatabase Database =>
        _database ?? throw new InvalidOperationException("The database is not initialised: call DB.InitAsync first.");

    /// <summary>The [Collection] name of the type (or of its nearest base that has one), else the class name.</summary>
    internal static string CollectionName(Type type) =>
        CollectionNames.GetOrAdd(type, t => t.GetCustomAttribute<CollectionAttribute>(inherit: true)?.Name ?? t.Name);

    /// <summary>The driver collection that holds entities of type T.</summary>
    public static IMongoCollection<T> Collection<T>() where T : IEntity =>
        Database.GetCollection<T>(CollectionName(typeof(T)));

    /// <summary>Starts a query on T's collection.</summary>
    public static Find<T> Find<T>() where T : IEntity => new(Collection<T>());

    /// <summary>Starts an update of the T documents that the Match calls select.</summary>
    public static Update<T> Update<T>() where T : IEntity => new(Collection<T>());

    /// <summary>Deletes every T the expression matches.</summary>
    public static Task<DeleteResult> DeleteAsync<T>(Expression<Func<T, bool>> expression, CancellationToken cancellation = default)
        where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(expression);
        return Collection<T>().DeleteManyAsync(Builders<T>.Filter.Where(expression), cancellation);
    }

    /// <summary>
    /// Filter on the entity's ID member, rendered through T's class map, so it names the right
    /// element (_id for a [BsonId]) and converts the string as that member is stored (e.g. ObjectId).
    /// </summary>
    internal static FilterDefinition<T> IdFilter<T>(string id) where T : IEntity =>
        Builders<T>.Filter.Eq(new StringFieldDefinition<T, string>(nameof(IEntity.ID)), id);
}
