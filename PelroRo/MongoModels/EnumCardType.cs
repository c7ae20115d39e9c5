namespace PelroRo.MongoModels;

/// <summary>
/// Whether a document-store card is a plastic card or a digital (app) card.
/// </summary>
public enum EnumCardType
{
    Card,
    DigitalCard
}
