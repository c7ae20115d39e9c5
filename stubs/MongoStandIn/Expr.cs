// Stand-in for a MongoDB server for this program's tests and local runs: aggregation expressions and pipeline stages.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Expr
{
    /// <summary>"missing" (a field path that finds nothing, or $$REMOVE): $set and $project leave such a field out.</summary>
    static readonly BsonString Missing = new("$$MISSING");
    public static bool IsMissing(BsonValue v) => ReferenceEquals(v, Missing);
    static BsonValue N(BsonValue v) => IsMissing(v) ? BsonNull.Value : v;

    public static BsonValue Eval(BsonValue e, BsonDocument root, Dictionary<string, BsonValue>? vars = null)
    {
        switch (e)
        {
            case BsonString s when s.Value.StartsWith("$$"):
            {
                var name = s.Value[2..];
                var dot = name.IndexOf('.');
                var head = dot < 0 ? name : name[..dot];
                BsonValue baseValue = head switch
                {
                    "ROOT" or "CURRENT" => root,
                    "NOW" => new BsonDateTime(DateTime.UtcNow),
                    "REMOVE" => Missing,
                    _ when vars != null && vars.TryGetValue(head, out var v) => v,
                    _ => throw CommandException.Bad($"Use of undefined variable: {head}"),
                };
                return dot < 0 ? baseValue : Path(baseValue, name[(dot + 1)..].Split('.'), 0) ?? Missing;
            }
            case BsonString s when s.Value.StartsWith('$'):
                return Path(root, s.Value[1..].Split('.'), 0) ?? Missing;
            case BsonDocument d when d.ElementCount == 1 && d.GetElement(0).Name.StartsWith('$'):
                return Op(d.GetElement(0).Name, d[0], root, vars);
            case BsonDocument d:
            {
                var result = new BsonDocument();
                foreach (var el in d)
                {
                    var v = Eval(el.Value, root, vars);
                    if (!IsMissing(v)) result[el.Name] = v;
                }
                return result;
            }
            case BsonArray a:
                return new BsonArray(a.Select(x => N(Eval(x, root, vars))));
            default:
                return e;
        }
    }

    /// <summary>Field path in an expression: through an array of documents it gives the array of the found values.</summary>
    static BsonValue? Path(BsonValue cur, string[] parts, int i)
    {
        if (i == parts.Length) return cur;
        if (cur is BsonDocument d) return d.TryGetValue(parts[i], out var c) ? Path(c, parts, i + 1) : null;
        if (cur is BsonArray a) return new BsonArray(a.Select(x => Path(x, parts, i)).Where(x => x != null));
        return null;
    }

    static BsonValue Op(string op, BsonValue arg, BsonDocument root, Dictionary<string, BsonValue>? vars)
    {
        if (op == "$literal") return arg;
        if (op == "$cond")
        {
            BsonValue c, t, f;
            if (arg is BsonArray ca) (c, t, f) = (ca[0], ca[1], ca[2]);
            else (c, t, f) = (arg["if"], arg["then"], arg["else"]);
            return Eval(Values.Truthy(N(Eval(c, root, vars))) ? t : f, root, vars);
        }
        var args = (arg is BsonArray aa ? aa.Select(x => Eval(x, root, vars)) : [Eval(arg, root, vars)]).ToList();
        var a = args.Select(N).ToList();
        BsonValue Bool(bool b) => BsonBoolean.Create(b);
        switch (op)
        {
            case "$add":
            {
                if (a.Any(x => x.IsBsonNull)) return BsonNull.Value;
                var date = a.FirstOrDefault(x => x.IsBsonDateTime);
                BsonValue sum = new BsonInt32(0);
                foreach (var x in a.Where(x => !x.IsBsonDateTime)) sum = Values.Arith(sum, x, '+');
                return date == null ? sum : new BsonDateTime(date.AsBsonDateTime.MillisecondsSinceEpoch + (long)sum.ToDouble());
            }
            case "$subtract":
                if (a[0].IsBsonNull || a[1].IsBsonNull) return BsonNull.Value;
                if (a[0].IsBsonDateTime && a[1].IsBsonDateTime) return new BsonInt64(a[0].AsBsonDateTime.MillisecondsSinceEpoch - a[1].AsBsonDateTime.MillisecondsSinceEpoch);
                if (a[0].IsBsonDateTime) return new BsonDateTime(a[0].AsBsonDateTime.MillisecondsSinceEpoch - (long)a[1].ToDouble());
                return Values.Arith(a[0], a[1], '-');
            case "$multiply":
                return a.Any(x => x.IsBsonNull) ? BsonNull.Value : a.Aggregate((BsonValue)new BsonInt32(1), (s, x) => Values.Arith(s, x, '*'));
            case "$divide":
                return a[0].IsBsonNull || a[1].IsBsonNull ? BsonNull.Value : Values.Arith(a[0], a[1], '/');
            case "$mod":
                if (a[0].IsBsonNull || a[1].IsBsonNull) return BsonNull.Value;
                if (a[0].IsInt32 && a[1].IsInt32) return new BsonInt32(a[0].AsInt32 % a[1].AsInt32);
                if ((a[0].IsInt32 || a[0].IsInt64) && (a[1].IsInt32 || a[1].IsInt64)) return new BsonInt64(a[0].ToInt64() % a[1].ToInt64());
                return new BsonDouble(a[0].ToDouble() % a[1].ToDouble());
            case "$concat":
                return a.Any(x => x.IsBsonNull) ? BsonNull.Value : new BsonString(string.Concat(a.Select(x => x.AsString)));
            case "$toLower": return a[0].IsBsonNull ? "" : new BsonString(a[0].ToString()!.ToLowerInvariant());
            case "$toUpper": return a[0].IsBsonNull ? "" : new BsonString(a[0].ToString()!.ToUpperInvariant());
            case "$toString": return a[0].IsBsonNull ? BsonNull.Value : new BsonString(a[0].IsBsonDateTime ? a[0].ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ") : a[0].ToString()!);
            case "$ifNull": return a.FirstOrDefault(x => !x.IsBsonNull && !x.IsBsonUndefined) ?? BsonNull.Value;
            case "$eq": return Bool(Values.Compare(a[0], a[1]) == 0);
            case "$ne": return Bool(Values.Compare(a[0], a[1]) != 0);
            case "$gt": return Bool(Values.Compare(a[0], a[1]) > 0);
            case "$gte": return Bool(Values.Compare(a[0], a[1]) >= 0);
            case "$lt": return Bool(Values.Compare(a[0], a[1]) < 0);
            case "$lte": return Bool(Values.Compare(a[0], a[1]) <= 0);
            case "$cmp": return new BsonInt32(Math.Sign(Values.Compare(a[0], a[1])));
            case "$and": return Bool(a.All(Values.Truthy));
            case "$or": return Bool(a.Any(Values.Truthy));
            case "$not": return Bool(!Values.Truthy(a[0]));
            case "$in": return Bool(a[1].AsBsonArray.Any(x => Values.Compare(x, a[0]) == 0));
            case "$size": return new BsonInt32(a[0].AsBsonArray.Count);
            case "$arrayElemAt":
            {
                var arr = a[0].AsBsonArray; var i = a[1].ToInt32();
                if (i < 0) i += arr.Count;
                return i >= 0 && i < arr.Count ? arr[i] : Missing;
            }
            case "$sum": case "$avg": case "$min": case "$max":
            {
                var items = a.Count == 1 && a[0] is BsonArray one ? one.ToList() : a;
                return Fold(op, items);
            }
            default:
                throw new CommandException(168, "InvalidPipelineOperator", $"Unrecognized expression '{op}'");
        }
    }

    /// <summary>$sum/$avg/$min/$max over values (non-numbers are ignored by $sum/$avg, null/missing by $min/$max).</summary>
    static BsonValue Fold(string op, IEnumerable<BsonValue> items)
    {
        var list = items.Where(x => !x.IsBsonNull && !IsMissing(x) && !x.IsBsonUndefined).ToList();
        switch (op)
        {
            case "$sum": return list.Where(x => x.IsNumeric).Aggregate((BsonValue)new BsonInt32(0), (s, x) => Values.Arith(s, x, '+'));
            case "$avg":
                var nums = list.Where(x => x.IsNumeric).ToList();
                return nums.Count == 0 ? BsonNull.Value : Values.Arith(Fold("$sum", nums), new BsonInt32(nums.Count), '/');
            case "$min": return list.Count == 0 ? BsonNull.Value : list.Aggregate((m, x) => Values.Compare(x, m) < 0 ? x : m);
            default: return list.Count == 0 ? BsonNull.Value : list.Aggregate((m, x) => Values.Compare(x, m) > 0 ? x : m);
        }
    }

    /// <summary>Runs an aggregation pipeline (also used for pipeline-style updates).</summary>
    public static List<BsonDocument> Run(IEnumerable<BsonDocument> input, BsonArray pipeline)
    {
        var docs = input.ToList();
        foreach (var stageValue in pipeline)
        {
            var stage = stageValue.AsBsonDocument.GetElement(0);
            var s = stage.Value;
            docs = stage.Name switch
            {
                "$match" => docs.Where(d => Query.Matches(d, s.AsBsonDocument)).ToList(),
                "$sort" => Query.Sort(docs, s.AsBsonDocument),
                "$skip" => docs.Skip(s.ToInt32()).ToList(),
                "$limit" => docs.Take(s.ToInt32()).ToList(),
                "$project" => docs.Select(d => Query.Project(d, s.AsBsonDocument)).ToList(),
                "$addFields" or "$set" => docs.Select(d => AddFields(d, s.AsBsonDocument)).ToList(),
                "$unset" => docs.Select(d => Query.Project(d, new BsonDocument((s is BsonArray ua ? ua : [s]).Select(x => new BsonElement(x.AsString, 0))))).ToList(),
                "$count" => docs.Count == 0 ? [] : [new BsonDocument(s.AsString, docs.Count)],
                "$group" => Group(docs, s.AsBsonDocument),
                "$replaceRoot" => docs.Select(d => Eval(s["newRoot"], d).AsBsonDocument).ToList(),
                "$replaceWith" => docs.Select(d => Eval(s, d).AsBsonDocument).ToList(),
                "$unwind" => Unwind(docs, s),
                _ => throw new CommandException(40324, "Location40324", $"Unrecognized pipeline stage name: '{stage.Name}'"),
            };
        }
        return docs;
    }

    static BsonDocument AddFields(BsonDocument doc, BsonDocument spec)
    {
        var copy = doc.DeepClone().AsBsonDocument;
        foreach (var e in spec)
        {
            var v = Eval(e.Value, doc);
            if (IsMissing(v)) Values.Unset(copy, e.Name);
            else Values.Set(copy, e.Name, v);
        }
        return copy;
    }

    static List<BsonDocument> Unwind(List<BsonDocument> docs, BsonValue spec)
    {
        var path = (spec is BsonDocument sd ? sd["path"].AsString : spec.AsString)[1..];
        var keepEmpty = spec is BsonDocument sd2 && sd2.GetValue("preserveNullAndEmptyArrays", false).ToBoolean();
        var result = new List<BsonDocument>();
        foreach (var d in docs)
        {
            var v = Values.Get(d, path);
            if (v is BsonArray arr && arr.Count > 0)
                foreach (var item in arr) { var c = d.DeepClone().AsBsonDocument; Values.Set(c, path, item); result.Add(c); }
            else if (v != null && v is not BsonArray && !v.IsBsonNull) result.Add(d);
            else if (keepEmpty) { var c = d.DeepClone().AsBsonDocument; if (v is BsonArray) Values.Unset(c, path); result.Add(c); }
        }
        return result;
    }

    static List<BsonDocument> Group(List<BsonDocument> docs, BsonDocument spec)
    {
        var groups = new List<(BsonValue Key, List<BsonDocument> Docs)>();
        foreach (var d in docs)
        {
            var key = N(Eval(spec["_id"], d));
            var g = groups.FindIndex(x => Values.Compare(x.Key, key) == 0);
            if (g < 0) groups.Add((key, [d])); else groups[g].Docs.Add(d);
        }
        var result = new List<BsonDocument>();
        foreach (var (key, members) in groups)
        {
            var outDoc = new BsonDocument("_id", key);
            foreach (var acc in spec.Where(e => e.Name != "_id"))
            {
                var (op, expr) = (acc.Value.AsBsonDocument.GetElement(0).Name, acc.Value.AsBsonDocument[0]);
                var vals = members.Select(m => Eval(expr, m)).ToList();
                outDoc[acc.Name] = op switch
                {
                    "$sum" or "$avg" or "$min" or "$max" => Fold(op, vals),
                    "$count" => new BsonInt32(members.Count),
                    "$first" => N(vals[0]),
                    "$last" => N(vals[^1]),
                    "$push" => new BsonArray(vals.Where(v => !IsMissing(v))),
                    "$addToSet" => new BsonArray(vals.Where(v => !IsMissing(v)).Aggregate(new List<BsonValue>(), (l, v) => { if (!l.Any(x => Values.Compare(x, v) == 0)) l.Add(v); return l; })),
                    _ => throw new CommandException(15952, "Location15952", $"unknown group operator '{op}'"),
                };
            }
            result.Add(outDoc);
        }
        return result;
    }
}
