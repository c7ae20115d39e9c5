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
        switch (name)
        {
            case "hello": case "isMaster": case "ismaster": return Hello(name, cmd, connectionId);
            case "ping": case "endSessions": case "killSessions": case "refreshSessions": case "whatsmyuri": case "killAllSessions":
                return [];
            case "buildInfo": case "buildinfo":
                return new BsonDocument { { "version", "7.0.0" }, { "gitVersion", "mongostandin" }, { "versionArray", new BsonArray { 7, 0, 0, 0 } },
                                          { "bits", 64 }, { "maxBsonObjectSize", MaxBsonObjectSize }, { "storageEngines", new BsonArray { "inMemory" } } };
            case "getLastError": return new BsonDocument { { "err", BsonNull.Value }, { "n", 0 } };
            case "find": return Find(cmd, db);
            case "getMore": return GetMore(cmd, db);
            case "killCursors": return KillCursors(cmd);
            case "insert": return Insert(cmd, db);
            case "update": return UpdateCmd(cmd, db);
            case "delete": return Delete(cmd, db);
            case "findAndModify": case "findandmodify": return FindAndModify(cmd, db);
            case "count":
            {
                var docs = Matching(db, cmd["count"].AsString, cmd.GetValue("query", null) as BsonDocument).Skip(cmd.GetValue("skip", 0).ToInt32());
                var limit = Math.Abs(cmd.GetValue("limit", 0).ToInt64());
                return new BsonDocument("n", limit > 0 ? docs.Take((int)limit).Count() : docs.Count());
            }
            case "distinct":
            {
                var values = new List<BsonValue>();
                foreach (var d in Matching(db, cmd["distinct"].AsString, cmd.GetValue("query", null) as BsonDocument))
                foreach (var v in Values.Resolve(d, cmd["key"].AsString).SelectMany(v => v is BsonArray a ? a.AsEnumerable() : [v]))
                    if (!values.Any(x => Values.Same(x, v))) values.Add(v);
                return new BsonDocument("values", new BsonArray(values));
            }
            case "aggregate":
            {
                var coll = cmd["aggregate"].IsString ? cmd["aggregate"].AsString : null;
                var input = coll == null ? Enumerable.Empty<BsonDocument>() : Matching(db, coll, null);
                var result = Expr.Run(input, cmd["pipeline"].AsBsonArray);
                var cursorOpts = cmd.GetValue("cursor", new BsonDocument()).AsBsonDocument;
                return CursorReply($"{db}.{coll ?? "$cmd.aggregate"}", result, cursorOpts.GetValue("batchSize", 101).ToInt32(), false);
            }
            case "listCollections":
            {
                var infos = store.Dbs.TryGetValue(db, out var colls)
                    ? colls.Select(c => new BsonDocument { { "name", c.Key }, { "type", "collection" }, { "options", new BsonDocument() },
                                                            { "info", new BsonDocument("readOnly", false) }, { "idIndex", c.Value.Indexes[0] } })
                    : [];
                var filter = cmd.GetValue("filter", null) as BsonDocument;
                var list = infos.Where(i => Query.Matches(i, filter)).ToList();
                if (cmd.GetValue("nameOnly", false).ToBoolean()) list = list.Select(i => new BsonDocument { { "name", i["name"] }, { "type", "collection" } }).ToList();
                var opts = cmd.GetValue("cursor", new BsonDocument()).AsBsonDocument;
                return CursorReply($"{db}.$cmd.listCollections", list, opts.GetValue("batchSize", 101).ToInt32(), false);
            }
            case "listDatabases":
            {
                var dbs = store.Dbs.Select(d => new BsonDocument { { "name", d.Key },
                    { "sizeOnDisk", (double)d.Value.Values.Sum(c => c.Docs.Sum(x => (long)x.ToBson().Length)) }, { "empty", d.Value.Values.All(c => c.Docs.Count == 0) } })
                    .Where(d => Query.Matches(d, cmd.GetValue("filter", null) as BsonDocument)).ToList();
                if (cmd.GetValue("nameOnly", false).ToBoolean()) return new BsonDocument("databases", new BsonArray(dbs.Select(d => new BsonDocument("name", d["name"]))));
                var total = dbs.Sum(d => d["sizeOnDisk"].ToDouble());
                return new BsonDocument { { "databases", new BsonArray(dbs) }, { "totalSize", total }, { "totalSizeMb", (long)(total / 1048576) } };
            }
            case "create": store.GetOrCreate(db, cmd["create"].AsString); return [];
            case "drop":
            {
                var coll = cmd["drop"].AsString;
                var existing = store.Find(db, coll);
                store.Dbs.GetValueOrDefault(db)?.Remove(coll);
                return new BsonDocument { { "nIndexesWas", existing?.Indexes.Count ?? 0 }, { "ns", $"{db}.{coll}" } };
            }
            case "dropDatabase": store.Dbs.Remove(db); return new BsonDocument("dropped", db);
            case "createIndexes":
            {
                var existed = store.Find(db, cmd["createIndexes"].AsString) != null;
                var c = store.GetOrCreate(db, cmd["createIndexes"].AsString);
                var before = c.Indexes.Count;
                foreach (var ix in cmd["indexes"].AsBsonArray.Select(x => x.AsBsonDocument))
                {
                    var ixName = ix.GetValue("name", string.Join("_", ix["key"].AsBsonDocument.Select(k => $"{k.Name}_{k.Value}"))).AsString;
                    if (!c.Indexes.Any(i => i["name"] == ixName))
                        c.Indexes.Add(new BsonDocument("v", 2).AddRange(ix.Where(e => e.Name != "name")).Add("name", ixName));
                }
                return new BsonDocument { { "numIndexesBefore", before }, { "numIndexesAfter", c.Indexes.Count }, { "createdCollectionAutomatically", !existed } };
            }
            case "listIndexes":
            {
                var c = store.Find(db, cmd["listIndexes"].AsString)
                    ?? throw new CommandException(26, "NamespaceNotFound", $"ns does not exist: {db}.{cmd["listIndexes"]}");
                return CursorReply($"{db}.{cmd["listIndexes"]}", c.Indexes.ToList(), 101, false);
            }
            case "dropIndexes":
            {
                var c = store.Find(db, cmd["dropIndexes"].AsString);
                var was = c?.Indexes.Count ?? 0;
                var which = cmd.GetValue("index", "*");
                c?.Indexes.RemoveAll(i => i["name"] != "_id_" && (which == "*" || i["name"] == which || i["key"] == which));
                return new BsonDocument("nIndexesWas", was);
            }
            case "commitTransaction": case "abortTransaction":
                throw new CommandException(20, "IllegalOperation", "Transaction numbers are only allowed on a replica set member or mongos");
            default:
                Console.Error.WriteLine($"MongoStandIn: no such command '{name}'");
                throw new CommandException(59, "CommandNotFound", $"no such command: '{name}'");
        }
    }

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
    BsonDocument CursorReply(string ns, List<BsonDocument> docs, int batchSize, bool singleBatch, string batchName = "firstBatch")
    {
        var take = TakeBatch(docs, batchSize);
        var rest = docs.Skip(take).ToList();
        long id = singleBatch || rest.Count == 0 ? 0 : store.AddCursor(ns, rest);
        return new BsonDocument("cursor", new BsonDocument { { batchName, new BsonArray(docs.Take(take)) }, { "id", id }, { "ns", ns } });
    }

    /// <summary>How many documents go into the next batch: at most batchSize (negative: no count limit) and about 15 MB.</summary>
    static int TakeBatch(List<BsonDocument> docs, int batchSize)
    {
        int n = 0; long bytes = 0;
        int max = batchSize >= 0 ? Math.Min(batchSize, docs.Count) : docs.Count;
        while (n < max && (n == 0 || (bytes += docs[n].ToBson().Length) < BatchBytes)) n++;
        return n;
    }

    BsonDocument Find(BsonDocument cmd, string db)
    {
        var coll = cmd["find"].AsString;
        var docs = Query.Sort(Matching(db, coll, cmd.GetValue("filter", null) as BsonDocument), cmd.GetValue("sort", null) as BsonDocument)
            .Skip(cmd.GetValue("skip", 0).ToInt32());
        long limit = cmd.GetValue("limit", 0).ToInt64();
        bool single = cmd.GetValue("singleBatch", false).ToBoolean() || limit < 0;
        if (limit != 0) docs = docs.Take((int)Math.Abs(limit));
        var projection = cmd.GetValue("projection", null) as BsonDocument;
        var list = docs.Select(d => Query.Project(d, projection)).ToList();
        return CursorReply($"{db}.{coll}", list, cmd.GetValue("batchSize", single ? -1 : 101).ToInt32(), single);
    }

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

    BsonDocument Insert(BsonDocument cmd, string db)
    {
        var coll = cmd["insert"].AsString;
        var c = store.GetOrCreate(db, coll);
        bool ordered = cmd.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray(); int n = 0;
        var docs = cmd["documents"].AsBsonArray;
        for (int i = 0; i < docs.Count; i++)
        {
            try { c.Insert(docs[i].AsBsonDocument, $"{db}.{coll}"); n++; }
            catch (CommandException e) { errors.Add(WriteError(i, e)); if (ordered) break; }
        }
        return WriteReply(n, errors);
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
                var (matched, changed, newId, _) = UpdateOne(db, coll, u.GetValue("q", null) as BsonDocument, u["u"], u.GetValue("upsert", false).ToBoolean(),
                    u.GetValue("multi", false).ToBoolean(), null);
                n += matched; modified += changed;
                if (newId != null) { n++; upserted.Add(new BsonDocument { { "index", i }, { "_id", newId } }); }
            }
            catch (CommandException e) { errors.Add(WriteError(i, e)); if (ordered) break; }
        }
        var extra = new BsonDocument("nModified", modified);
        if (upserted.Count > 0) extra["upserted"] = upserted;
        return WriteReply(n, errors, extra);
    }

    /// <summary>Updates the first (or every, with multi) match; upserts when nothing matched. Returns the doc before/after for findAndModify.</summary>
    (int Matched, int Modified, BsonValue? UpsertedId, (BsonDocument? Before, BsonDocument? After)) UpdateOne(
        string db, string coll, BsonDocument? q, BsonValue u, bool upsert, bool multi, BsonDocument? sort)
    {
        var c = store.Find(db, coll);
        int matched = 0, modified = 0;
        BsonDocument? before = null, after = null;
        if (c != null)
        {
            var targets = Query.Sort(c.Docs.Where(d => Query.Matches(d, q)), sort);
            if (!multi) targets = targets.Take(1).ToList();
            foreach (var t in targets)
            {
                var updated = Update.Apply(t, u, false);
                matched++;
                before ??= t; after ??= updated;
                if (updated.ToBson().AsSpan().SequenceEqual(t.ToBson())) continue;
                c.Replace(c.Docs.FindIndex(x => ReferenceEquals(x, t)), updated);
                modified++;
            }
        }
        if (matched > 0 || !upsert) return (matched, modified, null, (before, after));
        var doc = Collection.WithId(Update.Apply(Update.SeedFromQuery(q), u, true));
        store.GetOrCreate(db, coll).Insert(doc, $"{db}.{coll}");
        return (0, 0, doc["_id"], (null, doc));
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

    BsonDocument FindAndModify(BsonDocument cmd, string db)
    {
        var coll = cmd[0].AsString;
        var q = cmd.GetValue("query", null) as BsonDocument;
        var sort = cmd.GetValue("sort", null) as BsonDocument;
        var fields = cmd.GetValue("fields", null) as BsonDocument;
        var last = new BsonDocument();
        BsonDocument? value;
        if (cmd.GetValue("remove", false).ToBoolean())
        {
            var c = store.Find(db, coll);
            value = c == null ? null : Query.Sort(c.Docs.Where(d => Query.Matches(d, q)), sort).FirstOrDefault();
            if (value != null) c!.RemoveAt(c.Docs.FindIndex(x => ReferenceEquals(x, value)));
            last["n"] = value == null ? 0 : 1;
        }
        else
        {
            var (matched, _, newId, (before, after)) = UpdateOne(db, coll, q, cmd["update"], cmd.GetValue("upsert", false).ToBoolean(), false, sort);
            last["n"] = matched + (newId != null ? 1 : 0);
            last["updatedExisting"] = matched > 0;
            if (newId != null) last["upserted"] = newId;
            value = cmd.GetValue("new", false).ToBoolean() ? after : before;
        }
        return new BsonDocument { { "lastErrorObject", last }, { "value", value == null ? BsonNull.Value : Query.Project(value, fields) } };
    }
}
