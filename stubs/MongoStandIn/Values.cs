// Stand-in for a MongoDB server for this program's tests and local runs: BSON value order, equality and field paths.
using MongoDB.Bson;

namespace MongoStandIn;

/// <summary>An error that goes back to the client as { ok: 0, errmsg, code, codeName }.</summary>
public sealed class CommandException(int code, string codeName, string message) : Exception(message)
{
    public int Code { get; } = code;
    public string CodeName { get; } = codeName;
    public static CommandException Bad(string message) => new(2, "BadValue", message);
}

internal static class Values
{
    /// <summary>MongoDB's cross-type sort order: MinKey, null, numbers, strings, objects, arrays, binary, ObjectId, bool, date, timestamp, regex, MaxKey.</summary>
    public static int Rank(BsonValue v) => v.BsonType switch
    {
        BsonType.MinKey => 0,
        BsonType.Null or BsonType.Undefined => 1,
        BsonType.Int32 or BsonType.Int64 or BsonType.Double or BsonType.Decimal128 => 2,
        BsonType.String or BsonType.Symbol => 3,
        BsonType.Document => 4,
        BsonType.Array => 5,
        BsonType.Binary => 6,
        BsonType.ObjectId => 7,
        BsonType.Boolean => 8,
        BsonType.DateTime => 9,
        BsonType.Timestamp => 10,
        BsonType.RegularExpression => 11,
        BsonType.MaxKey => 13,
        _ => 12,
    };

    public static int Compare(BsonValue a, BsonValue b)
    {
        int ra = Rank(a), rb = Rank(b);
        if (ra != rb) return ra.CompareTo(rb);
        switch (ra)
        {
            case 2: return CompareNumbers(a, b);
            case 3: return string.CompareOrdinal(a.ToString(), b.ToString());
            case 4:
            {
                var da = a.AsBsonDocument; var db = b.AsBsonDocument;
                for (int i = 0; i < Math.Min(da.ElementCount, db.ElementCount); i++)
                {
                    var ea = da.GetElement(i); var eb = db.GetElement(i);
                    int c = Rank(ea.Value).CompareTo(Rank(eb.Value));
                    if (c != 0) return c;
                    c = string.CompareOrdinal(ea.Name, eb.Name);
                    if (c != 0) return c;
                    c = Compare(ea.Value, eb.Value);
                    if (c != 0) return c;
                }
                return da.ElementCount.CompareTo(db.ElementCount);
            }
            case 5:
            {
                var xa = a.AsBsonArray; var xb = b.AsBsonArray;
                for (int i = 0; i < Math.Min(xa.Count, xb.Count); i++)
                {
                    int c = Compare(xa[i], xb[i]);
                    if (c != 0) return c;
                }
                return xa.Count.CompareTo(xb.Count);
            }
            case 6:
            {
                var ba = a.AsByteArray; var bb = b.AsByteArray;
                // Binary values are ordered by length, then bytes, with no subtype step between
                // them as MongoDB has.
                if (ba.Length != bb.Length) return ba.Length.CompareTo(bb.Length);
                return ((ReadOnlySpan<byte>)ba).SequenceCompareTo(bb);
            }
            case 7: return a.AsObjectId.CompareTo(b.AsObjectId);
            case 8: return a.AsBoolean.CompareTo(b.AsBoolean);
            case 9: return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
            case 10: return a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value);
            case 11: return string.CompareOrdinal(a.AsBsonRegularExpression.ToString(), b.AsBsonRegularExpression.ToString());
            case 0: case 1: case 13: return 0;
            default: return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }

    static int CompareNumbers(BsonValue a, BsonValue b)
    {
        if ((a.IsInt32 || a.IsInt64) && (b.IsInt32 || b.IsInt64)) return a.ToInt64().CompareTo(b.ToInt64());
        if (a.IsDecimal128 || b.IsDecimal128)
        {
            try { return a.ToDecimal().CompareTo(b.ToDecimal()); } catch (OverflowException) { }
        }
        return a.ToDouble().CompareTo(b.ToDouble());
    }

    /// <summary>Equality as the query language sees it (1 == 1L == 1.0).</summary>
    public static bool Same(BsonValue a, BsonValue b) => Rank(a) == Rank(b) && Compare(a, b) == 0;

    public static bool Truthy(BsonValue v) => v.BsonType switch
    {
        BsonType.Null or BsonType.Undefined => false,
        BsonType.Boolean => v.AsBoolean,
        BsonType.Int32 or BsonType.Int64 or BsonType.Double or BsonType.Decimal128 => v.ToDouble() != 0,
        _ => true,
    };

    /// <summary>All values a dotted path reaches, descending into arrays (of documents, or by index). Empty when missing.</summary>
    public static List<BsonValue> Resolve(BsonValue root, string path)
    {
        var result = new List<BsonValue>();
        Walk(root, path.Split('.'), 0, result);
        return result;
    }

    static void Walk(BsonValue cur, string[] parts, int i, List<BsonValue> result)
    {
        if (i == parts.Length) { result.Add(cur); return; }
        if (cur is BsonDocument d)
        {
            if (d.TryGetValue(parts[i], out var child)) Walk(child, parts, i + 1, result);
        }
        else if (cur is BsonArray a)
        {
            if (int.TryParse(parts[i], out var idx) && idx >= 0 && idx < a.Count) Walk(a[idx], parts, i + 1, result);
            foreach (var e in a) if (e is BsonDocument) Walk(e, parts, i, result);
        }
    }

    /// <summary>The single value at a path (no array fan-out except numeric indexes), or null when missing.</summary>
    public static BsonValue? Get(BsonDocument doc, string path)
    {
        BsonValue cur = doc;
        foreach (var p in path.Split('.'))
        {
            if (cur is BsonDocument d && d.TryGetValue(p, out var c)) cur = c;
            else if (cur is BsonArray a && int.TryParse(p, out var i) && i >= 0 && i < a.Count) cur = a[i];
            else return null;
        }
        return cur;
    }

    public static void Set(BsonDocument doc, string path, BsonValue value)
    {
        var parts = path.Split('.');
        BsonValue cur = doc;
        for (int i = 0; i < parts.Length; i++)
        {
            bool last = i == parts.Length - 1;
            if (cur is BsonDocument d)
            {
                if (last) { d[parts[i]] = value; return; }
                // A null on the path is replaced by a new document, whereas MongoDB fails such a
                // $set with PathNotViable.
                if (!d.TryGetValue(parts[i], out var next) || next.IsBsonNull) d[parts[i]] = next = new BsonDocument();
                cur = next;
            }
            else if (cur is BsonArray a && int.TryParse(parts[i], out var idx) && idx >= 0)
            {
                while (a.Count <= idx) a.Add(BsonNull.Value);
                if (last) { a[idx] = value; return; }
                if (a[idx].IsBsonNull) a[idx] = new BsonDocument();
                cur = a[idx];
            }
            else throw new CommandException(28, "PathNotViable", $"Cannot create field '{parts[i]}' in path '{path}'");
        }
    }
}
