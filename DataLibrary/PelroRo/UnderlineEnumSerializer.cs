/*
 * Stores enum values as display strings and parses them back. Writing replaces underscores with
 * spaces, Ue/ue, Oe/oe and Ae/ae with umlauts, and 11/22 with parentheses; reading reverses this
 * before Enum.Parse. For example, Gruen_Platz is written as Grün Platz and read back as
 * Gruen_Platz.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace DataLibrary.Pelroro;

public class UnderlineEnumSerializer<T>: SerializerBase<T> where T: struct
{
    private readonly Dictionary<string, string> _deserializeReplaceDictionary = new()
    {
        { " ", "_" },
        { "Ü", "Ue" },
        { "ü", "ue" },
        { "Ö", "Oe" },
        { "ö", "oe" },
        { "Ä", "Ae" },
        { "ä", "ae" },
        { "(", "11" },
        { ")", "22" }
    };

    private readonly Dictionary<string, string> _serializeReplaceDictionary = new()
    {
        { "_", " " },
        { "Ue", "Ü" },
        { "ue", "ü" },
        { "Oe", "Ö" },
        { "oe", "ö" },
        { "Ae", "Ä" },
        { "ae", "ä" },
        { "11", "(" },
        { "22", ")" }
    };

    public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        // Expects a BSON string; any other stored type makes ReadString throw.
        var rawValue = context.Reader.ReadString();
        foreach (var (key, value) in _deserializeReplaceDictionary) rawValue = rawValue.Replace(key, value);
        // Enum.Parse is case-sensitive and throws when the rebuilt name matches no member.
        return Enum.Parse<T>(rawValue);
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T value)
    {
        var rawValue = value.ToString();

        foreach (var (key, replacement) in _serializeReplaceDictionary)
            rawValue = rawValue?.Replace(key, replacement);

        context.Writer.WriteString(rawValue);
    }
}
