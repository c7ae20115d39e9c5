// Stand-in for a MongoDB server for this program's tests and local runs: the database commands the driver sends.
using MongoDB.Bson;

namespace MongoStandIn;

internal sealed class Commands(Store store)
{
    const int MaxBsonObjectSize = 16 * 1024 * 1024;
    const int BatchBytes = MaxBsonObjectSize - 1024 * 1024;
    static readonly bool Trace = Environment.GetEnvironmentVariable("MONGOSTANDIN_TRACE") == "1";

    /// <summary>Runs one command document (as sent in OP_MSG, document sequences already merged in) and returns the reply.</summary>
    public BsonDocument Handle(BsonDocument cmd, int connectionId)
    {
        var name = cmd.ElementCount > 0 ? cmd.GetElement(0).Name : "";
        var db = cmd.GetValue("$db", "admin").AsString;
        if (Trace) Console.Error.WriteLine($"MongoStandIn <- {cmd.ToJson()}");
        try
        {
            BsonDocument reply;
            lock (store.Gate) reply = Run(name, cmd, db, connectionId);
            if (!reply.Contains("ok")) reply["ok"] = 1.0;
            return reply;
        }
        catch (CommandException e)
        {
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", e.Code }, { "codeName", e.CodeName } };
        }
        catch (Exception e) // a malformed or unsupported request (wrong BSON type, missing field): answer, keep the connection
        {
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", $"{name}: {e.GetType().Name}: {e.Message}" }, { "code", 2 }, { "codeName", "BadValue" } };
        }
    }

    BsonDocument Run(string name, BsonDocument cmd, string db, int connectionId)
    {
        // Only these commands are answered; anything else, including insert, aggregate, count and
        // the authentication commands, gets CommandNotFound (59), whereas a MongoDB server
        // implements them.
        switch (name)
        {
            case "hello": case "isMaster": return Hello(name, cmd, connectionId);
            case "ping": case "endSessions":
                return [];
            case "find": return Find(cmd, db);
            case "getMore": return GetMore(cmd, db);
            case "killCursors": return KillCursors(cmd);
            case "update": return UpdateCmd(cmd, db);
            case "delete": return Delete(cmd, db);
            default:
                Console.Error.WriteLine($"MongoStandIn: no such command '{name}'");
                throw new CommandException(59, "CommandNotFound", $"no such command: '{name}'");
        }
    }

    /// <summary>
    /// Reports fixed limits, wire versions 9 to 21 and no replica-set fields, so a driver always
    /// sees a standalone writable server; a real server reports its own values.
    /// </summary>
    static BsonDocument Hello(string name, BsonDocument cmd, int connectionId)
    {
        var r = new BsonDocument();
        if (cmd.GetValue("helloOk", false).ToBoolean()) r["helloOk"] = true;
        r[name == "hello" ? "isWritablePrimary" : "ismaster"] = true;
        r.AddRange(new BsonDocument
        {
            { "maxBsonObjectSize", MaxBsonObjectSize }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
            { "localTime", new BsonDateTime(DateTime.UtcNow) }, { "logicalSessionTimeoutMinutes", 30 }, { "connectionId", connectionId },
            { "minWireVersion", 9 }, { "maxWireVersion", 21 }, { "readOnly", false },
        });
        return r;
    }

    IEnumerable<BsonDocument> Matching(string db, string coll, BsonDocument? filter) =>
        (store.Find(db, coll)?.Docs ?? []).Where(d => Query.Matches(d, filter)).ToList();

    /// <summary>Builds { cursor: { firstBatch, id, ns } } and keeps the rest as an open cursor.</summary>
    BsonDocument CursorReply(string ns, List<BsonDocument> docs, int batchSize, bool singleBatch)
    {
        var take = TakeBatch(docs, batchSize);
        var rest = docs.Skip(take).ToList();
        long id = singleBatch || rest.Count == 0 ? 0 : store.AddCursor(ns, rest);
        return new BsonDocument("cursor", new BsonDocument { { "firstBatch", new BsonArray(docs.Take(take)) }, { "id", id }, { "ns", ns } });
    }

    /// <summary>How many documents go into the next batch: at most batchSize (negative: no count limit) and about 15 MB.</summary>
    static int TakeBatch(List<BsonDocument> docs, int batchSize)
    {
        int n = 0; long bytes = 0;
        int max = batchSize >= 0 ? Math.Min(batchSize, docs.Count) : docs.Count;
        while (n < max && (n == 0 || (bytes += docs[n].ToBson().Length) < BatchBytes)) n++;
        return n;
    }

    /// <summary>
    /// Only filter, limit, singleBatch, projection and batchSize are read; sort, skip, hint and the
    /// rest are ignored, so results come in insertion order, unlike MongoDB, which applies them.
    /// </summary>
    BsonDocument Find(BsonDocument cmd, string db)
    {
        var coll = cmd["find"].AsString;
        var docs = Matching(db, coll, cmd.GetValue("filter", null) as BsonDocument);
        long limit = cmd.GetValue("limit", 0).ToInt64();
        bool single = cmd.GetValue("singleBatch", false).ToBoolean() || limit < 0;
        if (limit != 0) docs = docs.Take((int)Math.Abs(limit));
        var projection = cmd.GetValue("projection", null) as BsonDocument;
        var list = docs.Select(d => Query.Project(d, projection)).ToList();
        return CursorReply($"{db}.{coll}", list, cmd.GetValue("batchSize", single ? -1 : 101).ToInt32(), single);
    }

    /// <summary>
    /// The collection field is not checked against the cursor's namespace, and open cursors never
    /// time out here, whereas MongoDB rejects a mismatched namespace and drops idle cursors.
    /// </summary>
    BsonDocument GetMore(BsonDocument cmd, string db)
    {
        var id = cmd["getMore"].ToInt64();
        if (!store.Cursors.Remove(id, out var cursor))
            throw new CommandException(43, "CursorNotFound", $"cursor id {id} not found");
        var batchSize = cmd.GetValue("batchSize", 0).ToInt32();
        var take = TakeBatch(cursor.Rest, batchSize > 0 ? batchSize : -1);
        var batch = cursor.Rest.Take(take).ToList();
        cursor.Rest.RemoveRange(0, take);
        if (cursor.Rest.Count > 0) store.Cursors[id] = cursor;
        return new BsonDocument("cursor", new BsonDocument { { "nextBatch", new BsonArray(batch) }, { "id", cursor.Rest.Count > 0 ? id : 0L }, { "ns", cursor.Ns } });
    }

    BsonDocument KillCursors(BsonDocument cmd)
    {
        var killed = new BsonArray(); var notFound = new BsonArray();
        foreach (var id in cmd["cursors"].AsBsonArray) (store.Cursors.Remove(id.ToInt64()) ? killed : notFound).Add(id);
        return new BsonDocument { { "cursorsKilled", killed }, { "cursorsNotFound", notFound }, { "cursorsAlive", new BsonArray() }, { "cursorsUnknown", new BsonArray() } };
    }

    static BsonDocument WriteError(int index, CommandException e) =>
        new() { { "index", index }, { "code", e.Code }, { "codeName", e.CodeName }, { "errmsg", e.Message } };

    static BsonDocument WriteReply(int n, BsonArray errors, BsonDocument? extra = null)
    {
        var r = new BsonDocument("n", n);
        if (extra != null) r.AddRange(extra);
        if (errors.Count > 0) r["writeErrors"] = errors;
        return r;
    }

    BsonDocument UpdateCmd(BsonDocument cmd, string db)
    {
        var coll = cmd["update"].AsString;
        bool ordered = cmd.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray(); var upserted = new BsonArray(); int n = 0, modified = 0;
        var updates = cmd["updates"].AsBsonArray;
        for (int i = 0; i < updates.Count; i++)
        {
            var u = updates[i].AsBsonDocument;
            try
            {
                var (matched, changed, newId) = UpdateOne(db, coll, u.GetValue("q", null) as BsonDocument, u["u"], u.GetValue("upsert", false).ToBoolean(),
                    u.GetValue("multi", false).ToBoolean());
                n += matched; modified += changed;
                if (newId != null) { n++; upserted.Add(new BsonDocument { { "index", i }, { "_id", newId } }); }
            }
            catch (CommandException e) { errors.Add(WriteError(i, e)); if (ordered) break; }
        }
        var extra = new BsonDocument("nModified", modified);
        if (upserted.Count > 0) extra["upserted"] = upserted;
        return WriteReply(n, errors, extra);
    }

    /// <summary>Updates the first (or every, with multi) match; upserts when nothing matched.</summary>
    (int Matched, int Modified, BsonValue? UpsertedId) UpdateOne(
        string db, string coll, BsonDocument? q, BsonValue u, bool upsert, bool multi)
    {
        var c = store.Find(db, coll);
        int matched = 0, modified = 0;
        if (c != null)
        {
            var targets = c.Docs.Where(d => Query.Matches(d, q)).ToList();
            if (!multi) targets = targets.Take(1).ToList();
            foreach (var t in targets)
            {
                var updated = Update.Apply(t, u);
                matched++;
                if (updated.ToBson().AsSpan().SequenceEqual(t.ToBson())) continue;
                c.Replace(c.Docs.FindIndex(x => ReferenceEquals(x, t)), updated);
                modified++;
            }
        }
        if (matched > 0 || !upsert) return (matched, modified, null);
        var doc = Collection.WithId(Update.Apply(Update.SeedFromQuery(q), u));
        store.GetOrCreate(db, coll).Insert(doc, $"{db}.{coll}");
        return (0, 0, doc["_id"]);
    }

    BsonDocument Delete(BsonDocument cmd, string db)
    {
        var c = store.Find(db, cmd["delete"].AsString);
        int n = 0;
        foreach (var del in cmd["deletes"].AsBsonArray.Select(x => x.AsBsonDocument))
        {
            if (c == null) break;
            var q = del.GetValue("q", null) as BsonDocument;
            bool one = del.GetValue("limit", 0).ToInt32() == 1;
            for (int i = 0; i < c.Docs.Count; i++)
            {
                if (!Query.Matches(c.Docs[i], q)) continue;
                c.RemoveAt(i--); n++;
                if (one) break;
            }
        }
        return WriteReply(n, []);
    }
}
