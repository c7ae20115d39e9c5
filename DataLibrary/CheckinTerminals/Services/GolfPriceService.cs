/*
 * Looks up golf clubs and their prices in MongoDB and builds fixed discount objects. Club create,
 * update, delete and lookup go through the static DB and entity save helpers, while GetPrice
 * queries the collection handed in through the constructor. GetPrice narrows a club's nested
 * pricing step by step: the active schedule for the date, the entry for the weekday, the time slot
 * for the time of day, then the price for the round type. It throws as soon as a level has no
 * match. GetClubNameAsync reads a separate Club type by its Dgv number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using MongoDB.Driver;
using MongoDB.Entities;


namespace DataLibrary.CheckinTerminals.Services
{
    public class GolfPriceService
    {
        private readonly IMongoCollection<GolfClub> _golfClubs;

        public GolfPriceService(IMongoDatabase database)
        {
            _golfClubs = database.GetCollection<GolfClub>("GolfClub");
        }

        public async Task<GolfClub> CreateClubAsync(GolfClub club)
        {
            await club.SaveAsync();
            return club;
        }

        public async Task<bool> UpdateClubAsync(GolfClub club)
        {
            var result = await club.SavePreservingAsync();
            // Reports success only when the driver counts a modified document, so saving unchanged
            // values returns false.
            return result.ModifiedCount > 0;
        }

        public async Task<GolfClub> GetClubByIdAsync(string clubId)
        {
            return await DB.Find<GolfClub>()
                .MatchID(clubId)
                .ExecuteSingleAsync();
        }

        public async Task<List<GolfClub>> GetAllActiveClubsAsync()
        {
            return await DB.Find<GolfClub>()
                .Match(t => t.IsActive == true)
                .ExecuteAsync();
        }


        public async Task<decimal> GetPrice(string clubId, DateTime playTime, RoundType roundType, List<DiscountType> applicableDiscounts = null)
        {
            var club = await _golfClubs
                .Find(c => c.ID == clubId && c.IsActive)
                .FirstOrDefaultAsync();
                
            if (club == null)
                throw new ArgumentException("Golf club not found");

            // ValidFrom and ValidTo are both inclusive and are compared with the full play time,
            // so a ValidTo at midnight excludes later tee times that day. If schedules overlap,
            // the first one in stored order wins.
            var activeSchedule = club.PriceSchedules.FirstOrDefault(ps => 
                ps.IsActive && 
                ps.ValidFrom <= playTime && 
                ps.ValidTo >= playTime);

            if (activeSchedule == null)
                throw new InvalidOperationException("No active price schedule found for the specified date");

            var daySchedule = activeSchedule.DailySchedules.FirstOrDefault(ds => ds.DayOfWeek == playTime.DayOfWeek);
            if (daySchedule == null)
                throw new InvalidOperationException("No schedule found for the specified day");

            // Start is inclusive and end is exclusive: with slots 08:00–12:00 and 12:00–16:00, a
            // 12:00 start is priced from the second slot.
            var timeSlot = daySchedule.TimeSlots.FirstOrDefault(ts => 
                ts.StartTime <= playTime.TimeOfDay && 
                ts.EndTime > playTime.TimeOfDay);

            if (timeSlot == null)
                throw new InvalidOperationException("No time slot found for the specified time");

            var roundPrice = timeSlot.RoundPrices.FirstOrDefault(rp => rp.RoundType == roundType);
            if (roundPrice == null)
                throw new InvalidOperationException("No price found for the specified round type");

            return roundPrice.Price;
        }

        public Discount CreateSeniorDiscount(int roundType)
        {
            return new Discount
            {
                Name = "Seniorenrabatt",
                Type = DiscountType.Senior,
                Price = roundType == 9 ? 0.00m : 25.00m
            };
        }

        public Discount CreateYouthStudentDiscount(DayOfWeek dayOfWeek)
        {
            return new Discount
            {
                Name = "Jugendliche/Studenten",
                Type = DiscountType.Student,
                Price = dayOfWeek switch
                {
                    DayOfWeek.Saturday or DayOfWeek.Sunday => 30m,
                    _ => 35m
                }
            };
        }

        public async Task Delete(GolfClub item)
        {
            await item.DeleteAsync();
        }

        public async Task Save(GolfClub item)
        {
            await item.SaveAsync();
        }

        public async Task<string> GetClubNameAsync(int dgv)
        {
            var club = await DB.Find<Club>().Match(t => t.Dgv == dgv).ExecuteSingleAsync();
            // An unknown Dgv number yields an empty string rather than null.
            if (club == null)
                return string.Empty;
            return club.ClubName;
        }
    }

  
}
