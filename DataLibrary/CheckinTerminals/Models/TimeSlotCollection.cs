/*
 * Builds an observable list of half-hour occupancy slots for one day, all starting as available,
 * and answers whether a time range is free. The constructor fills the list, and the range methods
 * then filter it by each slot's DateTime.
 */
using System.Collections.ObjectModel;

namespace DataLibrary.CheckinTerminals.Models;

public class TimeSlotCollection : ObservableCollection<OccupancyTimeSlot>
{
    public TimeSlotCollection(DateTime date)
    {
        InitializeTimeSlots(date);
    }

    private void InitializeTimeSlots(DateTime date)
    {
        // date.Date drops any time part, so slots are the same whatever time the caller passes.
        DateTime start = date.Date.AddHours(6);
        DateTime end = date.Date.AddHours(22);

        // Start is inclusive and end exclusive, so 06:00 to 22:00 gives 32 slots and the last one
        // starts at 21:30.
        for (DateTime current = start; current < end; current = current.AddMinutes(30))
        {
            Add(new OccupancyTimeSlot
            {
                Time = current.ToString("HH:mm"),
                DateTime = current,
                IsAvailable = true,
                Status = BookingStatus.Available
            });
        }
    }

    public IEnumerable<OccupancyTimeSlot> GetTimeSlotRange(DateTime start, DateTime end)
    {
        return this.Where(ts => ts.DateTime >= start && ts.DateTime < end);
    }

    /// <summary>
    /// An empty range gives true, because All over no slots is true.
    /// </summary>
    public bool IsTimeRangeAvailable(DateTime start, DateTime end)
    {
        return GetTimeSlotRange(start, end).All(ts => ts.IsAvailable);
    }
}
