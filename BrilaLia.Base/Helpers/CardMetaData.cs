namespace BrilaLia.Base.Helpers;

/// <summary>
/// What a card reader gives of a card: its acceptance code, its number and the club reading it.
/// </summary>
public class CardMetaData
{
    public string Acceptance { get; set; }

    public string CardNumber { get; set; }

    public int ClubId { get; set; }
}
