// Stand-in for a MongoDB server for this program's tests and local runs: query filters and projection.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Query
{
    public static bool Matches(BsonDocument doc, BsonDocument? filter)
    {
        if (filter == null) return true;
        foreach (var el in filter)
        {
            // At top level only $and is known; $or, $nor and $expr throw BadValue, though MongoDB
            // supports them.
            bool ok = el.Name switch
            {
                "$and" => el.Value.AsBsonArray.All(f => Matches(doc, f.AsBsonDocument)),
                _ when el.Name.StartsWith('$') => throw CommandException.Bad($"unknown top level operator: {el.Name}"),
                _ => MatchValues(Values.Resolve(doc, el.Name), el.Value),
            };
            if (!ok) return false;
        }
        return true;
    }

    public static bool IsOperatorDoc(BsonValue v) => v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');

    /// <summary>The values at a path plus, for each array among them, its elements.</summary>
    static IEnumerable<BsonValue> Expand(List<BsonValue> values)
    {
        foreach (var v in values)
        {
            yield return v;
            if (v is BsonArray a) foreach (var e in a) yield return e;
        }
    }

    static bool Eq(List<BsonValue> values, BsonValue v) => v.IsBsonNull
        ? values.Count == 0 || Expand(values).Any(x => x.IsBsonNull || x.IsBsonUndefined)
        : Expand(values).Any(x => Values.Same(x, v));

    static bool Cmp(List<BsonValue> values, BsonValue v, Func<int, bool> pred)
    {
        if (v.IsBsonNull && pred(0) && values.Count == 0) return true;
        return Expand(values).Any(x => (x is not BsonArray || v is BsonArray) && Values.Rank(x) == Values.Rank(v) && pred(Values.Compare(x, v)));
    }

    /// <summary>Applies a field condition (operator document or plain value) to the values found at a path.</summary>
    public static bool MatchValues(List<BsonValue> values, BsonValue cond)
    {
        if (!IsOperatorDoc(cond)) return Eq(values, cond);
        var d = cond.AsBsonDocument;
        foreach (var op in d)
        {
            var v = op.Value;
            // Only $ne, $gte and $lt work; $eq, $gt, $in and others throw BadValue, unlike
            // MongoDB.
            bool ok = op.Name switch
            {
                "$ne" => !Eq(values, v),
                "$gte" => Cmp(values, v, c => c >= 0),
                "$lt" => Cmp(values, v, c => c < 0),
                _ => throw CommandException.Bad($"unknown operator: {op.Name}"),
            };
            if (!ok) return false;
        }
        return true;
    }

    static bool IsFlag(BsonValue v) => v.IsNumeric || v.IsBoolean;

    /// <summary>Find projection: inclusion and _id:0.</summary>
    public static BsonDocument Project(BsonDocument doc, BsonDocument? spec)
    {
        if (spec == null || spec.ElementCount == 0) return doc;
        var result = new BsonDocument();
        var idSpec = spec.GetValue("_id", true);
        if (IsFlag(idSpec) && Values.Truthy(idSpec) && doc.TryGetValue("_id", out var id)) result["_id"] = id;
        foreach (var e in spec)
        {
            if (e.Name == "_id" && IsFlag(e.Value)) continue;
            // A zero or false flag is skipped, so {a:0} yields only _id, not MongoDB's document
            // minus a.
            if (IsFlag(e.Value))
            {
                if (Values.Truthy(e.Value) && Values.Get(doc, e.Name) is { } v) Values.Set(result, e.Name, v.DeepClone());
            }
        }
        return result;
    }
}
