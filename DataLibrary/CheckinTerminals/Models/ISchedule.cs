/*
 * Contract for a weekday schedule, identified by a MongoDB ObjectId and holding its time slots.
 */
using MongoDB.Bson;

namespace DataLibrary.CheckinTerminals.Models;

public interface ISchedule
{
    ObjectId Id { get; set; }
    DayOfWeek DayOfWeek { get; set; }
    List<TimeSlot> TimeSlots { get; set; }
}
