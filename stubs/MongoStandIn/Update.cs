// Stand-in for a MongoDB server for this program's tests and local runs: $set updates and replacements.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Update
{
    /// <summary>Returns the updated copy of doc (the stored document itself is never changed in place).</summary>
    public static BsonDocument Apply(BsonDocument doc, BsonValue update)
    {
        var id = doc.GetValue("_id", null);
        BsonDocument result;
        // A pipeline update (an array) fails its AsBsonDocument cast and comes back as BadValue,
        // though MongoDB accepts it.
        if (Query.IsOperatorDoc(update))
        {
            result = doc.DeepClone().AsBsonDocument;
            foreach (var op in update.AsBsonDocument) ApplyOperator(result, op.Name, op.Value.AsBsonDocument);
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

    static void ApplyOperator(BsonDocument doc, string op, BsonDocument fields)
    {
        foreach (var f in fields)
        {
            var path = f.Name; var arg = f.Value;
            // Only $set exists; $inc, $unset and the other MongoDB modifiers fail with
            // FailedToParse.
            switch (op)
            {
                case "$set": Values.Set(doc, path, arg); break;
                default:
                    throw new CommandException(9, "FailedToParse", $"Unknown modifier: {op}");
            }
        }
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
                else if (!Query.IsOperatorDoc(e.Value)) Values.Set(d, e.Name, e.Value);
            }
        }
        if (query != null) Add(query);
        return d;
    }
}
