// Stand-in for a MongoDB server for this program's tests and local runs: query filters, sort and projection.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Query
{
    public static bool Matches(BsonDocument doc, BsonDocument? filter)
    {
        if (filter == null) return true;
        foreach (var el in filter)
        {
            bool ok = el.Name switch
            {
                "$and" => el.Value.AsBsonArray.All(f => Matches(doc, f.AsBsonDocument)),
                "$or" => el.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
                "$nor" => !el.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
                "$expr" => Values.Truthy(Expr.Eval(el.Value, doc)),
                "$comment" => true,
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

    static bool Regex(List<BsonValue> values, BsonRegularExpression re)
    {
        var rx = re.ToRegex();
        return Expand(values).Any(x => (x.IsString && rx.IsMatch(x.AsString)) || (x is BsonRegularExpression r && r.Equals(re)));
    }

    static bool In(List<BsonValue> values, BsonValue list) =>
        list.AsBsonArray.Any(v => v is BsonRegularExpression r ? Regex(values, r) : Eq(values, v));

    static readonly Dictionary<string, BsonType[]> TypeAliases = new()
    {
        ["double"] = [BsonType.Double], ["string"] = [BsonType.String], ["object"] = [BsonType.Document],
        ["array"] = [BsonType.Array], ["binData"] = [BsonType.Binary], ["objectId"] = [BsonType.ObjectId],
        ["bool"] = [BsonType.Boolean], ["date"] = [BsonType.DateTime], ["null"] = [BsonType.Null],
        ["regex"] = [BsonType.RegularExpression], ["int"] = [BsonType.Int32], ["timestamp"] = [BsonType.Timestamp],
        ["long"] = [BsonType.Int64], ["decimal"] = [BsonType.Decimal128],
        ["number"] = [BsonType.Int32, BsonType.Int64, BsonType.Double, BsonType.Decimal128],
    };

    static bool HasType(List<BsonValue> values, BsonValue spec)
    {
        var types = (spec is BsonArray a ? a : [spec])
            .SelectMany(t => t.IsString ? TypeAliases.GetValueOrDefault(t.AsString) ?? throw CommandException.Bad($"unknown type name alias: {t}") : [(BsonType)t.ToInt32()]).ToHashSet();
        return Expand(values).Any(x => types.Contains(x.BsonType));
    }

    /// <summary>Applies a field condition (operator document, regex or plain value) to the values found at a path.</summary>
    public static bool MatchValues(List<BsonValue> values, BsonValue cond)
    {
        if (!IsOperatorDoc(cond)) return cond is BsonRegularExpression re ? Regex(values, re) : Eq(values, cond);
        var d = cond.AsBsonDocument;
        foreach (var op in d)
        {
            var v = op.Value;
            bool ok = op.Name switch
            {
                "$eq" => Eq(values, v),
                "$ne" => !Eq(values, v),
                "$gt" => Cmp(values, v, c => c > 0),
                "$gte" => Cmp(values, v, c => c >= 0),
                "$lt" => Cmp(values, v, c => c < 0),
                "$lte" => Cmp(values, v, c => c <= 0),
                "$in" => In(values, v),
                "$nin" => !In(values, v),
                "$exists" => values.Count > 0 == Values.Truthy(v),
                "$size" => values.Any(x => x is BsonArray a && a.Count == v.ToInt32()),
                "$all" => v.AsBsonArray.Count > 0 && v.AsBsonArray.All(x => Eq(values, x)),
                "$elemMatch" => values.Any(x => x is BsonArray a && a.Any(e => ElemMatch(e, v.AsBsonDocument))),
                "$not" => !MatchValues(values, v),
                "$regex" => Regex(values, v is BsonRegularExpression r ? new BsonRegularExpression(r.Pattern, d.GetValue("$options", r.Options).AsString)
                                                                         : new BsonRegularExpression(v.AsString, d.GetValue("$options", "").AsString)),
                "$options" => true,
                "$type" => HasType(values, v),
                "$mod" => Expand(values).Any(x => x.IsNumeric && (long)x.ToDouble() % v[0].ToInt64() == v[1].ToInt64()),
                "$comment" => true,
                _ => throw CommandException.Bad($"unknown operator: {op.Name}"),
            };
            if (!ok) return false;
        }
        return true;
    }

    static bool ElemMatch(BsonValue element, BsonDocument spec)
    {
        bool valueForm = IsOperatorDoc(spec) && spec.GetElement(0).Name is not ("$and" or "$or" or "$nor" or "$expr");
        return valueForm ? MatchValues([element], spec) : element is BsonDocument ed && Matches(ed, spec);
    }

    public static List<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument? spec)
    {
        if (spec == null || spec.ElementCount == 0) return docs.ToList();
        var keys = spec.Select(e => (e.Name, Dir: e.Value.IsNumeric && e.Value.ToDouble() < 0 ? -1 : 1)).ToList();
        var comparer = Comparer<BsonDocument>.Create((x, y) =>
        {
            foreach (var (name, dir) in keys)
            {
                int c = Values.Compare(SortKey(x, name, dir), SortKey(y, name, dir));
                if (c != 0) return c * dir;
            }
            return 0;
        });
        return docs.OrderBy(d => d, comparer).ToList(); // OrderBy is stable, like the server for equal keys
    }

    /// <summary>An array field sorts by its smallest element ascending and its largest descending.</summary>
    static BsonValue SortKey(BsonDocument d, string path, int dir)
    {
        var vals = Values.Resolve(d, path).SelectMany(v => v is BsonArray a ? a.Count == 0 ? [BsonNull.Value] : a.AsEnumerable() : [v]).ToList();
        if (vals.Count == 0) return BsonNull.Value;
        var best = vals[0];
        foreach (var v in vals.Skip(1)) if (Values.Compare(v, best) * dir < 0) best = v;
        return best;
    }

    static bool IsFlag(BsonValue v) => v.IsNumeric || v.IsBoolean;

    /// <summary>Find/$project projection: inclusion, exclusion, _id:0 and computed fields.</summary>
    public static BsonDocument Project(BsonDocument doc, BsonDocument? spec)
    {
        if (spec == null || spec.ElementCount == 0) return doc;
        bool inclusion = spec.Any(e => (e.Name != "_id" || spec.ElementCount == 1) && (!IsFlag(e.Value) || Values.Truthy(e.Value)));
        if (!inclusion)
        {
            var copy = doc.DeepClone().AsBsonDocument;
            foreach (var e in spec.Where(e => !Values.Truthy(e.Value))) Values.Unset(copy, e.Name);
            return copy;
        }
        var result = new BsonDocument();
        var idSpec = spec.GetValue("_id", true);
        if (IsFlag(idSpec) && Values.Truthy(idSpec) && doc.TryGetValue("_id", out var id)) result["_id"] = id;
        foreach (var e in spec)
        {
            if (e.Name == "_id" && IsFlag(e.Value)) continue;
            if (IsFlag(e.Value))
            {
                if (Values.Truthy(e.Value) && Values.Get(doc, e.Name) is { } v) Values.Set(result, e.Name, v.DeepClone());
            }
            else
            {
                var v = Expr.Eval(e.Value, doc);
                if (!Expr.IsMissing(v)) Values.Set(result, e.Name, v);
            }
        }
        return result;
    }
}
