/*
 * Holds card metadata: the card number and club id are set together through Initialize, while
 * country code and acceptance are plain settable properties.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using DataLibrary.Pelroro;
using BrilaLia.Base.Interfaces;

namespace CardFenroLinFlexi.CardObject
{
    public class FenroLinFlexi : ObservableObject, ICardMetaData
    {


        /// <summary>
        /// Until this is called, CardNumber stays null and ClubId stays 0, because the container
        /// builds the object without arguments.
        /// </summary>
        public void Initialize(string cardNumber, int clubId)
        {
            CardNumber = cardNumber;
            ClubId = clubId;

        }

        public string CountryCode { get; set; }

        public string Acceptance { get; set; }

        public string CardNumber
        {
            get;
            set;
        }

        public int ClubId
        {
            get;
            set;
        }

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
