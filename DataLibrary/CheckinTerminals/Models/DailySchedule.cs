/*
 * Schedule for one weekday, holding the list of time slots that apply on that day.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DataLibrary.CheckinTerminals.Models
{
    public class DailySchedule : ISchedule
    {
        public ObjectId Id { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public List<TimeSlot> TimeSlots { get; set; } = new();
    }
}
