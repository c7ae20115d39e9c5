/*
 * A time-of-day slot bounded by StartTime and EndTime as TimeSpans, each carrying its own round
 * prices from an empty list.
 */
using DataLibrary.CheckinTerminals.Enums;
using MongoDB.Bson;

namespace DataLibrary.CheckinTerminals.Models;

public class TimeSlot
{
    public ObjectId Id { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public List<RoundPrice> RoundPrices { get; set; } = new();
}
