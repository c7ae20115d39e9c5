/*
 * Card identity with a country and acceptance code, plus Booking and Sell operations that return a
 * bool.
 */
namespace BrilaLia.Base.Interfaces
{
    public interface ICardMetaData
    {
        string CountryCode { get; set; }

        string Acceptance { get; set; }

        string CardNumber { get; set; }

        int ClubId { get; set; }

        bool Booking(string dataType);

        bool Sell();
    }
}
