/*
 * Holds card metadata in plain settable properties: Initialize fills the card number and club id,
 * while country code and acceptance are left for callers to set directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DataLibrary.Pelroro;
using BrilaLia.Base.Interfaces;


namespace CardFenroLin.CardObject
{
    public class FenroLin : ObservableObject, ICardMetaData
    {

        /// <summary>
        /// Leaves CountryCode and Acceptance untouched; calling it again overwrites both values.
        /// </summary>
        public void Initialize(string cardNumber, int clubId)
        {
            CardNumber = cardNumber;
            ClubId = clubId;
        }
        public string CountryCode { get; set; }
        public string Acceptance { get; set; }
        public string CardNumber { get; set; }
        public int ClubId { get; set; }
        public bool Booking(string dataType)
        {
            throw new NotImplementedException();
        }
        public bool Sell()
        {
            throw new NotImplementedException();
        }

    }
}
