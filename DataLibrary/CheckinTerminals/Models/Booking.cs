/*
 * Plain booking model: customer name, start time, duration and status.
 */
namespace DataLibrary.CheckinTerminals.Models;

public class Booking
{
    public string CustomerName { get; set; } = null;
    public DateTime StartTime { get; set; }
    public TimeSpan Duration { get; set; }
    public BookingStatus Status { get; set; }
    
}
