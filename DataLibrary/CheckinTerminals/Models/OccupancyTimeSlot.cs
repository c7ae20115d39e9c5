/*
 * Observable 30-minute booking slot that starts at DateTime. Every setter goes through
 * SetProperty, which raises PropertyChanged only when the value actually changes. Two helpers test
 * whether a moment or a time range falls inside the slot.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace DataLibrary.CheckinTerminals.Models
{
    public class OccupancyTimeSlot : ObservableObject
    {
        private string _time;
        private DateTime _dateTime;
        private bool _isAvailable;
        private BookingStatus _status;

        public string Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        public DateTime DateTime
        {
            get => _dateTime;
            set => SetProperty(ref _dateTime, value);
        }

        public bool IsAvailable
        {
            get => _isAvailable;
            set => SetProperty(ref _isAvailable, value);
        }

        public BookingStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public bool IsWithinTimeSlot(DateTime time)
        {
            // Compares time of day only, so the date is ignored; the start is inclusive and the
            // end exclusive. For a 10:00 slot, 10:29 on any date matches, 10:30 does not.
            return time.TimeOfDay >= DateTime.TimeOfDay && time.TimeOfDay < DateTime.AddMinutes(30).TimeOfDay;
        }

        public bool OverlapsWith(DateTime start, DateTime end)
        {
            // Uses full date and time, unlike IsWithinTimeSlot, with a half-open overlap test:
            // 09:00–10:00 against a 10:00 slot does not overlap, but 09:00–10:01 does.
            return DateTime < end && DateTime.AddMinutes(30) > start;
        }
    }
}
