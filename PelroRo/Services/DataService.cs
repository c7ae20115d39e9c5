/*
 * Keeps golf access cards and their booking records in step across an Entity Framework SQL context
 * and a MongoDB.Entities document store. A booking reads the newest record of a card to get its
 * remaining rounds, subtracts 0.5 for a "9" booking or 1.0 for any other type, and writes a new
 * record. When no rounds are left, the card's validity ends today in both stores. A sale creates a
 * customer, creates or updates the card row and its document copy, and then either rewrites an
 * existing record or adds a new "V" record with a four-digit customer PIN. Club id and station
 * label come from Initialize and are written into every record, so Initialize must run before
 * bookings or sales.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Windows;
using PelroRo.Contexts.Golfverwaltung;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using PelroRo.MongoModels;
using Microsoft.EntityFrameworkCore;
using MongoDB.Driver;
using MongoDB.Entities;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using Card = PelroRo.Models.Card;
using ICard = BrilaLia.Base.Interfaces.ICard;
using EnumCardType = PelroRo.MongoModels.EnumCardType;
using Data = PelroRo.Models.Data;
using Mandate = BrilaLia.Base.Classes.Mandate;

namespace PelroRo.Services;

/// <summary>
/// Passes itself to the SubDataService it creates. That helper supplies prices, sold dates, new
/// customers, V and K record lookups and the club checks used below.
/// </summary>
public class DataService : IDataService
{
    public static object Obj = new();
    /// <summary>
    /// A record of this type is turned into "V" by UpdateExistingData and HandleExistingData and
    /// deleted by SellGardeVexCard and ChangeCardData. In GetCardMetaData, its presence makes
    /// ExistSoldData false.
    /// </summary>
    private const string DataTypeK = "K";
    private readonly INavigationController _navigationController;

    /// <summary>
    /// A booking record gets a ValidDate one year ahead only while this many rounds remain. With
    /// max 5, the first 18-hole booking leaves 4.0 and qualifies; the second leaves 3.0 and gets
    /// null.
    /// </summary>
    private const decimal ReducedRoundThreshold = 4.0m;
    /// <summary>
    /// Deducted per booking: 1.0 for every data type except "9", which deducts 0.5.
    /// UpdateCardValidityIfNecessary compares against the same two amounts.
    /// </summary>
    private const decimal FullRoundReduction = 1.0m;
    private const decimal HalfRoundReduction = 0.5m;


    private readonly IWebApi _api;
    private readonly SubDataService _subDataService;
    /// <summary>
    /// Set only by Initialize and stamped on every record and card written here; until then the
    /// label is null and the club id is 0.
    /// </summary>
    private string _stationLabel = null!;
    private int _clubId;
    private string _cur = string.Empty;

    public DataService(INavigationController navigationController, IWebApi api)
    {
        _navigationController = navigationController;
        _api = api;
        _subDataService = new (this);
    }

    /// <summary>
    /// Writes one booking record for a card taken from a commission group. The price in cents is
    /// the 18-hole price for data type "3" and the 9-hole price for any other type. Rest rounds are
    /// the newest record's value minus the deduction: 4.5 with "9" gives 4.0. GetPrice runs first
    /// and throws when the acceptance has no price document, so nothing is written in that case.
    /// Card number and acceptance must parse as integers.
    /// </summary>
    public async Task<bool> BookingAccess(CommissionGroup commissionGroup, string dataType, string name, string firstName, MandantType mandant)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var resultPrice = await GetPrice(mandant);
            var d = new Data()
            {
                CardNumber = int.Parse(commissionGroup.CardNumber),
                DataType = dataType,
                LastName = name,
                FirstName = firstName,
                CustomerClubId = 0,
                ClubId = _clubId,
                Price = (dataType == "3" ? resultPrice.FullFieldPrice : resultPrice.ReducedFieldPrice),
                NewPriceValue = dataType == "3" ? resultPrice.FullFieldPrice : resultPrice.ReducedFieldPrice,
                Remarks = string.Empty,
                MaxRounds = 5,
                RestRounds = await GetRestRounds(int.Parse(commissionGroup.CardNumber), int.Parse(mandant.Acceptance)) - (dataType == "9" ? HalfRoundReduction : FullRoundReduction),
                Acceptance = int.Parse(mandant.Acceptance),
                Created = DateTime.Now,
                Discount = 0.0m,
                Ean = string.Empty,
                Eingeloest = null,
                Email = string.Empty,
                History = string.Empty,
                AccessDate = DateTime.Now,
                BillId = 0,
                ClubLabel = _stationLabel,
            };
            // The 5 from the initializer is replaced by the newest record's max. With no records,
            // or when the read fails, GetMaxRounds gives 0 and the next line restores 5.
            d.MaxRounds = Convert.ToInt32(await GetMaxRounds(int.Parse(commissionGroup.CardNumber), int.Parse(mandant.Acceptance)));
            if (d.MaxRounds == 0) d.MaxRounds = 5;
            if (mandant != MandantType.GardeVex)
            {
                // Every mandant except the one in the else branch gets a one-year ValidDate only
                // while at least 4.0 rounds remain. The else branch always uses the fixed season
                // end of the current year.
                d.ValidDate = d.RestRounds >= ReducedRoundThreshold ? DateTime.Today.AddYears(1) : null;
            }
            else
            {
                // Saisoncard gültig bis 31.10 des jeweiligen Jahres
                d.ValidDate = new DateTime(DateTime.Now.Year, 10, 31);
            }
            // Runs before the record is added, so its save only stores the card change. Any
            // failure is swallowed and the booking is still written.
            try
            {
                await SetValidTillDateRoundsNull(d, context);
            }
            catch (AggregateException)
            {
                // Hängt sich im Service auf beim UpdateResult;
            }
            catch (Exception)
            {
                // ignored
            }

            d.NewPriceValue = d.Price;
            // Every field, including SoldDate, is filled before the record is added, so one save
            // writes the complete row.
            d.SoldDate = await _subDataService.GetSoldDate(int.Parse(commissionGroup.CardNumber), int.Parse(mandant.Acceptance));
            context.Datas.Add(d);
            await context.SaveChangesAsync(true);
            return true;
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Ends a card once a record's rest rounds are zero or below. The record's ValidDate becomes
    /// today, and so do the SQL card's ValidTill and ValidExtendedTill. The document-store card,
    /// matched by number and acceptance, gets ValidTill today plus three hours and today as both
    /// expiry dates. Failures in that update are swallowed, so the SQL save still happens. With
    /// rounds above zero, or with no SQL card row, neither store changes.
    /// </summary>
    private static async Task SetValidTillDateRoundsNull(Data d, BrilaLiaContext context)
    {
        if (d.RestRounds <= 0.0m)
        {
            d.ValidDate = DateTime.Today;
            var card = context.Cards.FirstOrDefault(t => t.Acceptance == d.Acceptance && t.CardNumber == d.CardNumber);
            if (card != null)
            {
                card.ValidTill = DateTime.Today;
                card.ValidExtendedTill = new DateOnly(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);

                try
                {
                    await DB.Update<MongoModels.Card>()
                        .Match(t => t.CardNumber == card.CardNumber).Match(t => t.Acceptance == card.Acceptance)
                        .Modify(t => t.ValidTill, new Date(card.ValidTill.Value.AddHours(3)))
                        .Modify(t => t.DateOfExpiry, card.ValidTill.Value.Date)
                        .Modify(t => t.DateOfExtendedExpiry, card.ValidTill.Value.Date)
                        .ExecuteAsync();
                }
                catch (AggregateException)
                {
                
                    // Hängt sich im Service auf beim UpdateResult;
                }
                catch (Exception)
                {
                    // ignored
                }
                await context.SaveChangesAsync();
            }
        }
    }

    /// <summary>
    /// Returns both round prices in cents from the acceptance's document-store Price, so
    /// Round18Price 45.50 becomes 4550. Convert.ToInt32 rounds a half cent to the nearest even
    /// value. A missing price document throws ArgumentOutOfRangeException; a non-numeric Acceptance
    /// throws FormatException.
    /// </summary>
    private async Task<(int FullFieldPrice, int ReducedFieldPrice)> GetPrice(MandantType mandant)
    {
        (int, int) res = (0, 0);
        var intMandant = int.Parse(mandant.Acceptance);
        var price = await DB.Find<Price>().Match(t => t.Acceptance == intMandant)
            .ExecuteFirstAsync();
        if (price == null)
        {
            throw new ArgumentOutOfRangeException(nameof(mandant.Acceptance));
        }
        else
        {
            res.Item1 = Convert.ToInt32(price.Round18Price *100);
            res.Item2 = Convert.ToInt32(price.Round9Price*100);
        }
        return res;
    }


    /// <summary>
    /// Books a counter visit for a card that already has a V record, or that has a K record which
    /// is turned into one first. With neither, it returns false so the caller can sell the card.
    /// GetRecordCount decides how many records to write and may rewrite dataType. Each record is
    /// saved before the next is built, because GetRestRounds reads the newest saved record through
    /// its own context. For 23701003, an 18-hole "3" at 5.0 writes 4.0 and then 3.0.
    /// </summary>
    public async Task<bool> BookingAccess(string cardNumber, string dataType, string lastName, string firstName, string email, int acceptance)
    {
        using BrilaLiaContext context = new();
            var recordCount = GetRecordCount(ref dataType, acceptance, 0);
            var cardNumberParsed = int.Parse(cardNumber);
            var dataVirtual = _subDataService.GetVk(acceptance, cardNumber);
            // Only the first K record found for the card is used.
            var existingData = context.Datas.FirstOrDefault(t => t.Acceptance == acceptance && t.CardNumber == cardNumberParsed && t.DataType == DataTypeK);
            if (dataVirtual == null && existingData != null)
            {
                // The converted record gets an access date one second in the past, so the booking
                // records, stamped one or more seconds ahead, are always newer.
                UpdateExistingData(existingData, lastName, firstName);
                await context.SaveChangesAsync();
                // Read again after the save, because the conversion has just created the V record.
                dataVirtual = _subDataService.GetVk(acceptance, cardNumber);
            }
            else if (dataVirtual == null)
            {
                return false; // Keine Virtuelle || K-Data, Karte verkaufen
            }
            for (var i = 0; i < recordCount; i++)
            {
                // Record i is stamped Now plus i+1 seconds, which keeps a strict newest-first
                // order for GetRestRounds and GetMaxRounds within one visit.
                var date = DateTime.Now.AddSeconds((i + 1));
                var newData = await CreateNewData(cardNumberParsed, dataType, lastName, firstName, acceptance, date, dataVirtual);
                context.Datas.Add(newData);
                await context.SaveChangesAsync();
                // A first booking may extend the card by a year. SetValidTillDateRoundsNull then
                // ends it today if this record left no rounds. Both save through the same context.
                await UpdateCardValidityIfNecessary(context, newData, cardNumberParsed, acceptance);
                await SetValidTillDateRoundsNull(newData, context);
            }
            return true;
    }

    /// <summary>
    /// Turns a K record into a V record in memory only; the caller saves it.
    /// </summary>
    private static void UpdateExistingData(Data existingData, string lastName, string firstName)
    {
        existingData.AccessDate = DateTime.Now.AddSeconds(-1);
        existingData.LastName = lastName;
        existingData.FirstName = firstName;
        existingData.DataType = "V";
    }
    
    /// <summary>
    /// Builds one booking record without saving it. dataVirtual is the V record from GetVk and is
    /// read through dynamic, so it must expose MaxRounds at run time or a RuntimeBinderException
    /// follows. Price and NewPriceValue come from two separate helper calls with the same
    /// arguments. ValidDate depends here on the V record's MaxRounds, not on the remaining rounds:
    /// max 5 gets a date a year ahead, max 3 gets null.
    /// </summary>
    private async Task<Data> CreateNewData(int cardNumber, string dataType, string lastName, string firstName, int acceptance, DateTime accessDate, object dataVirtual)
    {
        var newData = new Data
        {
            CardNumber = cardNumber,
            DataType = dataType,
            LastName = lastName,
            FirstName = firstName,
            CustomerClubId = 0,
            ClubId = _clubId,
            Price = await _subDataService.GetPrice(acceptance, dataType, _clubId),
            Remarks = string.Empty,
            MaxRounds = ((dynamic)dataVirtual).MaxRounds,
            RestRounds = await GetRestRounds(cardNumber, acceptance) - (dataType == "9" ? HalfRoundReduction : FullRoundReduction),
            Acceptance = acceptance,
            Created = DateTime.Now,
            Discount = 0.0m,
            Ean = string.Empty,
            Eingeloest = null,
            Email = string.Empty,
            History = string.Empty,
            AccessDate = accessDate,
            BillId = 0,
            ClubLabel = _stationLabel,
            NewPriceValue = await _subDataService.GetPrice(acceptance, dataType, _clubId),
            SoldDate = await _subDataService.GetSoldDate(cardNumber, acceptance),
            ValidDate = ((dynamic)dataVirtual).MaxRounds >= ReducedRoundThreshold ? DateTime.Today.AddYears(1) : null
        };

        return newData;
    }

    /// <summary>
    /// Rest exactly 0.5 or 1.0 below max holds after a single deduction from a full card, for
    /// example max 5 with rest 4.5 or 4.0. In that case the SQL card's ValidTill and
    /// ValidExtendedTill move to a year from now; the document-store card is not touched. Any later
    /// booking, or a missing card row, changes nothing.
    /// </summary>
    private async Task UpdateCardValidityIfNecessary(BrilaLiaContext context, Data newData, int cardNumber, int acceptance)
    {
        if (newData.RestRounds == newData.MaxRounds - HalfRoundReduction || newData.RestRounds == newData.MaxRounds - FullRoundReduction)
        {
            var card = context.Cards.FirstOrDefault(t => t.Acceptance == acceptance && t.CardNumber == cardNumber);
            if (card != null)
            {
                card.ValidTill = DateTime.Now.AddYears(1);
                card.ValidExtendedTill = DateOnly.FromDateTime(DateTime.Now.AddYears(1));
                await context.SaveChangesAsync(true);
            }
        }
    }

    /// <summary>
    /// Returns how many booking records one counter booking writes for this acceptance. An
    /// acceptance not listed here returns the passed-in recordCount, which callers pass as 0, so no
    /// record is written at all.
    /// </summary>
    private static int GetRecordCount(ref string sa, int acceptance, int recordCount)
    {
        switch (acceptance)
        {
            case 23701002:
                recordCount = 1;
                break;
            case 23701003:
                // The count is fixed before the rewrite below, so "3" gives two records and "9"
                // gives one, and both are stored as "3".
                recordCount = sa == "3" ? 2 : 1;
                // Bookung verwendet 9 Loch Länge, aber abspeichern tun wir 3
                if (sa == "9") sa = "3";
                break;
            case 21379010:
                recordCount = 1;
                break;
            case 43636301:
                recordCount = 1;
                break;
        }
        return recordCount;
    }
    
    /// <summary>
    /// Writes a protocol document only when the navigation controller's DebugSoftware flag is set;
    /// otherwise it returns at once. value must not be null, because ToString is called on it.
    /// </summary>
    public async Task SaveProtocol(string paramater, object value)
    {
        if (!_navigationController.DebugSoftware) return;
        var p = new Protocol()
        {
            CashRegisterNo = _navigationController.Kasse,
            DgvNr = _navigationController.ClubId,
            Paramater = paramater,
            Message = value.ToString(),
        };
        await p.SaveAsync();
    }

    /// <summary>
    /// Upserts a setting keyed by the navigation controller's club id, the key and the register
    /// number. An existing document gets the new value, a missing one is created with it, and
    /// either one is saved.
    /// </summary>
    public async Task SaveSetting(string key, int kasse, string value)
    {
        var setting =  await DB.Find<Setting>().Match(t => t.DgvNr == _navigationController.ClubId && t.Key == key && t.Kasse == kasse ).ExecuteSingleAsync();
        setting ??= new Setting
        {
            DgvNr = _navigationController.ClubId,
            Key = key,
            Kasse = kasse,
            Value = value
        };
        setting.Value = value;
        await setting.SaveAsync();
    }

    /// <summary>
    /// Returns RestRounds of the card's newest record by AccessDate, whatever its data type, or 0
    /// when there is none. For 43636301, only records after midnight on the first day of the
    /// current year count, so a card with no bookings this year reads 0.
    /// </summary>
    public async Task<decimal> GetRestRounds(int cardNumber, int acceptance)
    {
        var currentYear = new DateTime(DateTime.Now.Year, 1, 1);
        await using BrilaLiaContext context = new();
        try
        {
            if (acceptance != 43636301)
            {
                var records = context.Datas.Where(t => t.Acceptance == acceptance && t.CardNumber == cardNumber)
                    .OrderByDescending(t => t.AccessDate).Select(tu => new { tu.DataType, tu.AccessDate, tu.RestRounds }).ToList();
                if (records.Any())
                {
                    return records[0].RestRounds;
                }
            }
            else
            {
                var records = context.Datas.Where(t => t.Acceptance == acceptance && t.CardNumber == cardNumber && t.AccessDate > currentYear)
                    .OrderByDescending(t => t.AccessDate).Select(tu => new { tu.DataType, tu.AccessDate, tu.RestRounds }).ToList();
                if( records.Any() )
                {
                    return records[0].RestRounds;
                }
            }
            return 0.0m;
        }
        finally
        {
            await context.DisposeAsync();
        }
    }
        
    /// <summary>
    /// Returns MaxRounds of the card's newest record. It gives 0 when there is no record or the
    /// query throws; both callers in this class treat 0 as 5.
    /// </summary>
    public async Task<decimal> GetMaxRounds(int cardNumber, int acceptance)
    {
        await using BrilaLiaContext context = new();
        try
        {
            return context.Datas.Where(t => t.Acceptance == acceptance && t.CardNumber == cardNumber)
                .OrderByDescending(t => t.AccessDate).Select(tu => tu.MaxRounds).FirstOrDefault();
        }
        catch
        {
            return 0.0m;
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Moves a card's history from oldCard to cardNumber within one acceptance. The replacement
    /// card's K record is deleted and saved first. The old card is then closed, with the new number
    /// zero-padded to eight digits as the reason (1234 becomes "00001234"). An existing replacement
    /// row takes the old card's ValidFrom and ValidTill, unless it has its own ValidExtendedTill,
    /// which wins at noon. A missing replacement row is not created.
    /// </summary>
    public async Task<bool> ChangeCardData(string oldCard, string cardNumber, string acceptance)
    {
        var acc = int.Parse(acceptance);
        var card = int.Parse(oldCard);
        var newCard = int.Parse(cardNumber);
        await using BrilaLiaContext context = new();
        try
        {
            var cDelete = context.Cards.FirstOrDefault(t => t.Acceptance == acc && t.CardNumber == newCard );
            var dDelete = context.Datas.FirstOrDefault(t => t.Acceptance == acc && t.CardNumber == newCard && t.DataType == DataTypeK);
            if(dDelete != null) context.Datas.Remove(dDelete);
            await context.SaveChangesAsync();

            var c = context.Cards.FirstOrDefault(t => t.Acceptance == acc && t.CardNumber == card);
                if (c != null)
                {
                    c.ClosedReason = $"{newCard:00000000}";
                    c.ClosedDate = DateTime.Now;
                }

                if (cDelete != null)
                {
                    cDelete.ValidFrom = c?.ValidFrom;
                    cDelete.ValidTill = c?.ValidTill;
                    if (cDelete.ValidExtendedTill.HasValue) cDelete.ValidTill = cDelete.ValidExtendedTill.Value.ToDateTime(TimeOnly.Parse("12:00 PM"));
                }
                  
            await context.SaveChangesAsync();
            // Records of every data type move to the new number, with the old number put in front
            // of Remarks: remarks "x" on card 12345 become "12345 x".
            var lst = context.Datas.Where(t => t.Acceptance == acc && t.CardNumber == card).ToList();
            foreach (var data in lst)
            {
                data.CardNumber = newCard;
                data.Remarks = oldCard + " " + data.Remarks;
            }
            await context.SaveChangesAsync();
            return true;
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Blocks the calling thread until the helper's async mandate lookup for the current club
    /// finishes. Task.Run keeps the continuation off the caller's synchronization context, and any
    /// failure comes out of Result as an AggregateException.
    /// </summary>
    public List<Tuple<int, MandantType>> GetMandantenList()
    {
        return Task.Run(async () => await _subDataService.GetMandanten(_clubId)).Result;
    }

    /// <summary>
    /// Saves two fixed customer documents, each with one mandate for acceptance 43636301. Failures
    /// are swallowed; if the first save throws, the second is not attempted.
    /// </summary>
    public async Task SaveGolfCustomer()
    {
        var fv = new GolfCustomer()
        {
            DgvNr = 43013,
            Active = true,
            Company1 = "Golfpark Musterfeld",
            Company2 = string.Empty,
            Mandates = new[]
                { 
                    new Models.Mandate()
                        { Acceptance = 43636301, AppId = "13091", MandateName = "GardeVex", UrlPicture = "https://www.cardvendor.example/images/cardtypes/43636301.jpg" }  }
        };
        var kz = new GolfCustomer()
        {
            DgvNr = 43014,
            Active = true,
            Company1 = "Golfclub Beispieltal",
            Company2 = string.Empty,
            Mandates = new[]
            {  new Models.Mandate()
                    { Acceptance = 43636301, AppId = "13091", MandateName = "GardeVex", UrlPicture = "https://www.cardvendor.example/images/cardtypes/43636301.jpg" }  }
        };
        try
        {
            await fv.SaveAsync();
            await kz.SaveAsync();
        }
        catch (AggregateException)
        {
            // ignored
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Stations keep Acceptance as text, which is why the mandant number is converted. An error is
    /// shown in a message box and null is returned, as it also is when no station matches.
    /// </summary>
    public async Task<IStation?> GetStation(int clubId, int mandant)
    {
        try
        {
            string strMandant = mandant.ToString();
            await using BrilaLiaContext context = new();
            try
            {
                return context.Stations.FirstOrDefault(t => t.ClubId == clubId && t.Acceptance == strMandant);
            }
            finally
            {
                await context.DisposeAsync();
            }
        }

        catch (AggregateException aex)
        {
            MessageBox.Show(aex.Message);
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }
        return null;
    }

    /// <summary>
    /// Lists the groups used by one acceptance's cards; cards without a positive GroupNr are left
    /// out. DistinctBy keeps the first GroupName seen for each number. One extra query per group
    /// then loads its card numbers in ascending order, closed cards included. Any failure gives an
    /// empty list.
    /// </summary>
    public async Task<List<IGroup>> GetGroups(int acceptance)
    {
        List<IGroup> result;
        await using BrilaLiaContext context = new();

        try
        {
            var groups = context.Cards
                .Where(t => t.Acceptance == acceptance && t.GroupNr.HasValue && t.GroupNr > 0)
                .Select(t => new HelperGroup
                {
                    GroupName = t.Group,
                    GroupNr = t.GroupNr
                }).ToList();
            var distinctGroups = groups
                .DistinctBy(t => t.GroupNr).ToList();
            foreach (var t in distinctGroups)
            {
                t.Cards = context.Cards
                    .Where(tt => tt.Acceptance == acceptance && tt.GroupNr == t.GroupNr)
                    .Select(tt => tt.CardNumber).OrderBy(b => b).ToList();

            }
            result = distinctGroups.ConvertAll(input => (IGroup)input);
        }
        catch(AggregateException)
        {
            result = new List<IGroup>();
        }
        catch (Exception)
        {
            result = new List<IGroup>();
        }
        finally
        {
            await context.DisposeAsync();
        }
        return result;
    }

    /// <summary>
    /// Returns the "3", "9" and "V" records of one acceptance and club whose access day lies
    /// between dateStart and dateEnd, both inclusive and compared by date only, newest first. K
    /// records never appear, and a failed query gives an empty list.
    /// </summary>
    public List<IData>? GetData(int clubId, int mandant, bool mwst, int option, DateTime dateStart, DateTime dateEnd)
    {
        using (BrilaLiaContext context = new())
        {
            var lst2 = new List<IData>();
            try
            {
                var lst = context.Datas.Where(t =>
                        t.Acceptance == mandant && t.ClubId == clubId &&
                        (t.DataType == "3" || t.DataType == "9" || t.DataType == "V") &&
                        t.AccessDate.Value.Date >= dateStart.Date && t.AccessDate.Value.Date <= dateEnd.Date)
                    .OrderByDescending(t => t.AccessDate).ToList();
                lst2.AddRange(lst);
                return lst2;
            }
            catch
            {
                return [];
            }
        }
    }

    /// <summary>
    /// Returns the open cards of a group across all acceptances, ordered by card number.
    /// </summary>
    public async Task<List<ICard>> GetCardsByGroup(int group)
    {
        await using BrilaLiaContext context = new();
        try
        {
            return context.Cards
                .Where(t => t.GroupNr.HasValue && t.GroupNr == group && t.Closed == false)
                .OrderBy(t => t.CardNumber).ToList().ConvertAll(input => (ICard)input);
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Applies the same type and date filter as GetData, with an optional card-number range and
    /// club. With neither bound given, the range becomes 0 to 99999999, which covers every number
    /// of up to eight digits. mandant 0 means every acceptance and goes to FilterAllAcceptances
    /// outside the try, so errors there propagate instead of giving an empty list.
    /// </summary>
    public List<IData> GetListData(string dataType, int mandant, int? cardNumberStart, int? cardNumberEnd, DateTime dateStart,
        DateTime dateEnd, int? clubId, int? i)
    {
        using (BrilaLiaContext context = new())
        {
            var lst = new List<IData>();
            if (cardNumberStart == null && cardNumberEnd == null)
            {
                cardNumberStart = 0;
                cardNumberEnd = 99999999;
            }
            // DataTYpe != K
            if (mandant == 0)
            {
                return FilterAllAcceptances(dataType, cardNumberStart, cardNumberEnd, dateStart, dateEnd, clubId, context, lst);
            }
            try
            {
                var records = new List<Data>()!;

                // A club id narrows the result to that club; null keeps all clubs.
                if (clubId != null)
                {
                    records = FilterByAcceptanceAndClub(mandant, cardNumberStart, cardNumberEnd, dateStart, dateEnd, clubId, context);
                }
                else
                { 
                    records = FilterByAcceptance(mandant, cardNumberStart, cardNumberEnd, dateStart, dateEnd, context);
                }

                // Es kann ein einzelner DataType abgefragt werden oder alle
                if (!string.IsNullOrWhiteSpace(dataType))
                {
                    // dataType narrows the result to one data type after the query; blank keeps all
                    // three types.
                    records = records.Where(t => t.DataType == dataType).ToList();
                }
                lst.AddRange(records!);
                return lst;
            }
            catch
            {
                return [];
            }
        }
    }

    /// <summary>
    /// Queries every acceptance, optionally for one club, and then keeps one data type when
    /// dataType is not blank. Results are appended to lst, which is also returned.
    /// </summary>
    private static List<IData> FilterAllAcceptances(string dataType, int? cardNumberStart, int? cardNumberEnd,
        DateTime dateStart, DateTime dateEnd, int? clubId, BrilaLiaContext context, List<IData> lst)
    {
        // nach Club Filtern
        List<Data> records = null;
        if (clubId != null)
        {
            records = context.Datas.Where(t =>
                    t.ClubId == clubId &&
                    (t.DataType == "3" || t.DataType == "9" || t.DataType == "V") &&
                    t.AccessDate.Value.Date >= dateStart.Date && t.AccessDate.Value.Date <= dateEnd.Date &&
                    t.CardNumber >= cardNumberStart && t.CardNumber <= cardNumberEnd)
                .OrderByDescending(t => t.AccessDate).ToList();
        }
        else
        {
            records = context.Datas.Where(t =>
                    (t.DataType == "3" || t.DataType == "9" || t.DataType == "V") &&
                    t.AccessDate.Value.Date >= dateStart.Date && t.AccessDate.Value.Date <= dateEnd.Date &&
                    t.CardNumber >= cardNumberStart && t.CardNumber <= cardNumberEnd)
                .OrderByDescending(t => t.AccessDate).ToList();
        }

        if (!string.IsNullOrWhiteSpace(dataType))
        {
            records = records.Where(t => t.DataType == dataType).ToList();
        }

        lst.AddRange(records!);
        return lst;
    }

    /// <summary>
    /// This helper and the next apply the same type, inclusive date and card-range filter as
    /// FilterAllAcceptances, limited to one acceptance. This one ignores the club; the next one
    /// also matches it.
    /// </summary>
    private static List<Data> FilterByAcceptance(int mandant, int? cardNumberStart, int? cardNumberEnd,
        DateTime dateStart, DateTime dateEnd, BrilaLiaContext context)
    {
        return context.Datas.Where(t =>
                t.Acceptance == mandant && 
                (t.DataType == "3" || t.DataType == "9" || t.DataType == "V") &&
                t.AccessDate.Value.Date >= dateStart.Date && t.AccessDate.Value.Date <= dateEnd.Date &&
                t.CardNumber >= cardNumberStart && t.CardNumber <= cardNumberEnd)
            .OrderByDescending(t => t.AccessDate).ToList();
    }

    private static List<Data> FilterByAcceptanceAndClub(int mandant, int? cardNumberStart, int? cardNumberEnd, DateTime dateStart,
        DateTime dateEnd, [DisallowNull] int? clubId, BrilaLiaContext context)
    {
        return context.Datas.Where(t =>
                t.Acceptance == mandant && t.ClubId == clubId &&
                (t.DataType == "3" || t.DataType == "9" || t.DataType == "V") &&
                t.AccessDate.Value.Date >= dateStart.Date && t.AccessDate.Value.Date <= dateEnd.Date &&
                t.CardNumber >= cardNumberStart && t.CardNumber <= cardNumberEnd)
            .OrderByDescending(t => t.AccessDate).ToList();
    }
    
    /// <summary>
    /// Mirrors SQL record k onto its document-store copy, found by PId equal to k.Id, and onto the
    /// linked card. Prices go from cents to a decimal amount (11900 becomes 119.00) and are used
    /// for both Price and DiscountPrice. The card is marked digital, sold today plus three hours,
    /// and gets k's rounds, email and PIN; it is saved before the data document. With no copy
    /// nothing happens, and every error is swallowed.
    /// </summary>
    private async Task UpdateFenroLinMongo(Data k)
    {
        try
        {
            var mongoData = await DB.Find<MongoModels.Data>().Match(t => t.PId == k.Id).ExecuteSingleAsync();
            if (mongoData != null)
            {
                mongoData.DataType = EnumDataType.V;
                mongoData.Dgv = _clubId;
                mongoData.ClubName = _stationLabel;
                mongoData.FirstName = k.FirstName;
                mongoData.LastName = k.LastName;
                mongoData.AccessDate = k.AccessDate.Value.ToDate();
                mongoData.Access = k.AccessDate.Value;
                mongoData.NewAccessDate = k.AccessDate.Value;
                mongoData.Inactive = false;
                mongoData.Price = k.Price / 100.00m;
                mongoData.DiscountPrice = k.Price / 100.00m;
                mongoData.MaxRounds = k.MaxRounds;
                mongoData.RestRounds = k.RestRounds;
                var mongoCard = await mongoData.Card.ToEntityAsync();
                mongoCard.SoldDate = DateTime.Today.AddHours(3).ToDate();
                mongoCard.CardType = EnumCardType.DigitalCard;
                mongoCard.MaxRounds = k.MaxRounds;
                mongoCard.RestRounds = k.RestRounds;
                mongoCard.Email = k.Email;
                mongoCard.AppPin = k.KundenPin;
                await mongoCard.SaveAsync();
                await mongoData.SaveAsync();
            }
        }
        catch (AggregateException)
        {
            // ignored
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Sells acceptance 23701002 with 3 rounds for 11900 cents. A failed customer insert is
    /// ignored, but the entity stays tracked, so the save inside ChangeOrAddCardEntry sends it
    /// again. If the card already has records, the newest one of any type is rewritten as the sale
    /// and mirrored to the document store. Otherwise a new V record is added without a
    /// document-store copy. Returns true with the customer PIN.
    /// </summary>
    public async Task<(bool, string)> SellFenroLinMini(string cardNumber, ICustomer currentCustomer)
    {
        int cost = 11900;
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 23701002, _stationLabel, _clubId);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }
            var card = int.Parse(cardNumber);
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 23701002, context);

            var k = context.Datas.Where(t => t.Acceptance == 23701002 && t.CardNumber == card)
                .OrderByDescending(t => t.AccessDate).FirstOrDefault();
            if (k != null)
            {
                k.AccessDate = DateTime.Now;
                k.DataType = "V";
                k.ClubId = _clubId;
                k.ClubLabel = _stationLabel;
                k.FirstName = currentCustomer.FirstName;
                k.LastName = currentCustomer.LastName;
                k.CustId = cust.CustId;
                k.SoldDate = DateTime.Today;
                k.Email = currentCustomer.Email;
                k.MaxRounds = 3;
                k.RestRounds = 3.00m;
                k.Price = cost;
                k.NewPriceValue = cost;
                // Reuses the PIN of the newest saved V record that has one, which can be this same
                // record from an earlier sale; otherwise a new random PIN is drawn.
                k.KundenPin = KundenPin(23701002, int.Parse(cardNumber));
                context.SaveChanges();
                try
                {
                    await UpdateFenroLinMongo(k);
                }
                catch (AggregateException)
                {
                    // ignored
                }
                catch (Exception)
                {
                    // ignored
                }
                return (true, k.KundenPin);
            }

            Data dVk = new()
            {
                Acceptance = 23701002,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "KüstenCard virtuell",
                KundenPin = KundenPin(23701002, int.Parse(cardNumber)),
                MaxRounds = 3,
                NewPriceValue = cost,
                Price = cost,
                RestRounds = 3.00m,
            };
            context.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if(context != null) await context.DisposeAsync();
        }
    }
    /// <summary>
    /// Sells acceptance 23701003. A new V record carries 5 rounds and 9900 cents. If any record
    /// already exists for the card (the first one found, in no set order), only its access date,
    /// type, names, club, customer, sold date, email and PIN change; its rounds and price stay. No
    /// document-store record copy is written here.
    /// </summary>
    public async Task<(bool, string)> SellFenroLinFlexi(string cardNumber, ICustomer currentCustomer)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 23701003, _stationLabel, _clubId);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }

            Data dVk = new()
            {
                Acceptance = 23701003,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "KüstenCard flexi",
                KundenPin = KundenPin(23701003, int.Parse(cardNumber)),
                MaxRounds = 5,
                NewPriceValue = 9900m,
                Price = 9900,
                RestRounds = 5.00m
            };
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 23701003, context);
            var k = context.Datas.FirstOrDefault(t => t.Acceptance == 23701003 && t.CardNumber == dVk.CardNumber);
            if (k != null)
            {
                k.AccessDate = DateTime.Now;
                k.DataType = "V";
                k.ClubId = _clubId;
                k.ClubLabel = _stationLabel;
                k.FirstName = currentCustomer.FirstName;
                k.LastName = currentCustomer.LastName;
                k.CustId = cust.CustId;
                k.SoldDate = DateTime.Today;
                k.Email = currentCustomer.Email;
                k.KundenPin = KundenPin(23701003, int.Parse(cardNumber));
                context.SaveChanges();
                return (true, k.KundenPin);
            }
            context.Datas.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Creates or updates the SQL card and then its document-store copy for a sale. Callers await
    /// it, so a failed save fails the sale.
    /// </summary>
    private async Task ChangeOrAddCardEntry(string cardNumber, ICustomer currentCustomer, int acceptance,
        BrilaLiaContext context)
    {
        var card = int.Parse(cardNumber);
        var c = context.Cards.FirstOrDefault(t => t.Acceptance == acceptance && t.CardNumber == card);
        if (c != null)
        {
            // The switch has no default arm, so any acceptance other than these four throws
            // SwitchExpressionException before anything is saved.
            c.CardLabel = acceptance switch
            {
                23701002 => "KüstenCard",
                23701003 => "KüstenCard Flexi",
                21379010 => "Heide-Golf-Card",
                43636301 => "GardeVex Premium",
            };
            c.CardNumber = int.Parse(cardNumber);
            c.ClubId = _clubId;
            c.ClubName = _stationLabel;
            c.FirstName = currentCustomer.FirstName;
            c.ValidFrom = DateTime.Now.Date;
            // Acceptance 43636301 is valid until the fixed season end of the current year; every
            // other acceptance is valid for one year from today. ValidExtendedTill then takes the
            // same day.
            c.ValidTill = acceptance switch
            {
                43636301 => new DateTime(DateTime.Now.Year, 10, 31),
                _ => DateTime.Now.Date.AddYears(1)
            };
            c.ValidExtendedTill = DateOnly.FromDateTime(c.ValidTill.Value);
            c.LastName = currentCustomer.LastName;
        }
        else
        {
            c = new Card
            {
                CardLabel = acceptance switch
                {
                    23701002 => "KüstenCard",
                    23701003 => "KüstenCard Flexi",
                    21379010 => "Heide-Golf-Card",
                    43636301 => "GardeVex Premium",
                },
                CardNumber = int.Parse(cardNumber),
                Closed = false,
                ClosedIn = 0,
                ClubId = _clubId,
                Acceptance = acceptance,
                ClubName = _stationLabel,
                FirstName = currentCustomer.FirstName,
                ValidFrom = DateTime.Now.Date,
                ValidTill = acceptance switch 
                {
                    43636301 => new DateTime(DateTime.Now.Year,10,31),
                    _ => DateTime.Now.Date.AddYears(1)
                },
                LastName = currentCustomer.LastName
            };
            c.ValidExtendedTill = DateOnly.FromDateTime(c.ValidTill.Value);
            context.Add(c);
        }
        // The SQL card is saved before the document store is touched, so a later document-store
        // failure leaves the SQL card changed.
        context.SaveChanges();
        // The document-store card is matched on acceptance and number. An existing one is updated;
        // otherwise a new one of type Card is linked to the acceptance's mandate document. Dates
        // are shifted by three hours, ValidDate takes the start day, and DateOfExpiry is set to
        // today.
        var mongoCard = await DB.Find<MongoModels.Card>().Match(t => t.Acceptance == acceptance && t.CardNumber == c.CardNumber)
            .ExecuteSingleAsync();
        if (mongoCard != null)
        {
            mongoCard.CardNumber = int.Parse(cardNumber);
            mongoCard.ClubId = _clubId;
            mongoCard.ClubName = _stationLabel;
            mongoCard.FirstName = currentCustomer.FirstName;
            mongoCard.ValidFrom = c.ValidFrom.GetValueOrDefault();
            mongoCard.ValidTill = c.ValidTill.GetValueOrDefault().AddHours(3).ToDate();
            mongoCard.ValidDate = c.ValidFrom.GetValueOrDefault().AddHours(3).ToDate();
            mongoCard.DateOfExpiry = DateTime.Now.Date;
            mongoCard.LastName = currentCustomer.LastName;
        }
        else
        {
            var mandate = await DB.Find<MongoModels.Mandate>().Match(t => t.Acceptance == acceptance).ExecuteSingleAsync();
            mongoCard = new MongoModels.Card()
            {
                CardType = EnumCardType.Card,
                Mandate = mandate,
                CardNumber = int.Parse(cardNumber),
                IsClosed = false,
                ClubId = _clubId,
                Acceptance = acceptance,
                ClubName = _stationLabel,
                FirstName = currentCustomer.FirstName,
                ValidFrom = DateTime.Now.Date,
                ValidTill = c.ValidTill.GetValueOrDefault().AddHours(3).ToDate(),
                ValidDate = c.ValidFrom.GetValueOrDefault().AddHours(3).ToDate(),
                DateOfExpiry = DateTime.Now.Date,
                LastName = currentCustomer.LastName
            };
        }

        try
        {
            await mongoCard.SaveAsync();
        }
        catch (MongoBulkWriteException)
        {
            mongoCard = await DB.Find<MongoModels.Card>()
                .Match(t => t.Acceptance == acceptance && t.CardNumber == c.CardNumber)
                .ExecuteSingleAsync();
            if (mongoCard != null)
            {
                mongoCard.CardNumber = int.Parse(cardNumber);
                mongoCard.ClubId = _clubId;
                mongoCard.ClubName = _stationLabel;
                mongoCard.FirstName = currentCustomer.FirstName;
                mongoCard.ValidFrom = DateTime.Now.Date;
                mongoCard.ValidTill = c.ValidTill.GetValueOrDefault().AddHours(3).ToDate();
                mongoCard.ValidDate = c.ValidFrom.GetValueOrDefault().AddHours(3).ToDate();
                mongoCard.DateOfExpiry = DateTime.Now.Date;
                mongoCard.LastName = currentCustomer.LastName;
            }

            await mongoCard.SaveAsync();
        }
    }

    /// <summary>
    /// Sells acceptance 23701002 with 5 rounds for 18500 cents. When a record exists, the first one
    /// found is updated without touching its rounds or price and is mirrored to the document store.
    /// A new V record is added without a document-store copy.
    /// </summary>
    public async Task<(bool, string)> SellFenroLinMaxi(string cardNumber, ICustomer currentCustomer)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 23701002, _stationLabel, _clubId);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }

            Data dVk = new()
            {
                Acceptance = 23701002,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "KüstenCard virtuell",
                KundenPin = KundenPin(23701002, int.Parse(cardNumber)),
                MaxRounds = 5,
                NewPriceValue = 18500m,
                Price = 18500,
                RestRounds = 5.00m
            };
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 23701002, context);
            var k = context.Datas.FirstOrDefault(t => t.Acceptance == 23701002 && t.CardNumber == dVk.CardNumber);
            if (k != null)
            {
                k.AccessDate = DateTime.Now;
                k.DataType = "V";
                k.ClubId = _clubId;
                k.ClubLabel = _stationLabel;
                k.FirstName = currentCustomer.FirstName;
                k.LastName = currentCustomer.LastName;
                k.CustId = cust.CustId;
                k.SoldDate = DateTime.Today;
                k.Email = currentCustomer.Email;
                k.KundenPin = KundenPin(23701002, int.Parse(cardNumber));
                context.SaveChanges();
                try
                {
                    await UpdateFenroLinMongo(k);
                }
                catch (AggregateException)
                {
                    // ignored
                }
                catch (Exception)
                {
                    // ignored
                }
                return (true, k.KundenPin);
            }
            context.Datas.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Liefert die Daten, ob die Karte für den Club gültig ist und, ob die Saisonkarte noch nicht alle Runden verbraucht hat.
    /// </summary>
    /// <param name="cardMeta"></param>
    /// <param name="selling"></param>
    /// <returns></returns>
    public async Task<CardStatusResponse> GetCardMetaData(CardMetaData cardMeta, bool selling = false)
    {
        // Gathers all inputs first: rest rounds from the newest record, the club allowance and
        // last play date from IsClubAllowed as Item1 and Item2, and the card's last and first
        // records. The checks below run in a fixed order: unknown card, no records, expired,
        // closed, then no club allowance. The first one that matches decides the response.
        var restRounds = await GetRestRounds(int.Parse(cardMeta.CardNumber), int.Parse(cardMeta.Acceptance));
        var isClubAllowed = await _subDataService.IsClubAllowed(_clubId, int.Parse(cardMeta.Acceptance), cardMeta.CardNumber);
        var maxRounds = isClubAllowed.Item1;
        var playedDate = isClubAllowed.Item2;
        var lastRecord = await _subDataService.GetLastRecord(int.Parse(cardMeta.CardNumber), int.Parse(cardMeta.Acceptance));
        var firstRecord = await _subDataService.GetFirstRound(int.Parse(cardMeta.CardNumber), int.Parse(cardMeta.Acceptance));
        var fullRoundPossible = false;
        var isClubAlreadyPlayed = false;
        int? clubId = 0;
        var vk = _subDataService.GetVk(int.Parse(cardMeta.Acceptance), cardMeta.CardNumber);
        // For 43636301, the owner club comes from the V record and is written back into
        // cardMeta.ClubId, or 0 when that record has none.
        if (cardMeta.Acceptance == "43636301")
        {
            if (vk != null)
            {
                clubId = vk.ClubId;
                cardMeta.ClubId = clubId ?? 0;
            }
        }
        if (cardMeta.Acceptance == "23701003")
        {
            // An 18-hole booking on 23701003 writes two records (see GetRecordCount). A full round
            // therefore needs a club allowance of exactly 2 and at least 2.0 rounds left, so 1.5
            // left gives false. Other acceptances need at least 1.0 of both, and 43636301 always
            // allows it.
            fullRoundPossible = (maxRounds == 2.00m) && restRounds >= 2.00m;
        }
        else
        {
            if (cardMeta.Acceptance != "43636301")
                fullRoundPossible = maxRounds >= 1.00m && restRounds >= 1.00m;
            else
                fullRoundPossible = true;
        }
        var kRecord = _subDataService.GetK(int.Parse(cardMeta.Acceptance), cardMeta.CardNumber);
        if (kRecord != null)
        {
            clubId = kRecord.ClubId;
            // A K record sets the owner club. The club counts as already played when its id has
            // more than five digits and is not 780078: 12345 gives false, 123456 gives true.
            isClubAlreadyPlayed = kRecord.ClubId is not null && kRecord.ClubId.ToString().Length > 5 && kRecord.ClubId != 780078;
        }
        
        var email = string.Empty;
        DateTime? sold = null;
        DateTime? validTill;
        // Sale date and default validity come from the first record, or from the last when there
        // is no first. Validity is one year after that access date, or the fixed season end for
        // 43636301. The card row read below replaces this validity.
        if (firstRecord == null)
        {
            sold = lastRecord?.AccessDate;
            validTill = cardMeta.Acceptance == "43636301" ? new DateTime(DateTime.Now.Year, 10, 31) : lastRecord?.AccessDate?.AddYears(1);
        }
        else
        {
            sold = firstRecord.AccessDate;
            validTill = cardMeta.Acceptance == "43636301" ? new DateTime(DateTime.Now.Year, 10, 31) : firstRecord.AccessDate?.AddYears(1);
        }
        // Ist Karte gesperrt, dann ist sie ungültig
        var card = await _subDataService.IsClosedAsync(cardMeta.CardNumber, int.Parse(cardMeta.Acceptance));
        var isClosed = false;
        var closedReason = string.Empty;
        if (card != null)
        {
            if (clubId == 0)
            {
                clubId = card.ClubId;
            }
            isClosed = card.Closed;
            closedReason = card.ClosedReason??string.Empty;
            validTill = card.ValidTill;
            // ValidExtendedTill, when set, wins over ValidTill and is read at midnight.
            validTill = card.ValidExtendedTill.HasValue? card.ValidExtendedTill.Value.ToDateTime(new TimeOnly(0, 0, 0)): validTill;
        }
        else
        {
            return new CardStatusResponse
            {
                Acceptance = int.Parse(cardMeta.Acceptance),
                IsAccessAllowed = false,
                FullRoundsPossible = false,
                Message = "Ungültige Karte",
                Is18LochRoundsAllowed = false,
                Is9LochRoundsAllowed = false
            };
        }

        // A card row with no records is reported invalid, with its closed reason when the card is
        // closed; 43636301 skips this check.
        if (lastRecord == null && firstRecord == null && cardMeta.Acceptance != "43636301" )
        {
            if (isClosed)
            {
                return new CardStatusResponse
                {
                    Acceptance = int.Parse(cardMeta.Acceptance),
                    IsAccessAllowed = false,
                    FullRoundsPossible = false,
                    Message = $"Ungültige Karte: {closedReason}",
                    Is18LochRoundsAllowed = false,
                    Is9LochRoundsAllowed = false
                };
            }
            return new CardStatusResponse
            {
                Acceptance = int.Parse(cardMeta.Acceptance),
                IsAccessAllowed = false,
                FullRoundsPossible = false,
                Message = $"Ungültige Karte",
                Is18LochRoundsAllowed = false,
                Is9LochRoundsAllowed = false
            };
        }
        // For 43636301 only, a validity in an earlier calendar year is replaced by this year's
        // season end and so passes the expiry check below.
        if( validTill is not null && validTill.Value < DateTime.Today && cardMeta.Acceptance == "43636301"  && validTill.Value.Year < DateTime.Now.Year )
        {
            // Umbuchen, weil die lekzte Banuchung im Folgejahr erfolgt.
            validTill = new(DateTime.Now.Year,10,31);
        }
        // A card with no validity date stored (none, nor an extended one) has not expired.
        if (validTill < DateTime.Today)
        {
            return new CardStatusResponse()
            {
                Owner = clubId,
                IsAccessAllowed = false,
                FullRoundsPossible = false,
                Email = email,
                ValidTill = validTill?.Date,
                ValidFrom = sold?.Date,
                ExistSoldData = kRecord == null,
                Message = $"Karte ist abgelaufen am {validTill:dd.MM.yyyy}",
                Name = lastRecord?.LastName ?? string.Empty,
                FirstName = lastRecord?.FirstName ?? string.Empty,               
            };
        }
        if (isClosed)
        {
            return new CardStatusResponse
            {
                Owner = clubId,
                IsAccessAllowed = false,
                FullRoundsPossible = false,
                Email = email,
                ValidTill = validTill?.Date,
                ValidFrom = sold?.Date,
                ExistSoldData = kRecord == null,
                Message = $"Karte gesperrt: {card!.ClosedReason}",
                Name = lastRecord?.LastName ?? string.Empty,
                FirstName = lastRecord?.FirstName ?? string.Empty
            };
        }
        // An allowance of 0 from IsClubAllowed blocks access, and the message shows the play date
        // returned with it.
        if (maxRounds == 0.0m)
        {
            return new CardStatusResponse
            {
                Owner = clubId,
                IsAccessAllowed = false,
                FullRoundsPossible = false,
                Email = email,
                ValidTill = validTill?.Date,
                ValidFrom = sold?.Date,
                ExistSoldData = kRecord == null,
                Message = $"Im Club wurde schon am {playedDate:dd.MM.yyyy} gespielt",
                Name = lastRecord?.LastName??string.Empty,
                FirstName = lastRecord?.FirstName??string.Empty,
            };

        }
        // When selling 43636301, an unsaved K record is assigned so that ExistSoldData comes out
        // false.
        if (cardMeta.Acceptance == "43636301" && selling)
        {
            kRecord = new Data
            {
                CardNumber = int.Parse(cardMeta.CardNumber),
                DataType = DataTypeK,
                Acceptance = 43636301
            };
        }
        // Access is allowed while any rounds remain. 9-hole play is always offered, 18-hole play
        // only when fullRoundPossible. Email stays empty, Group carries the last record's Telefon,
        // and MaxAccesses its MaxRounds.
        var response = new CardStatusResponse
        {
            Owner = clubId,
            Acceptance = int.Parse(cardMeta.Acceptance),
            FirstName = lastRecord?.FirstName ?? string.Empty,
            Name = lastRecord?.LastName ?? string.Empty,
            Group = lastRecord?.Telefon,
            IsCardClosed = isClosed,
            IsNotSoldInClub = false,
            ValidFrom = sold?.Date,
            ValidTill = validTill?.Date,
            IsAccessAllowed = restRounds > 0.0m,
            FullRoundsPossible = fullRoundPossible,
            Is18LochRoundsAllowed = fullRoundPossible,
            Is9LochRoundsAllowed = true,
            Email = email,
            RestRounds = restRounds,
            ExistSoldData = kRecord == null,
            MaxAccesses = lastRecord?.MaxRounds ?? 0,
            MaxClubAccesses = maxRounds,
        };
        // When the card's club counts as already played, the names are cleared and ShowChanger is
        // set.
        if (isClubAlreadyPlayed)
        {
            response.Name = string.Empty;
            response.FirstName = string.Empty;
            response.ShowChanger = true;
        }

        if (response.IsCardClosed) response.Message = closedReason;
        return response;
    }

    private bool ExistVk(CardMetaData cardMeta)
    {
        return _subDataService.GetVk(int.Parse(cardMeta.Acceptance), cardMeta.CardNumber) != null;
    }
    private bool ExistK(CardMetaData cardMeta)
    {
        return _subDataService.GetK(int.Parse(cardMeta.Acceptance), cardMeta.CardNumber) != null;
    }

    /// <summary>
    /// Finds the customer of the card's first V record (in no set order) and copies that record's
    /// names onto the tracked customer without saving. No V record, or no customer for its CustId,
    /// gives an empty Customer rather than null.
    /// </summary>
    public async Task<ICustomer?> GetCustomerByCard(string cardNumber, MandantType mandant)
    {
        int acc = int.Parse(mandant.Acceptance);
        int card = int.Parse(cardNumber);
        await using BrilaLiaContext context = new();
        try
        {
            var vkId = context.Datas.FirstOrDefault(t => t.CardNumber == card && t.Acceptance == acc && t.DataType == "V");
            if (vkId == null)
            {
                return new Customer();
            }
            string custid = vkId.CustId;
            var c = context.Customers.FirstOrDefault(t => t.CustId == custid);
            if (c != null)
            {
                c.LastName = vkId.LastName ?? string.Empty;
                c.FirstName = vkId.FirstName ?? string.Empty;
            }

            return c ?? new Customer();
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Returns the customer with this Id, or null; the entity comes from a context that is disposed
    /// when the method returns.
    /// </summary>
    public ICustomer GetCustomer(int customerNr)
    {
        using BrilaLiaContext context = new();
        return context.Customers.FirstOrDefault(t => t.Id == customerNr);
    }

    public async Task<ICard?> GetCard(string cardNumber, MandantType mandant)
    {
        int card = int.Parse(cardNumber);
        int acc = int.Parse(mandant.Acceptance);
        await using BrilaLiaContext context = new();
        try
        {
            return context.Cards.FirstOrDefault(t => t.CardNumber == card && t.Acceptance == acc);
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    public async Task<(int, decimal)> UpdateCardState(string cardNumber, int acceptance, int anzahl)
    {
        return (anzahl, anzahl);
    }

    /// <summary>
    /// Decides by the first two digits of the card number: below 22 for 23701002, below 32 for
    /// 23701003. So "21…" on 23701002 gives true, and "32…" on 23701003 gives false. 21379010 and
    /// every other acceptance give false. The number needs at least two characters, or the range
    /// slice throws.
    /// </summary>
    public bool IsCardNotFenroLin(CardMetaData cardMeta)
    {
        if (cardMeta.Acceptance != "23701002" && cardMeta.Acceptance != "23701003" && cardMeta.Acceptance != "21379010")
            return false;
        bool result = false;
        switch (cardMeta.Acceptance)
        {
            case "23701002":
                result = int.Parse(cardMeta.CardNumber[..2]) < 22;
                break;
            case "23701003":
                result = int.Parse(cardMeta.CardNumber[..2]) < 32;
                break;
            case "21379010":
                result = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// Sells 23701003 with caller-given rounds for 9900 cents and always adds a new V record. There
    /// is no card-entry helper, K lookup or document-store write in this path. The card's
    /// ValidTill, set a year ahead, is saved together with the customer; if that save fails, both
    /// stay pending and go out with the record's save.
    /// </summary>
    public async Task<(bool, string)> SellFenroLinFlexi(string cardNumber, ICustomer currentCustomer,
        int maxRounds, decimal restRounds)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 23701003, _stationLabel, _clubId);
            var card = int.Parse(cardNumber);
            var c = context.Cards.FirstOrDefault(t => t.Acceptance == 23701003 && t.CardNumber == card);
            if (c != null) c.ValidTill = DateTime.Today.AddYears(1);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }

            Data dVk = new()
            {
                Acceptance = 23701003,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "KüstenCard virtuell",
                KundenPin = KundenPin(23701003, int.Parse(cardNumber)),
                MaxRounds = maxRounds,
                NewPriceValue = 9900m,
                Price = 9900,
                RestRounds = restRounds
            };
            context.Add(dVk);
            try
            {
                context.SaveChanges();
            }
            catch (Exception ex)
            {
                // Nothing was sold, so there is no PIN to hand out.
                return (false, ex.Message);
            }
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Enters a booking by hand. A K record is first turned into V and saved, then
    /// CalculateOccurrences records are added, each built from the rounds of the newest saved
    /// record. All of them share one timestamp taken before the loop.
    /// </summary>
    public async Task<bool> SaveManuallAccess(string dataType, string? acceptance, string cardNumber, int clubId, DateTime selectedDate, string lastName, string firstName)
    {
        Debug.Assert(acceptance != null, nameof(acceptance) + " != null");
        int acceptanceCode = int.Parse(acceptance);

        int occurrences = CalculateOccurrences(dataType, acceptanceCode);

        DateTime currentTime = DateTime.Now;
        int cardNum = int.Parse(cardNumber);
        using BrilaLiaContext context = new();
        try
        {
            await HandleExistingData(acceptanceCode, cardNum, lastName, firstName, context);

            for (int i = 0; i < occurrences; i++)
            {
                await AddNewDataRecord(dataType, acceptanceCode, cardNum, lastName, firstName, currentTime, context);
            }

            return true;
        }
        finally
        {
            context.Dispose();
        }
    }

    /// <summary>
    /// Mirrors GetRecordCount for manual entries: two records for an 18-hole "3" on 23701003, one in
    /// every other case. Unlike GetRecordCount, it does not rewrite "9" to "3".
    /// </summary>
    private int CalculateOccurrences(string dataType, int acceptanceCode)
    {
        if (acceptanceCode != 23701003) return 1;
        
        return dataType switch
        {
            "3" => 2,
            "9" => 1,
            _ => 1
        };
    }

    /// <summary>
    /// Performs the same conversion as UpdateExistingData and saves it at once; with no K record,
    /// nothing happens.
    /// </summary>
    private async Task HandleExistingData(int acceptanceCode, int cardNum, string lastName, string firstName, BrilaLiaContext context)
    {
        var existingData = context.Datas.FirstOrDefault(t => t.Acceptance == acceptanceCode && t.CardNumber == cardNum && t.DataType == DataTypeK);
        if (existingData == null) return;
        existingData.AccessDate = DateTime.Now.AddSeconds(-1);
        existingData.DataType = "V";
        existingData.LastName = lastName;
        existingData.FirstName = firstName;
        await context.SaveChangesAsync(true);
    }

    /// <summary>
    /// Writes one manual booking to SQL and then a document-store copy. The SQL save comes first
    /// because it assigns d.Id, which the copy stores as PId and which UpdateFenroLinMongo later
    /// matches on. MaxRounds comes from the newest record, with 0 meaning 5, and ValidDate is a
    /// year ahead only while at least 4.0 rounds remain.
    /// </summary>
    private async Task AddNewDataRecord(string dataType, int acceptanceCode, int cardNum, string lastName, string firstName, DateTime currentTime, BrilaLiaContext context)
    {
        Data d = new()
        {
            AccessDate = currentTime,
            CardNumber = cardNum,
            DataType = dataType,
            LastName = lastName,
            FirstName = firstName,
            CustomerClubId = 0,
            ClubId = _clubId,
            Price = await _subDataService.GetPrice(acceptanceCode, dataType, _clubId),
            Remarks = string.Empty,
            RestRounds = await GetRestRounds(cardNum, acceptanceCode) - (dataType == "9" ? HalfRoundReduction : FullRoundReduction),
            Acceptance = acceptanceCode,
            Created = currentTime,
            Discount = 0.0m,
            ValidDate = null,
            NewPriceValue = await _subDataService.GetPrice(acceptanceCode, dataType, _clubId),
            SoldDate = await _subDataService.GetSoldDate(cardNum, acceptanceCode)
        };
        
        d.MaxRounds = Convert.ToInt32(await GetMaxRounds(cardNum, acceptanceCode));
        if (d.MaxRounds == 0) d.MaxRounds = 5;
        d.ValidDate = d.RestRounds >= ReducedRoundThreshold ? DateTime.Today.AddYears(1):null;
        context.Datas.Add(d);
        context.SaveChanges(true);
        // DataType "3" maps to FullRound; every other type, "9" included, maps to HalfRound.
        var mongoData = new MongoModels.Data()
        {
            Acceptance = d.Acceptance,
            MaxRounds = d.MaxRounds,
            RestRounds = d.RestRounds,
            CardNumber = d.CardNumber.Value,
            Card = null,
            Access = (DateTime)d.AccessDate,
            Dgv = d.ClubId.Value,
            Inactive = false,
            // Cents in SQL, a decimal amount in the document store, as in UpdateFenroLinMongo.
            Price = d.Price.Value / 100.00m,
            ClubName = d.ClubLabel,
            DataType = d.DataType == "3"?EnumDataType.FullRound:EnumDataType.HalfRound,
            DiscountPrice = d.Discount,
            FirstName = d.FirstName,
            LastName = d.LastName,
            NewAccessDate = (DateTime)d.AccessDate,
            PId = d.Id
        };
        await mongoData.SaveAsync();
        try
        {
            // Runs after both saves, so a card that is out of rounds is ended only once the
            // booking exists in both stores; failures are swallowed.
            await SetValidTillDateRoundsNull(d, context);
        }
        catch (AggregateException)
        {
            // Hängt sich im Service auf beim UpdateResult;
        }
        catch (Exception)
        {
            // ignored
        }

    }
    /// <summary>
    /// Hands out the next number from a per-mandant counter kept in GueltigkeitV: 41 becomes 42, is
    /// saved, and is returned as "42". Without a mandant row it returns text made from the current
    /// minute and second and saves nothing.
    /// </summary>
    public async Task<string> GetNextFree(int mandant)
    {
        string strMandant = mandant.ToString();
        await using BrilaLiaContext context = new();
        try
        {
            var mandantRow = context.Mandants.FirstOrDefault(t => t.Mandant1 == strMandant);
            if (mandantRow != null)
            {
                mandantRow.GueltigkeitV += 1.00m;
                await context.SaveChangesAsync();
                return Convert.ToInt32(mandantRow.GueltigkeitV).ToString();
            }

            return $"{DateTime.Now:msss}";
        }
        finally
        {
            await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Copies NinerRounds to every station of the current club. Because it is async void, the
    /// caller cannot await it or catch its exceptions.
    /// </summary>
    public async void UpdateStation(IStation station)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var lst = context.Stations.Where(t => t.ClubId == _clubId).ToList();
            foreach (var st in lst) st.NinerRounds = station.NinerRounds;
            await context.SaveChangesAsync();
            return;
        }
        finally
        {
            await context.DisposeAsync();
        }
    }
    
    public async void SetUpdate(int clubId)
    {
    }
    

    /// <summary>
    /// Sells 21379010 with caller-given rounds for 13900 cents. ValidTill is set a year ahead and
    /// saved with the customer, and ChangeOrAddCardEntry sets it again. An existing record is
    /// updated while its rounds and price are kept; otherwise a new V record is added.
    /// </summary>
    public async Task<(bool isSold, string kundenPin)> SellWeltaBexCard(string cardNumber, ICustomer currentCustomer,
        int maxRounds, decimal restRounds)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 21379010, _stationLabel, _clubId);
            var card = int.Parse(cardNumber);
            var c = context.Cards.FirstOrDefault(t => t.Acceptance == 21379010 && t.CardNumber == card);
            if (c != null) c.ValidTill = DateTime.Today.AddYears(1);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }

            Data dVk = new()
            {
                Acceptance = 21379010,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "Heide-Golf-Card",
                KundenPin = KundenPin(21379010, int.Parse(cardNumber)),
                MaxRounds = maxRounds,
                NewPriceValue = 13900m,
                Price = 13900,
                RestRounds = restRounds
            };
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 21379010, context);
            var k = context.Datas.FirstOrDefault(t => t.Acceptance == 21379010 && t.CardNumber == dVk.CardNumber);
            if (k != null)
            {
                k.AccessDate = DateTime.Now;
                k.DataType = "V";
                k.ClubId = _clubId;
                k.ClubLabel = _stationLabel;
                k.FirstName = currentCustomer.FirstName;
                k.LastName = currentCustomer.LastName;
                k.CustId = cust.CustId;
                k.SoldDate = DateTime.Today;
                k.Email = currentCustomer.Email;
                k.KundenPin = KundenPin(21379010, int.Parse(cardNumber));
                context.SaveChanges();
                return (true, k.KundenPin);
            }
            context.Datas.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Same flow as the overload above, with a fixed 4 rounds and without the early ValidTill
    /// change.
    /// </summary>
    public async Task<(bool, string)> SellWeltaBexCard(string cardNumber, ICustomer currentCustomer)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 21379010, _stationLabel, _clubId);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }

            Data dVk = new()
            {
                Acceptance = 21379010,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "Heide-Golf-Card",
                KundenPin = KundenPin(21379010, int.Parse(cardNumber)),
                MaxRounds = 4,
                NewPriceValue = 13900m,
                Price = 13900,
                RestRounds = 4.00m
            };
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 21379010, context);
            var k = context.Datas.FirstOrDefault(t => t.Acceptance == 21379010 && t.CardNumber == dVk.CardNumber);
            if (k != null)
            {
                k.AccessDate = DateTime.Now;
                k.DataType = "V";
                k.ClubId = _clubId;
                k.ClubLabel = _stationLabel;
                k.FirstName = currentCustomer.FirstName;
                k.LastName = currentCustomer.LastName;
                k.CustId = cust.CustId;
                k.SoldDate = DateTime.Today;
                k.Email = currentCustomer.Email;
                k.KundenPin = KundenPin(21379010, int.Parse(cardNumber));
                context.SaveChanges();
                return (true, k.KundenPin);
            }
            context.Datas.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Sells 43636301 with 120 rounds. Price is metaTagSellPrice in cents, cut off by the int cast,
    /// so 249.999 becomes 24999. Any K record of the card is deleted, and a new V record is always
    /// added, so earlier V records remain.
    /// </summary>
    public async Task<(bool, string)> SellGardeVexCard(string cardNumber, ICustomer currentCustomer, decimal metaTagSellPrice, decimal discountedPrice = 0.00m)
    {
        await using BrilaLiaContext context = new();
        try
        {
            var cust = _subDataService.CreateNewCustomer(currentCustomer, 43636301, _stationLabel, _clubId);
            context.Customers.Add(cust);
            try
            {
                context.SaveChanges();
            }
            catch (Exception)
            {
                // ignored
            }
            Data dVk = new()
            {
                Acceptance = 43636301,
                AccessDate = DateTime.Now,
                DataType = "V",
                BillId = 0,
                CardNumber = int.Parse(cardNumber),
                ClubId = _clubId,
                ClubLabel = _stationLabel,
                FirstName = currentCustomer.FirstName,
                LastName = currentCustomer.LastName,
                Created = DateTime.Now,
                CustId = cust.CustId,
                SoldDate = DateTime.Today,
                Email = currentCustomer.Email,
                Kartentyp = "GardeVex Card",
                KundenPin = KundenPin(43636301, int.Parse(cardNumber)),
                MaxRounds = 120,
                NewPriceValue = discountedPrice,
                Price = (int)(metaTagSellPrice*100),
                RestRounds = 120.00m
            };
            await ChangeOrAddCardEntry(cardNumber, currentCustomer, 43636301, context);

            var k = context.Datas.FirstOrDefault(t => t.DataType == DataTypeK && t.Acceptance == 43636301 && t.CardNumber == dVk.CardNumber);
            if (k != null)
            {
                context.Datas.Remove(k);
                context.SaveChanges();
            }

            context.Datas.Add(dVk);
            context.SaveChanges();
            return (true, dVk.KundenPin);
        }
        finally
        {
            if (context != null) await context.DisposeAsync();
        }
    }

    /// <summary>
    /// Returns the PIN of the card's newest V record that has a non-blank one, so repeated sales
    /// keep the same PIN. Without one, it draws a uniform random number below 10000, zero-padded to
    /// four digits (42 becomes "0042"). It reads through its own context, so only saved records
    /// count.
    /// </summary>
    private static string KundenPin(int acceptance, int cardNumber)
    {
        using (BrilaLiaContext context = new())
        {
            var vkLast = context.Datas.Where(t => t.Acceptance == acceptance && t.CardNumber == cardNumber &&  t.DataType == "V").ToList();
            foreach (var data in vkLast.OrderByDescending(t => t.AccessDate))
            {
                if (!string.IsNullOrWhiteSpace(data.KundenPin))
                {
                    return data.KundenPin;
                }
            }
            return RandomNumberGenerator.GetInt32(10000).ToString("0000");
        }
    }

    /// <summary>
    /// A null card number is looked up as card 0.
    /// </summary>
    public string GetKundenPin(int? cardNumber, int acceptance) => KundenPin(acceptance, cardNumber ?? 0);

    /// <summary>
    /// Takes the club id from the navigation controller and loads the station label. Being async
    /// void, it gives callers no signal when the label load has finished.
    /// </summary>
    public async void Initialize(int clubId)
    {
        _clubId = _navigationController.ClubId;
        _stationLabel = await _subDataService.GetStationLabel(_clubId);
    }

    /// <summary>
    /// Reads the club's mandates through the second database context and sets each Title to the
    /// fixed picture link for its acceptance, or to empty for an unknown one. IsActive is always
    /// true here.
    /// </summary>
    public async Task<Mandate[]> GetMandates(int clubId)
    {
        using (GolfverwaltungContext context = new())
        {
            var mandants = await context.Mandants.Where(t => t.Dgv == clubId)
                .Select(t => new Mandate
                {
                    Acceptance = t.Acceptance.ToString(),
                    Name = t.Name,
                    IsActive = true
                }).ToArrayAsync();
            foreach (var t in mandants)
            {
                t.Title = t.Acceptance switch
                {
                    "23701002" => "https://www.cardvendor.example/images/cardtypes/23701002.jpg",
                    "23701003" => "https://www.cardvendor.example/images/cardtypes/23701003.jpg",
                    "21379010" => "https://www.cardvendor.example/images/cardtypes/21379010.jpg",
                    "43636301" => "https://www.cardvendor.example/images/cardtypes/43636301.jpg",
                    _ => null
                } ?? string.Empty;
            }
            return mandants;
        }
    }

    /// <summary>
    /// Returns the first mandate that matches both club and acceptance, with Title set as in
    /// GetMandates, or null when none matches.
    /// </summary>
    public Mandate GetMandate(int clubId, int acceptance)
    {
        using (GolfverwaltungContext context = new())
        {
            var mandants = context.Mandants
                .Where(t => t.Dgv == clubId && t.Acceptance == acceptance)
                .Select(t => new Mandate
                {
                    Acceptance = t.Acceptance.ToString(),
                    Name = t.Name,
                    IsActive = true
                }).ToArray();
            foreach (var t in mandants)
            {
                t.Title = t.Acceptance switch
                {
                    "23701002" => "https://www.cardvendor.example/images/cardtypes/23701002.jpg",
                    "23701003" => "https://www.cardvendor.example/images/cardtypes/23701003.jpg",
                    "21379010" => "https://www.cardvendor.example/images/cardtypes/21379010.jpg",
                    "43636301" => "https://www.cardvendor.example/images/cardtypes/43636301.jpg",
                    _ => null
                } ?? string.Empty;
                return t;
            }
            return mandants is { Length: > 0 } ? mandants[0] : null;
        }
    }

    /// <summary>
    /// Builds a new fixed map from acceptance code to app reference on every call.
    /// </summary>
    public Dictionary<string, string> GetAppRefs()
    {
        return new Dictionary<string, string>
        {
            { "21379001", "3091"},
            { "21379002", "3092"},
            { "21379010", "3093"},
            { "21379030", "3094"},
            { "23824001", "5041"},
            { "23701002", "5712"},
            { "23701003", "5713"},
            { "43636301",  "6301"}
        };
    }
   
    /// <summary>
    /// Performs the same upsert as SaveSetting, for a value of any type.
    /// </summary>
    public async Task SetKey(string key, int kasse, object value)
    {
        var setting = await DB.Find<Setting>().Match(t => t.DgvNr == _navigationController.ClubId && t.Key == key && t.Kasse == kasse).ExecuteSingleAsync();
        setting ??= new Setting
        {
            DgvNr = _navigationController.ClubId,
            Key = key,
            Kasse = kasse,
            Value = value
        };
        setting.Value = value;
        await setting.SaveAsync();
    }

    /// <summary>
    /// Finds a setting by club and key across all registers. The unsaved fallback only serves to
    /// return defaultValue, and a stored null is also replaced by defaultValue when one is given.
    /// </summary>
    public async Task<object?> GetKey(string key, object? defaultValue = null)
    {
        var keyObj = await DB.Find<Setting>().Match(t => t.DgvNr == _navigationController.ClubId && t.Key == key).ExecuteSingleAsync();
        keyObj ??= new Setting
        {
            DgvNr = _navigationController.ClubId,
            Key = key,
            Value = defaultValue
        };
        if (defaultValue != null && keyObj.Value == null) return defaultValue;
        return keyObj.Value;
    }
    /// <summary>
    /// Same as the overload above, limited to one register.
    /// </summary>
    public async Task<object?> GetKey(string key, int kasse, object? defaultValue = null)
     {
        var keyObj = await DB.Find<Setting>().Match(t => t.DgvNr == _navigationController.ClubId && t.Key == key && t.Kasse == kasse ).ExecuteSingleAsync();
        keyObj ??= new Setting
        {
            DgvNr = _navigationController.ClubId,
            Key = key,
            Value = defaultValue
        };
        if (defaultValue != null && keyObj.Value == null) return defaultValue;
        return keyObj.Value;
    }
    
    /// <summary>
    /// Rows for 43636301 are added only when a discount exists for dgvNr, and that discount becomes
    /// restAmount. Other acceptances use SellingPrice as restAmount.
    /// </summary>
    public async Task<List<(string soft, string hard, string cardType, decimal sellingAmount, decimal maxAmount, int acceptance, int? mandant, decimal restAmount)>> 
        GetMeta(int acceptance, bool digital, int? dgvNr = null)
    {
        // Each tuple takes Round18Price as maxAmount and MaxRounds in the mandant slot. For
        // 43636301, the discount is the one whose ClubId equals dgvNr.
        var metas = await DB.Find<Price>().Match(t => t.Acceptance == acceptance ).ExecuteAsync();
        List<(string soft, string hard, string cardType, decimal sellingAmount, decimal maxAmount, int acceptance, int? mandant, decimal restAmount)> lst = new();
        foreach (var meta in metas)
        {
            if (acceptance != 43636301)
            {
                lst.Add((meta.DisplayRow1,meta.DisplayRow2,meta.DisplayRow3,meta.SellingPrice,meta.Round18Price, meta.Acceptance, meta.MaxRounds, meta.SellingPrice));
            }
            else
            {
                var metaDiscount = meta.DiscountPrice.FirstOrDefault(t => t.ClubId == dgvNr);
                if (metaDiscount != null)
                {
                    lst.Add((meta.DisplayRow1,meta.DisplayRow2,meta.DisplayRow3, meta.SellingPrice, meta.Round18Price, meta.Acceptance, meta.MaxRounds, metaDiscount.Price));
                }
            }
        }
        return lst;
    }

    /// <summary>
    /// Reads this club's state document for the software and creates a disabled one for the
    /// instance when it is missing. It returns the state only when an update is available, not yet
    /// installed, enabled, meant for this instance and has an update URL, so a freshly created
    /// state never qualifies.
    /// </summary>
    public async Task<(bool, SoftwareState?)> CheckUpdate(int clubId, int instanceId)
    {
        var softwareState = await DB.Find<SoftwareState>().Match(t => t.ClubId == clubId && t.SoftwareName == "BrilaLia Pelroro").ExecuteSingleAsync();
        if (softwareState == null)
        {
            softwareState = new SoftwareState()
            {
                ClubId = clubId,
                InstanceId = instanceId,
                SoftwareName = "BrilaLia Pelroro",
                IsInstalled = false,
                IsUpdateAvailable = false,
                IsAutoUpdate = false,
                IsEnabled = false,
                IsRunning = false,
                RustdeskUrl = string.Empty,
                RustdeskToken = string.Empty
            };
            await softwareState.SaveAsync();
        }
        if (softwareState?.IsUpdateAvailable == true && softwareState.IsInstalled == false &&
            softwareState.IsEnabled && softwareState.InstanceId == instanceId &&
            !string.IsNullOrWhiteSpace(softwareState.UpdateUrl))
        {
            return (true, softwareState);
        }
        return (false, null);
    }
}
