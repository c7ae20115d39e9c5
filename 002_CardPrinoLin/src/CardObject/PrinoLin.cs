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
        /// Properties stay null and zero until this runs; setters are private, so this is the only
        /// way to set them.
        /// </summary>
        public void Initialize(string cardNumber, int clubId)
        {
            CardNumber = cardNumber;
            ClubId = clubId;
        }

        public string CardNumber { get; private set; }

        public int ClubId { get; private set; }
    }
}
