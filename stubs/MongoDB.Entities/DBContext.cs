// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Linq.Expressions;

namespace MongoDB.Entities;

/// <summary>
/// A view of the DB with global filters: a subclass names them in its constructor with
/// SetGlobalFilter. The program queries through DB, never through a context, so the filters are
/// not kept.
/// </summary>
public class DBContext
{
    public DBContext()
    {
    }

    /// <summary>Names the expression every query of T through this context would also require.</summary>
    protected void SetGlobalFilter<T>(Expression<Func<T, bool>> filter) where T : IEntity
    {
        ArgumentNullException.ThrowIfNull(filter);
    }
}
