// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Linq.Expressions;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>
/// A view of the DB with global filters: a subclass sets them in its constructor with
/// SetGlobalFilter, and every Find through the context includes the filter for its type.
/// </summary>
public class DBContext
{
    private readonly Dictionary<Type, object> _globalFilters = new();

    public DBContext()
    {
    }

    /// <summary>Makes every query of T through this context also require the expression.</summary>
    protected void SetGlobalFilter<T>(Expression<Func<T, bool>> filter) where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(filter);
        _globalFilters[typeof(T)] = Builders<T>.Filter.Where(filter);
    }

    /// <summary>Starts a query on T's collection with this context's global filter for T applied.</summary>
    public Find<T> Find<T>() where T : IEntity =>
        new(DB.Collection<T>(), _globalFilters.TryGetValue(typeof(T), out var f) ? (FilterDefinition<T>)f : null);
}
