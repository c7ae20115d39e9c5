/*
 * Keeps card metadata (card number, club id, country code and acceptance) as settable properties
 * on an ObservableObject, with Initialize filling the number and club id in one call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DataLibrary.Pelroro;
using Microsoft.VisualBasic;
using BrilaLia.Base;
using BrilaLia.Base.Interfaces;



namespace CardPrinoLin.CardObject
{
    public class PrinoLin : ObservableObject, ICardMetaData
    {

        /// <summary>
        /// Properties stay null and zero until this runs or they are set.
        /// </summary>
        public void Initialize(string cardNumber, int clubId)
        {
            CardNumber = cardNumber;
            ClubId = clubId;
        }

        /// <summary>
        /// These are plain auto-properties, so setting one raises no PropertyChanged from the
        /// ObservableObject base.
        /// </summary>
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
