/*
 * Lookup and calculation helpers for card sales and club visits, spread over two stores: a
 * BrilaLiaContext created and disposed inside each method, and the MongoDB.Entities DB API for
 * prices, golf customers and card price entries. IsClubAllowed takes the card's records since its
 * last V or K record and weighs the rounds played at one club to return a decimal and that club's
 * last access date. GetMandanten maps a club's mandates to MandantType values and creates missing
 * CardPrice entries from station data. The other methods fetch single records or build a Customer.
 */
using System;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using BrilaLia.Base.Interfaces;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Entities;
using BrilaLia.Base.Enumerations;

#pragma warning disable CS1711

namespace PelroRo.Services;

public class SubDataService
{
    private readonly IDataService _dataService;

    /// <summary>
    /// A null argument is stored as is; of the methods here only GetMandanten uses it, when no golf
    /// customer is found.
    /// </summary>
    public SubDataService(IDataService? dataService)
    {
        _dataService = dataService!;
    }

    /// <summary>
    /// Newest AccessDate among V records for the card and acceptance; with none, FirstOrDefault
    /// yields the default of that property's type.
    /// </summary>
    public async Task<DateTime?> GetSoldDate(int card, int acc)
    {
        await using var context = new BrilaLiaContext();

        return context.Datas.Where(d => d.DataType == "V" && d.CardNumber == card && d.Acceptance == acc)
            .OrderByDescending(t => t.AccessDate)
            .Select(u => u.AccessDate)
            .FirstOrDefault();
    }

    /// <summary>
    /// The card text is parsed before any query, so non-numeric input throws FormatException;
    /// returns the newest V record or null.
    /// </summary>
    public Data GetVk(int acceptance, string cardNumber)
    {
        var card = int.Parse(cardNumber);

        using var c = new BrilaLiaContext();

        return c.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance && t.DataType == "V")
            .OrderByDescending(t => t.AccessDate)
            .FirstOrDefault();
    }

    /// <summary>
    /// Unlike GetVk this orders ascending, so it returns the earliest K record.
    /// </summary>
    public Data GetK(int acceptance, string cardNumber)
    {
        var card = int.Parse(cardNumber);

        using var c = new BrilaLiaContext();

        return c.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance && t.DataType == "K")
            .OrderBy(t => t.AccessDate)
            .FirstOrDefault();
    }

    /// <summary>
    /// Takes the first Price document for the acceptance and returns the chosen price in
    /// hundredths: 3 maps to Round18Price, 9 to Round9Price, V to SellingPrice, e.g. 45.50 becomes
    /// 4550. A missing document or any other code yields 0.
    /// </summary>
    public async Task<int?> GetPrice(int acceptance, string sa, int clubId)
    {
        var price = await DB.Find<MongoModels.Price>()
            .Match(t=>t.Acceptance == acceptance)
            .ExecuteFirstAsync();

        if (price == null)
            return 0;

        return sa switch
        {
            "3" => Convert.ToInt32(price.Round18Price * 100),
            "9" => Convert.ToInt32(price.Round9Price * 100),
            "V" => Convert.ToInt32(price.SellingPrice * 100),
            _ => 0
        };

    }

    /// <summary>
    /// SingleOrDefault throws if two clubs share the id; no club gives an empty string.
    /// </summary>
    public async Task<string> GetStationLabel(int clubId)
    {
        await using var context = new BrilaLiaContext();

        var club = context.Clubs.SingleOrDefault(t => t.ClubId == clubId);
        return club?.ClubLabel ?? string.Empty;
    }

    /// <summary>
    /// Example for acceptance 23701002 with newest-first records 9 at club 5, 3 at club 7, then V:
    /// club 5 weighs 0.5 × 1 = 0.5, below 1, giving (0.5, its date); club 7 weighs 1, giving (0.0,
    /// its date); club 8 has no round, giving (1.0, null).
    /// </summary>
    public async Task<(decimal, DateTime?)> IsClubAllowed(int clubId, int acceptance, string cardNumber)
    {
        // Unlike GetVk and GetK, bad input throws ArgumentException rather than FormatException.
        if (!int.TryParse(cardNumber, out var card))
            throw new ArgumentException("Invalid card number format", nameof(cardNumber));
        await using var context = new BrilaLiaContext();

        var lastRounds = GetLastRounds(context, acceptance, card);

        // Acceptance 43636301 always ends here, as does a card with no records or whose newest
        // record is V or K.
        if (NoValidRoundsFound(lastRounds, acceptance))
            return (1.0M, null);
        if (lastRounds.Any(t => t.ClubId == clubId))
        {
            var roundsAtClub = CalculateRoundsAtClub(lastRounds, clubId, acceptance);
            var lastAccessDate = GetLastAccessDateForClub(lastRounds, clubId);

            // Checked before the threshold: for 23701003 exactly one type 3 round returns 1.0,
            // while two or more fall through to 0.0 and none gives 0.5.
            if (IsOneFlexiRoundAtClub(acceptance, roundsAtClub))
            {
                return (1.0M, lastAccessDate);
            }
            if (roundsAtClub < 1.00M)
            {
                return (0.5M, lastAccessDate);
            }
            else
            {
                return (0.0M, lastAccessDate);
            }
        }

        // No round at this club since the last V or K record: 23701003 gets 2.0, every other
        // acceptance 1.0.
        return acceptance == 23701003
            ? (2.0M, null)
            : (1.0M, null);
    }

    /// <summary>
    /// Loads all of the card's records newest first into memory, then keeps the run before the
    /// first V or K record, which is itself excluded; a newest record of V or K leaves the list
    /// empty.
    /// </summary>
    private static List<Data> GetLastRounds(BrilaLiaContext context, int acceptance, int card)
    {
        var records = context.Datas
            .Where(t => t.Acceptance == acceptance && t.CardNumber == card)
            .OrderByDescending(t => t.AccessDate)
            .ToList();

        return records.TakeWhile(t => t.DataType != "V" && t.DataType != "K").ToList();
    }

    private static bool NoValidRoundsFound(IEnumerable<Data> lastRounds, int acceptance)
    {
        return lastRounds == null || !lastRounds.Any() || acceptance == 43636301;
    }

    private static decimal CalculateRoundsAtClub(IEnumerable<Data> lastRounds, int clubId, int acceptance)
    {
        var roundsClubByType3 = CountRoundsByType(lastRounds, clubId, "3");
        var roundsClubByType9 = CountRoundsByType(lastRounds, clubId, "9");
        return CalculateWeightedRounds(roundsClubByType3, roundsClubByType9, acceptance);
    }

    /// <summary>
    /// Null when no record is at the club; IsClubAllowed calls it only after checking that one
    /// exists.
    /// </summary>
    private static DateTime? GetLastAccessDateForClub(IEnumerable<Data> lastRounds, int clubId)
    {
        return lastRounds.Where(t => t.ClubId == clubId).OrderByDescending(t => t.AccessDate)
            .Select(t => t.AccessDate).FirstOrDefault();
    }

    private static int CountRoundsByType(IEnumerable<Data> lastRounds, int clubId, string dataType)
    {
        return lastRounds.Count(t => t.ClubId == clubId && t.DataType == dataType);
    }

    /// <summary>
    /// For 23701003 only type 3 rounds count; otherwise a type 9 round counts half, e.g. two 3s and
    /// three 9s give 2 + 1.5 = 3.5.
    /// </summary>
    private static decimal CalculateWeightedRounds(int roundsClubByType3, int roundsClubByType9, int acceptance)
    {
        return acceptance != 23701003 ? roundsClubByType3 + 0.5M * roundsClubByType9 : roundsClubByType3;
    }

    /// <summary>
    /// With 23701003 the weight is a whole count of type 3 rounds, so 1.00 means exactly one.
    /// </summary>
    private static bool IsOneFlexiRoundAtClub(int acceptance, decimal roundsAtClub)
    {
        return acceptance == 23701003 && roundsAtClub == 1.00M;
    }

    #region Mandate

    /// <summary>
    /// Each mandate with one of the four mapped acceptances becomes a pair; other acceptances are
    /// skipped. For each kept mandate a missing CardPrice for that acceptance and club is created
    /// before the pair is added.
    /// </summary>
    public async Task<List<Tuple<int, MandantType>>> GetMandanten(int clubId)
    {
        var mandatesList = new List<Tuple<int, MandantType>>();

        var golfCustomer = await DB.Find<GolfCustomer>()
            .Match(t=>t.DgvNr == clubId)
            .ExecuteSingleAsync();

        // Logs through IDataService and returns the empty list rather than throwing.
        if (golfCustomer == null)
        {
            _dataService.SaveProtocol("[SubDataService]GetMandanten", "Golfclub Eintrag nicht gefunden");
            return mandatesList;
        }

        var mandates = golfCustomer.Mandates;

        foreach (var mandate in mandates)
        {
            var newMandate = HandleMandateAcceptance(mandate.Acceptance);
            if (newMandate != null)
            {
                var acc = int.Parse(newMandate.Item2.Acceptance);

                var cardEntry = await DB.Find<CardPrice>()
                    .Match(t=>t.Acceptance == acc && t.DgvNr == clubId)
                    .ExecuteSingleAsync();

                if (cardEntry == null)
                {
                    // Awaited, so the entry is stored before the next lookup and a failed save
                    // reaches the caller.
                    await CreateCardEntry(acc, clubId);
                }
                mandatesList.Add(newMandate);
            }

        }

        return mandatesList;
    }

    /// <summary>
    /// Uses the station row matching the club and the acceptance as text; with no station nothing
    /// is saved, so the next GetMandanten call tries again. Station amounts are in hundredths, e.g.
    /// 4500 becomes 45.00.
    /// </summary>
    private async Task CreateCardEntry(int acc, int clubId)
    {
        var acceptance = acc.ToString();
        using var context = new BrilaLiaContext();

        var station = context.Stations.FirstOrDefault(t => t.ClubId == clubId && t.Acceptance == acceptance);
        if (station != null)
        {
            // GardeVex uses a selling price and a discount price; the other schemes use this
            // year's and last year's round prices.
            if (acc == 43636301)
            {
                var discountPrice = Convert.ToDecimal(station.Sold1) / 100.00M;
                var sellingPrice = Convert.ToDecimal(station.Sold0) / 100.00M;

                // RoundPrice is fixed at 0 and RoundPriceLastYear is left unset here.
                var entry = new CardPrice
                {
                    DgvNr = clubId,
                    Acceptance = acc,
                    SellingPrice = sellingPrice,
                    DiscountPrice = discountPrice,
                    RoundPrice = 0.00M
                };

                await entry.SaveAsync();
            }
            else
            {
                var roundPrice = Convert.ToDecimal(station.Access0) / 100.00M;
                var roundPriceLastYear = Convert.ToDecimal(station.Access1) / 100.00M;
                var sellingPrice = Convert.ToDecimal(station.Sold0) / 100.00M;

                // DiscountPrice is null for round-price entries.
                var entry = new CardPrice
                {
                    DgvNr = clubId,
                    Acceptance = acc,
                    SellingPrice = sellingPrice,
                    DiscountPrice = null,
                    RoundPrice = roundPrice,
                    RoundPriceLastYear = roundPriceLastYear
                };

                await entry.SaveAsync();
            }
        }
    }

    /// <summary>
    /// Keeps the acceptance in Item1 and its MandantType in Item2; any other value returns null for
    /// the caller to skip.
    /// </summary>
    private Tuple<int, MandantType>? HandleMandateAcceptance(int acceptance)
    {
        return acceptance switch
        {
            23701002 => new Tuple<int, MandantType>(acceptance, MandantType.FenroLin),
            23701003 => new Tuple<int, MandantType>(acceptance, MandantType.FenroLinFlexi),
            21379010 => new Tuple<int, MandantType>(acceptance, MandantType.PrinoLin),
            43636301 => new Tuple<int, MandantType>(acceptance, MandantType.GardeVex),
            _ => null
        };

    }

    #endregion

    /// <summary>
    /// Newest record of any type for the card; for 43636301 only records strictly after the start
    /// of the current year count, so one stamped exactly at that instant is left out.
    /// </summary>
    public async Task<Data?> GetLastRecord(int card, int acceptance)
    {
        var currentYear = new DateTime(DateTime.Now.Year, 1, 1);

        await using var context = new BrilaLiaContext();

        return acceptance != 43636301
            ? context.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance)
                .OrderByDescending(t => t.AccessDate).FirstOrDefault()
            : context.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance &&
                                       t.AccessDate > currentYear).OrderByDescending(t => t.AccessDate)
                .FirstOrDefault();
    }

    /// <summary>
    /// Returns the first matching card or null, with no ordering, whereas the sale classes pick the
    /// highest Id.
    /// </summary>
    public async Task<Card?> IsClosedAsync(string cardNumber, int acceptance)
    {
        var card = int.Parse(cardNumber);

        await using var context = new BrilaLiaContext();

        return context.Cards.FirstOrDefault(t => t.CardNumber == card && t.Acceptance == acceptance);
    }

    /// <summary>
    /// Returns the most recent type 3 or 9 record, as the order is descending; for 43636301 the
    /// same start-of-year cutoff as GetLastRecord applies.
    /// </summary>
    public async Task<Data> GetFirstRound(int card, int acceptance)
    {
        var currentYear = new DateTime(DateTime.Now.Year, 1, 1);

        await using var context = new BrilaLiaContext();

        return acceptance != 43636301
            ? context.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance &&
                                       (t.DataType == "3" || t.DataType == "9")).OrderByDescending(t => t.AccessDate)
                .FirstOrDefault()
            : context.Datas.Where(t => t.CardNumber == card && t.Acceptance == acceptance &&
                                       (t.DataType == "3" || t.DataType == "9")
                                       && t.AccessDate > currentYear).OrderByDescending(t => t.AccessDate)
                .FirstOrDefault();
    }

    /// <summary>
    /// Null text fields become empty strings, Country defaults to Deutschland and DateAdded to the
    /// current time; LastName, PostCode, DgvPart1, DgvPart2 and CustomerClubLabel are copied
    /// unchanged. Each call gets a new Guid CustId, and CustomerClubId and Price start at 0.
    /// </summary>
    public Customer CreateNewCustomer(ICustomer currentCustomer, int acceptance, string stationLabel, int clubId)
    {
        var customer = new Customer
        {
            Acceptance = acceptance,
            LastName = currentCustomer.LastName,
            FirstName = currentCustomer.FirstName ?? string.Empty,
            Mobile = currentCustomer.Mobile ?? string.Empty,
            PostCode = currentCustomer.PostCode,
            Street = currentCustomer.Street ?? string.Empty,
            Telefon = currentCustomer.Telefon ?? string.Empty,
            City = currentCustomer.City ?? string.Empty,
            Club = stationLabel,
            ClubId = clubId,
            CustId = Guid.NewGuid().ToString(),
            HouseNumber = currentCustomer.HouseNumber ?? string.Empty,
            MemberId = currentCustomer.MemberId ?? string.Empty,
            Remark = currentCustomer.Remark ?? string.Empty,
            Remarks = currentCustomer.Remarks ?? string.Empty,
            Company = currentCustomer.Company ?? string.Empty,
            Department = currentCustomer.Department ?? string.Empty,
            DateAdded = currentCustomer.DateAdded ?? DateTime.Now,
            DgvPart1 = currentCustomer.DgvPart1,
            DgvPart2 = currentCustomer.DgvPart2,
            Country = currentCustomer.Country ?? "Deutschland",
            CustomerClubId = 0,
            Email = currentCustomer.Email ?? string.Empty,
            CustomerClubLabel = currentCustomer.CustomerClubLabel,
            Price = 0
        };

        return customer;

    }
}
