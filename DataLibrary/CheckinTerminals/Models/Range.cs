/*
 * Numbered range whose bookings sit in an observable collection, so views follow additions and
 * removals.
 */
using System.Collections.ObjectModel;

namespace DataLibrary.CheckinTerminals.Models
{
    public class Range
    {
        public int Number { get; set; }
        public ObservableCollection<Booking> Bookings { get; set; }
    }
}
