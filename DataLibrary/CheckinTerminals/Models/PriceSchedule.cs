/*
 * Named pricing plan with a validity window from ValidFrom to ValidTo and a list of per-weekday
 * schedules, each with its own time slots; new plans start active.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DataLibrary.CheckinTerminals.Models
{
    public class PriceSchedule
    {
        public ObjectId Id { get; set; }
        public string Name { get; set; } = string.Empty;

        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public List<DailySchedule> DailySchedules { get; set; } = new();

        public bool IsActive { get; set; } = true;
    }
}
