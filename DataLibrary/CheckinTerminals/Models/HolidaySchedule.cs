/*
 * Same shape as DailySchedule, a weekday with its time slots, but a separate type implementing
 * ISchedule.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DataLibrary.CheckinTerminals.Models
{
    public class HolidaySchedule : ISchedule
    {
        public ObjectId Id { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public List<TimeSlot> TimeSlots { get; set; } = new();
    }
}
