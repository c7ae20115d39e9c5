namespace PelroRo.MongoModels;

/// <summary>
/// Kind of a document-store usage entry: a sale, an 18-hole round or a 9-hole round.
/// </summary>
public enum EnumDataType
{
    V,
    FullRound,
    HalfRound
}
