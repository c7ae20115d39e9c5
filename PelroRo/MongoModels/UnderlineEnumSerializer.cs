/*
 * BSON serializer that stores an enum as its name with underscores shown as spaces, letter pairs
 * such as ue shown as umlauts and 11/22 as parentheses, and reverses each rewrite on read.
 */
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using System;
using System.Collections.Generic;

namespace PelroRo.MongoModels;

public class UnderlineEnumSerializer<T> : SerializerBase<T> where T : struct

{
    public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)

    {
        // Example: stored "Grün Fee" becomes "Gruen_Fee" before Enum.Parse, which throws if no
        // member has that name.
        var val = context.Reader.ReadString();
        foreach (var r in _deserializeReplaceDictionary)

            val = val.Replace(r.Key, r.Value);

        return Enum.Parse<T>(val);
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T value)

    {
        // Example: a member Gruen_Fee is written as "Grün Fee"; a name containing 11 is written
        // with ( instead.
        var val = value.ToString();
        foreach (var r in _serializeReplaceDictionary)

            val = val?.Replace(r.Key, r.Value);

        context.Writer.WriteString(val);
    }


    private readonly Dictionary<string, string> _deserializeReplaceDictionary = new()
    {
        { @" ", "_" },
        { "Ü", "Ue" },
        { "ü", "ue" },
        { "Ö", "Oe" },
        { "ö", "oe" },
        { "Ä", "Ae" },
        { "ä", "ae" },
        { "(", "11" },
        { ")", "22" },
    };

    private readonly Dictionary<string, string> _serializeReplaceDictionary = new()
    {
        { @"_", " " },
        { "Ue", "Ü"},
        { "ue", "ü"},
        { "Oe", "Ö"},
        { "oe", "ö"},
        { "Ae", "Ä"},
        { "ae", "ä"},
        { "11", "(" },
        { "22", ")" },
    };
}
