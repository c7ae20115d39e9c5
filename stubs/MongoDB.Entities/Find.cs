// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Linq.Expressions;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>
/// A query on one entity collection: Match calls are combined with AND and rendered by the
/// driver's LINQ filter translation; the Execute methods run it.
/// </summary>
public class Find<T> where T : IEntity
{
    private readonly IMongoCollection<T> _collection;
    private readonly List<FilterDefinition<T>> _filters = new();

    internal Find(IMongoCollection<T> collection)
    {
        _collection = collection;
    }

    /// <summary>Adds a condition written as a lambda, e.g. <c>t => t.DgvNr == id &amp;&amp; t.Active == true</c>.</summary>
    public Find<T> Match(Expression<Func<T, bool>> expression)
    {
        ArgumentNullException.ThrowIfNull(expression);
        _filters.Add(Builders<T>.Filter.Where(expression));
        return this;
    }

    /// <summary>Adds a condition on T itself, named as Match&lt;T&gt;(...).</summary>
    public Find<T> Match<TEntity>(Expression<Func<TEntity, bool>> expression) where TEntity : T
    {
        ArgumentNullException.ThrowIfNull(expression);
        _filters.Add(Builders<T>.Filter.Where((Expression<Func<T, bool>>)(LambdaExpression)expression));
        return this;
    }

    /// <summary>Adds the condition that the entity's ID equals id.</summary>
    public Find<T> MatchID(string id)
    {
        _filters.Add(DB.IdFilter<T>(id));
        return this;
    }

    internal FilterDefinition<T> Filter => _filters.Count switch
    {
        0 => Builders<T>.Filter.Empty,
        1 => _filters[0],
        _ => Builders<T>.Filter.And(_filters)
    };

    /// <summary>All matching entities.</summary>
    public Task<List<T>> ExecuteAsync(CancellationToken cancellation = default) =>
        _collection.Find(Filter).ToListAsync(cancellation);

    /// <summary>The first matching entity, or null.</summary>
    public async Task<T> ExecuteFirstAsync(CancellationToken cancellation = default) =>
        await _collection.Find(Filter).Limit(1).FirstOrDefaultAsync(cancellation).ConfigureAwait(false);

    /// <summary>The only matching entity, or null; more than one match throws InvalidOperationException.</summary>
    public async Task<T> ExecuteSingleAsync(CancellationToken cancellation = default)
    {
        var found = await _collection.Find(Filter).Limit(2).ToListAsync(cancellation).ConfigureAwait(false);
        if (found.Count > 1)
            throw new InvalidOperationException(
                $"More than one {typeof(T).Name} matches the query where at most one was expected.");
        return found.Count == 1 ? found[0] : default!;
    }

    /// <summary>Whether any entity matches.</summary>
    public async Task<bool> ExecuteAnyAsync(CancellationToken cancellation = default) =>
        await _collection.Find(Filter).Limit(1).AnyAsync(cancellation).ConfigureAwait(false);
}
