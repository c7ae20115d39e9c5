/*
 * Booking states for a slot; Available comes first, so it is the default value.
 */
namespace DataLibrary.CheckinTerminals.Models;

public enum BookingStatus
{
    Available,
    Reserved,
    Occupied,
    Completed,
    Blocked
}
