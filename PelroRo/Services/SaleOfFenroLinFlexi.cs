/*
 * Runs the card sale for acceptance 23701003 against the EF context alone: it extends the newest
 * matching card's ValidTill, stages a Customer created by SubDataService, and derives the result
 * from the newest data record.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using BrilaLia.Base.Interfaces;

namespace PelroRo.Services
{
    /// <summary>
    /// Same sale flow as SaleOfFenroLin for acceptance 23701003, but ValidFrom is left as is and
    /// the Mongo copy is not touched.
    /// </summary>
    public class SaleOfFenroLinFlexi
    {
        /// <summary>
        /// SubDataService treats this acceptance apart: only type 3 rounds are weighed, and a club
        /// with no rounds yields 2.0.
        /// </summary>
        private const int Acceptance = 23701003;
        private readonly BrilaLiaContext _context;
        private readonly int _cardNumber;
        private readonly int _maxRounds;
        private readonly decimal _restRounds;
        private readonly ICustomer _customer;

        public SaleOfFenroLinFlexi(BrilaLiaContext context, int cardNumber, int maxRounds, decimal restRounds, ICustomer customer)
        {
            _context = context;
            _cardNumber = cardNumber;
            _maxRounds = maxRounds;
            _restRounds = restRounds;
            _customer = customer;
        }

        public async Task<(bool, string)> Run(SubDataService subDataService, string clubLabel, int clubId)
        {
            // Highest Id wins among cards with this number and acceptance.
            var card = _context.Cards.Where(t => t.Acceptance == Acceptance && t.CardNumber == _cardNumber)
                .OrderByDescending(t => t.Id)
                .FirstOrDefault();
            var newestData = _context.Datas.Where(t => t.Acceptance == Acceptance && t.CardNumber == _cardNumber).OrderByDescending(t => t.AccessDate).FirstOrDefault();

            Customer cust = subDataService.CreateNewCustomer(_customer, Acceptance, clubLabel, clubId);

            // ValidTill becomes today's date at midnight plus one year; without a card the
            // customer is still added.
            if (card != null)
                card.ValidTill = DateTime.Today.AddYears(1);

            _context.Customers.Add(cust);

            // False only when the newest record by AccessDate has type V; otherwise true, with an
            // empty message in every case.
            if (newestData != null)
            {
                if (newestData.DataType == "V")
                {
                    return (false, string.Empty);
                }
                
                return (true, string.Empty); 
            }
            
            return (true, string.Empty);
        }
    }
}
