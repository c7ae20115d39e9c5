/*
 * Describes a station purely as read-write properties, so any class exposing these members can
 * stand in for it.
 */
namespace BrilaLia.Base.Interfaces;

public interface IStation
{
    int ClubId { get; set; }

    string ClubLabel { get; set; }

    string Acceptance { get; set; }

    int Active { get; set; }

    int Sold0 { get; set; }

    int Sold1 { get; set; }

    int Sold2 { get; set; }

    int Access0 { get; set; }

    int Access1 { get; set; }

    int Access2 { get; set; }

    string Mandant { get; set; }

    int Id { get; set; }

    string ActiveYears { get; set; }

    /// <summary>
    /// Nullable, so null is a third state besides true and false.
    /// </summary>
    bool? NinerRounds { get; set; }
}
