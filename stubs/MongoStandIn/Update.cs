// Stand-in for a MongoDB server for this program's tests and local runs: update operators, replacements and pipeline updates.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Update
{
    /// <summary>Returns the updated copy of doc (the stored document itself is never changed in place).</summary>
    public static BsonDocument Apply(BsonDocument doc, BsonValue update, bool isInsert)
    {
        var id = doc.GetValue("_id", null);
        BsonDocument result;
        if (update is BsonArray pipeline)
        {
            result = Expr.Run([doc.DeepClone().AsBsonDocument], pipeline).Single(); // stages may hand back parts of their input
        }
        else if (Query.IsOperatorDoc(update))
        {
            result = doc.DeepClone().AsBsonDocument;
            foreach (var op in update.AsBsonDocument) ApplyOperator(result, op.Name, op.Value.AsBsonDocument, isInsert);
        }
        else
        {
            result = new BsonDocument();
            if (id != null) result["_id"] = id;
            foreach (var e in update.AsBsonDocument)
            {
                if (e.Name.StartsWith('$')) throw CommandException.Bad($"The dollar ($) prefixed field '{e.Name}' is not allowed in a replacement");
                if (e.Name != "_id" || id == null) result[e.Name] = e.Value;
            }
        }
        if (id != null)
        {
            if (result.TryGetValue("_id", out var newId) && !Values.Same(newId, id))
                throw new CommandException(66, "ImmutableField", "Performing an update on the path '_id' would modify the immutable field '_id'");
            if (!result.Contains("_id")) result.InsertAt(0, new BsonElement("_id", id));
        }
        return result;
    }

    static void ApplyOperator(BsonDocument doc, string op, BsonDocument fields, bool isInsert)
    {
        foreach (var f in fields)
        {
            var path = f.Name; var arg = f.Value;
            var cur = Values.Get(doc, path);
            switch (op)
            {
                case "$set": Values.Set(doc, path, arg); break;
                case "$setOnInsert": if (isInsert) Values.Set(doc, path, arg); break;
                case "$unset": Values.Unset(doc, path); break;
                case "$inc": Values.Set(doc, path, cur == null ? arg : Values.Arith(cur, arg, '+')); break;
                case "$mul": Values.Set(doc, path, Values.Arith(cur ?? Values.Arith(arg, arg, '-'), arg, '*')); break;
                case "$min": if (cur == null || Values.Compare(arg, cur) < 0) Values.Set(doc, path, arg); break;
                case "$max": if (cur == null || Values.Compare(arg, cur) > 0) Values.Set(doc, path, arg); break;
                case "$currentDate":
                    var wantTimestamp = arg is BsonDocument td && td.GetValue("$type", "date").AsString == "timestamp";
                    Values.Set(doc, path, wantTimestamp ? new BsonTimestamp((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 1) : new BsonDateTime(DateTime.UtcNow));
                    break;
                case "$rename":
                    if (cur != null) { Values.Unset(doc, path); Values.Set(doc, arg.AsString, cur); }
                    break;
                case "$push":
                case "$addToSet":
                {
                    var arr = ArrayAt(doc, path, cur);
                    var items = arg is BsonDocument each && each.Contains("$each") ? each["$each"].AsBsonArray.ToList() : [arg];
                    foreach (var item in items)
                        if (op == "$push" || !arr.Any(x => Values.Same(x, item))) arr.Add(item);
                    if (op == "$push" && arg is BsonDocument mods)
                    {
                        if (mods.TryGetValue("$sort", out var sortSpec))
                        {
                            var sorted = sortSpec is BsonDocument sdoc
                                ? Query.Sort(arr.Select(x => x.AsBsonDocument), sdoc).Cast<BsonValue>().ToList()
                                : arr.OrderBy(x => x, Comparer<BsonValue>.Create((x, y) => Values.Compare(x, y) * (sortSpec.ToInt32() < 0 ? -1 : 1))).ToList();
                            arr.Clear(); arr.AddRange(sorted);
                        }
                        if (mods.TryGetValue("$slice", out var slice))
                        {
                            int n = slice.ToInt32();
                            var kept = n >= 0 ? arr.Take(n).ToList() : arr.Skip(Math.Max(0, arr.Count + n)).ToList();
                            arr.Clear(); arr.AddRange(kept);
                        }
                    }
                    break;
                }
                case "$pull":
                case "$pullAll":
                {
                    if (cur is not BsonArray arr) break;
                    bool Pull(BsonValue x) => op == "$pullAll" ? arg.AsBsonArray.Any(y => Values.Same(x, y))
                        : Query.IsOperatorDoc(arg) ? Query.MatchValues([x], arg)
                        : arg is BsonDocument q && x is BsonDocument xd ? Query.Matches(xd, q)
                        : Values.Same(x, arg);
                    Values.Set(doc, path, new BsonArray(arr.Where(x => !Pull(x))));
                    break;
                }
                case "$pop":
                    if (cur is BsonArray pa && pa.Count > 0) pa.RemoveAt(arg.ToInt32() < 0 ? 0 : pa.Count - 1);
                    break;
                default:
                    throw new CommandException(9, "FailedToParse", $"Unknown modifier: {op}");
            }
        }
    }

    static BsonArray ArrayAt(BsonDocument doc, string path, BsonValue? cur)
    {
        if (cur is BsonArray a) return a;
        if (cur != null) throw new CommandException(2, "BadValue", $"The field '{path}' must be an array");
        var arr = new BsonArray();
        Values.Set(doc, path, arr);
        return arr;
    }

    /// <summary>The start document of an upsert: the equality conditions of the query.</summary>
    public static BsonDocument SeedFromQuery(BsonDocument? query)
    {
        var d = new BsonDocument();
        void Add(BsonDocument f)
        {
            foreach (var e in f)
            {
                if (e.Name == "$and") foreach (var x in e.Value.AsBsonArray) Add(x.AsBsonDocument);
                else if (e.Name.StartsWith('$')) continue;
                else if (Query.IsOperatorDoc(e.Value)) { if (e.Value.AsBsonDocument.TryGetValue("$eq", out var v)) Values.Set(d, e.Name, v); }
                else if (e.Value is not BsonRegularExpression) Values.Set(d, e.Name, e.Value);
            }
        }
        if (query != null) Add(query);
        return d;
    }
}
