// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Linq.Expressions;
using MongoDB.Bson;
using MongoDB.Driver;

namespace MongoDB.Entities;

/// <summary>
/// An update of every T document the Match calls select (combined with AND): either field
/// assignments (Modify, run by ExecuteAsync) or an aggregation pipeline (WithPipelineStage, run by
/// ExecutePipelineAsync). Without a Match nothing runs; use Match(_ => true) to mean all.
/// </summary>
public class Update<T> where T : IEntity
{
    private readonly IMongoCollection<T> _collection;
    private readonly List<FilterDefinition<T>> _filters = new();
    private readonly List<UpdateDefinition<T>> _modifications = new();
    private readonly List<BsonDocument> _stages = new();
    private bool _setsModifiedOn;

    internal Update(IMongoCollection<T> collection) => _collection = collection;

    public Update<T> Match(Expression<Func<T, bool>> expression)
    {
        ArgumentNullException.ThrowIfNull(expression);
        _filters.Add(Builders<T>.Filter.Where(expression));
        return this;
    }

    /// <summary>Sets the member to the value in every matched document.</summary>
    public Update<T> Modify<TProp>(Expression<Func<T, TProp>> member, TProp value)
    {
        ArgumentNullException.ThrowIfNull(member);
        _modifications.Add(Builders<T>.Update.Set(member, value));
        if (member.Body is MemberExpression { Member.Name: nameof(IModifiedOn.ModifiedOn) }) _setsModifiedOn = true;
        return this;
    }

    /// <summary>Adds a pipeline stage given as JSON, e.g. <c>{$set:{Field: null}}</c>.</summary>
    public Update<T> WithPipelineStage(string stage)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(stage);
        _stages.Add(BsonDocument.Parse(stage));
        return this;
    }

    internal FilterDefinition<T> Filter =>
        _filters.Count switch
        {
            0 => throw new InvalidOperationException("An update needs a Match first (Match(_ => true) for all documents)."),
            1 => _filters[0],
            _ => Builders<T>.Filter.And(_filters)
        };

    internal UpdateDefinition<T> Definition
    {
        get
        {
            if (_modifications.Count == 0)
                throw new InvalidOperationException("An update needs at least one Modify.");
            var all = new List<UpdateDefinition<T>>(_modifications);
            // Entities that keep ModifiedOn get it stamped like on save.
            if (typeof(IModifiedOn).IsAssignableFrom(typeof(T)) && !_setsModifiedOn)
                all.Add(Builders<T>.Update.Set(new StringFieldDefinition<T, DateTime>(nameof(IModifiedOn.ModifiedOn)), DateTime.UtcNow));
            return all.Count == 1 ? all[0] : Builders<T>.Update.Combine(all);
        }
    }

    internal PipelineDefinition<T, T> Pipeline =>
        _stages.Count == 0
            ? throw new InvalidOperationException("A pipeline update needs at least one WithPipelineStage.")
            : PipelineDefinition<T, T>.Create(_stages);

    /// <summary>Applies the Modify assignments to all matched documents.</summary>
    public Task<UpdateResult> ExecuteAsync(CancellationToken cancellation = default) =>
        _collection.UpdateManyAsync(Filter, Definition, cancellationToken: cancellation);

    /// <summary>Applies the pipeline stages to all matched documents (an update with an aggregation pipeline).</summary>
    public Task<UpdateResult> ExecutePipelineAsync(CancellationToken cancellation = default) =>
        _collection.UpdateManyAsync(Filter, new PipelineUpdateDefinition<T>(Pipeline), cancellationToken: cancellation);
}
