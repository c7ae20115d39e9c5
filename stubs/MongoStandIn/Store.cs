// Stand-in for a MongoDB server for this program's tests and local runs: in-memory databases, collections and cursors.
using MongoDB.Bson;

namespace MongoStandIn;

/// <summary>One collection: documents in insertion order. Stored documents are never changed in place, only replaced.</summary>
internal sealed class Collection
{
    public List<BsonDocument> Docs { get; } = [];
    readonly HashSet<string> ids = [];

    static string IdKey(BsonValue id) => id.IsNumeric ? "n:" + id.ToDouble().ToString("R") : id.BsonType + ":" + id.ToJson();

    public static BsonDocument WithId(BsonDocument doc)
    {
        if (!doc.Contains("_id")) doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
        return doc;
    }

    public void Insert(BsonDocument doc, string ns)
    {
        WithId(doc);
        if (!ids.Add(IdKey(doc["_id"])))
            throw new CommandException(11000, "DuplicateKey", $"E11000 duplicate key error collection: {ns} index: _id_ dup key: {{ _id: {doc["_id"].ToJson()} }}");
        Docs.Add(doc);
    }

    public void Replace(int index, BsonDocument doc) => Docs[index] = doc; // _id cannot change, so the id set stays right

    public void RemoveAt(int index)
    {
        ids.Remove(IdKey(Docs[index]["_id"]));
        Docs.RemoveAt(index);
    }
}

internal sealed class Cursor(string ns, List<BsonDocument> rest)
{
    public string Ns { get; } = ns;
    public List<BsonDocument> Rest { get; } = rest;
}

/// <summary>All state of the stand-in. Every command runs under the one lock <see cref="Gate"/>.</summary>
internal sealed class Store
{
    public object Gate { get; } = new();
    public SortedDictionary<string, SortedDictionary<string, Collection>> Dbs { get; } = new(StringComparer.Ordinal);
    public Dictionary<long, Cursor> Cursors { get; } = [];
    long nextCursorId = 1000;

    public Collection? Find(string db, string coll) =>
        Dbs.TryGetValue(db, out var d) && d.TryGetValue(coll, out var c) ? c : null;

    public Collection GetOrCreate(string db, string coll)
    {
        if (!Dbs.TryGetValue(db, out var d)) Dbs[db] = d = new SortedDictionary<string, Collection>(StringComparer.Ordinal);
        if (!d.TryGetValue(coll, out var c)) d[coll] = c = new Collection();
        return c;
    }

    public long AddCursor(string ns, List<BsonDocument> rest)
    {
        var id = nextCursorId++;
        Cursors[id] = new Cursor(ns, rest);
        return id;
    }

    /// <summary>Seed file: extended JSON { "DB": { "COLLECTION": [ {doc}, ... ] } }. Documents whose _id is already stored are skipped;
    /// top-level entries that are not documents (e.g. a "//" comment string) are ignored.</summary>
    public void LoadSeed(string file)
    {
        var root = BsonDocument.Parse(File.ReadAllText(file));
        lock (Gate)
        {
            foreach (var db in root.Where(e => e.Value.IsBsonDocument))
            foreach (var coll in db.Value.AsBsonDocument)
            {
                var c = GetOrCreate(db.Name, coll.Name);
                foreach (var doc in coll.Value.AsBsonArray)
                {
                    try { c.Insert(doc.AsBsonDocument.DeepClone().AsBsonDocument, db.Name + "." + coll.Name); }
                    catch (CommandException e) when (e.Code == 11000) { }
                }
            }
        }
    }
}
