/*
 * Reads and seeds MongoDB records through the static DB entry point of MongoDB.Entities. It covers
 * Pelroro data documents for one day, a club's software update state, the mandates of an active
 * VCustomer, a card check URL, discounts for the current time slot and golf club lookups. Two
 * methods create and save a default record when their lookup finds nothing, so their first call
 * writes to the database. The methods share no instance state, but the discount lookup depends on
 * the local clock through GetDayIndex.
 */
using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using DataLibrary.UpdateService;
using DataLibrary.Verwaltung;
using MongoDB.Driver;
using MongoDB.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static MongoDB.Driver.WriteConcern;
using Address = DataLibrary.Verwaltung.Address;
using Customer = DataLibrary.Verwaltung.Customer;

namespace DataLibrary
{
    public class DataAccess : IDataAccess
    {
        /// <summary>
        /// UrlName under which the card check URL entry is looked up and, if missing, created.
        /// </summary>
        private const string CardCheckUrlName = "CardCheckUrl";
        /// <summary>
        /// Software name that SoftwareState and CommonUrl lookups match on and that seeded records
        /// receive.
        /// </summary>
        private const string Software = "BrilaLia Pelroro";
        public async Task<List<Pelroro.Data>> GetDocumentsForDay(DateTime date)
        {
            // The time of day is dropped and the value is marked Local, so 15:30 on any day gives
            // bounds of that day's 00:00 and the next day's 00:00 local time; the driver
            // serializes them as UTC.
            DateTime localDate = DateTime.SpecifyKind(date.Date, DateTimeKind.Local);
            DateTime nextDay = localDate.AddDays(1);
            // The range includes the lower bound and excludes the upper one, so a document created
            // exactly at the next midnight belongs to the next day.
            FilterDefinition<Pelroro.Data> filter = Builders<Pelroro.Data>.Filter.And(Builders<Pelroro.Data>.Filter.Gte("CreatedOn", localDate), Builders<Pelroro.Data>.Filter.Lt("CreatedOn", nextDay));
            return await DB.Collection<Pelroro.Data>().Find(filter).ToListAsync();
        }
        public async Task<(bool, SoftwareState?)> CheckUpdate(int clubId, int instanceId)
        {
            // Matches on club and software name only, not on instanceId; a record saved for
            // another instance is found here and then fails the instance check below.
            var softwareState = await DB.Find<SoftwareState>().Match<SoftwareState>(t => t.ClubId == clubId && t.SoftwareName == Software).ExecuteSingleAsync();
            if (softwareState == null)
            {
                // First call for a club registers a disabled state with the caller's instanceId;
                // since every flag is false, this call still returns (false, null).
                softwareState = new SoftwareState()
                {
                    ClubId = clubId,
                    InstanceId = instanceId,
                    SoftwareName = Software,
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
            // An update is offered only when it is available, not yet installed, enabled, meant
            // for this instance and has a non-blank UpdateUrl.
            if (softwareState != null && softwareState.IsUpdateAvailable && !softwareState.IsInstalled && softwareState.IsEnabled && softwareState.InstanceId == instanceId && !string.IsNullOrWhiteSpace(softwareState.UpdateUrl))
            {
                return (true, softwareState);
            }
            return (false, null);
        }
        public async Task<Pelroro.Mandate[]> GetMandates(int clubId)
        {
            var golfCustomer = await DB.Find<VCustomer>().Match<VCustomer>(t => t.DgvNr == clubId && t.Active == true).ExecuteSingleAsync();
            // Returns an empty array both when no active customer has this DgvNr and when its
            // Mandates is null.
            return golfCustomer?.Mandates ?? [];
        }
        public async Task<string> GetCardCheckUrl(int acceptance)
        {
            // Looks up the entry with ClubId 0; if none exists, a default entry is saved so later
            // calls find it.
            var url = await DB.Find<CommonUrl>().Match<CommonUrl>(t => t.ClubId == 0 && t.UrlName == CardCheckUrlName).ExecuteSingleAsync();
            if (url == null)
            {
                url = new CommonUrl()
                {
                    Acceptance = null,
                    ClubId = 0,
                    SoftwareName = Software,
                    UrlName = CardCheckUrlName,
                    Url = @"https://cardcheck.example/de/112844-Kartenauskunft-Card-Check"
                };
                await url.SaveAsync();
            }
            // A stored entry whose Url is null yields an empty string rather than null.
            return url.Url ?? string.Empty;
        }
        /// <summary>
        /// Maps the local weekday to a Monday-based index (Monday 0 … Sunday 6), unlike DayOfWeek,
        /// where Sunday is 0; Sunday therefore gives 6.
        /// </summary>
        private int GetDayIndex()
        {
            var today = DateTime.Now.DayOfWeek;
            int dayIndex = 0;
            switch (today)
            {
                case DayOfWeek.Monday:
                    dayIndex = 0;
                    break;
                case DayOfWeek.Tuesday:
                    dayIndex = 1;
                    break;
                case DayOfWeek.Wednesday:
                    dayIndex = 2;
                    break;
                case DayOfWeek.Thursday:
                    dayIndex = 3;
                    break;
                case DayOfWeek.Friday:
                    dayIndex = 4;
                    break;
                case DayOfWeek.Saturday:
                    dayIndex = 5;
                    break;
                case DayOfWeek.Sunday:
                    dayIndex = 6;
                    break;
            }
            return dayIndex;
        }
        public async Task<List<Discount>> GetSelectedDiscount(DiscountType? discountType, string round)
        {
            // The discounts come from the active club named "Sonstige", using its first price
            // schedule and today's daily schedule.
            var golfclubs = await DB.Find<GolfClub>().Match(t => t.IsActive == true).ExecuteAsync();
            var golfclubSonstige = golfclubs.FirstOrDefault(t => t.Name == "Sonstige");
            int day = GetDayIndex();
            var slots = golfclubSonstige?.PriceSchedules[0].DailySchedules[day].TimeSlots;
            TimeSlot? timeSlot = null;
            foreach (var slot in slots!)
            {
                var now = DateTime.Now.TimeOfDay;
                // Both ends are inclusive, and the first matching slot wins, so a time equal to
                // one slot's end and the next slot's start picks the earlier slot.
                if (now >= slot.StartTime && now <= slot.EndTime)
                {
                    timeSlot = slot;
                    break;
                }
            }
            // The missing-slot check comes first, so a call with a null discountType still throws
            // when no slot covers the current time.
            if (timeSlot == null) throw new ArgumentOutOfRangeException("TimeSlot");
            if (discountType == null) return [];
            // Only the first round price of the slot is searched.
            return timeSlot.RoundPrices[0].Discounts.Where(t => t.Type == discountType).ToList();
        }
        public async Task<GolfClub?> GetGc(string dgv)
        {
            int? clubId = null;
            // A non-numeric dgv makes int.Parse throw a FormatException; a blank one leaves clubId
            // null, and the match then looks for clubs whose DgvNr equals null.
            if (!string.IsNullOrWhiteSpace(dgv)) clubId = int.Parse(dgv);
            return await DB.Find<GolfClub>().Match(t => t.DgvNr == clubId).ExecuteFirstAsync();
        }
        public async Task<bool> VerifyAsMember(int dgv)
        {
            // True as soon as any active club with this DgvNr exists.
            return await DB.Find<GolfClub>().Match(t => t.DgvNr != null && t.DgvNr == dgv && t.IsActive == true).ExecuteAnyAsync();
        }
    } 
}
