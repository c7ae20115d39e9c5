/*
 * Runs a card sale for the fixed acceptance 23701002. It renews the newest matching card for a
 * year in the EF context and in the Mongo Card collection, adds a Customer built by SubDataService
 * to the context, and derives its result from the newest data record. The context changes are only
 * staged here, while the Mongo update is written at once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using BrilaLia.Base.Interfaces;
using MongoDB.Entities;

namespace PelroRo.Services
{
    public class SaleOfFenroLin
    {
        private const int Acceptance = 23701002;
        private readonly BrilaLiaContext _context;
        private readonly int _cardNumber;
        private readonly int _maxRounds;
        private readonly decimal _restRounds;
        private readonly ICustomer _customer;

        public SaleOfFenroLin(BrilaLiaContext context, int cardNumber, int maxRounds, decimal restRounds, ICustomer customer)
        {
            _context = context;
            _cardNumber = cardNumber;
            _maxRounds = maxRounds;
            _restRounds = restRounds;
            _customer = customer;
        }

        public async Task<(bool, string)> Run(SubDataService  subDataService, string clubLabel, int clubId)
        {
            // The highest Id wins when several cards share this number and acceptance; null skips
            // the renewal.
            var card = _context.Cards.Where(t => t.Acceptance == Acceptance && t.CardNumber == _cardNumber)
                .OrderByDescending(t => t.Id)
                .FirstOrDefault();
            // Newest by AccessDate across all data types; it only decides the returned flag.
            var newestData = _context.Datas.Where(t => t.Acceptance == Acceptance && t.CardNumber == _cardNumber).OrderByDescending(t => t.AccessDate).FirstOrDefault();

            Customer cust = subDataService.CreateNewCustomer(_customer, Acceptance, clubLabel, clubId);

            if (card != null)
            {
                // ValidFrom takes the current time, ValidTill today's date plus one year at
                // midnight.
                card.ValidFrom = DateTime.Now;
                card.ValidTill = DateTime.Today.AddYears(1);

                // The filter matches every Mongo card with this number and acceptance, not only
                // the row picked above; ValidTill is stored three hours later, the expiry fields
                // as the bare date.
                await DB.Update<MongoModels.Card>()
                    .Match(t=>t.CardNumber == _cardNumber)
                    .Match(t=>t.Acceptance == Acceptance)
                    .Modify(t=>t.ValidTill, new Date(card.ValidTill.Value.AddHours(3)))
                    .Modify(t=>t.DateOfExpiry, card.ValidTill.Value.Date)
                    .Modify(t=>t.DateOfExtendedExpiry, card.ValidTill.Value.Date)
                    .ExecuteAsync();
            }

            _context.Customers.Add(cust);

            // Only a newest record of type V gives false; no record or any other type gives true,
            // and the message is always empty.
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
