/*
 * Manages time slots for one selected date. Changing SelectedDate replaces TimeSlots with a new
 * collection for that date, so block states on the previous collection are not carried over. The
 * commands change one slot at a time, and TryBookTimeRange blocks a whole range only if the
 * collection reports it free.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DataLibrary.CheckinTerminals.Models;
using System;

namespace RegisterRound.ViewModels
{
    public partial class TimeSlotManagerViewModel : ObservableObject
    {
        private DateTime _selectedDate;
        private TimeSlotCollection _timeSlots;

        public TimeSlotManagerViewModel()
        {
            SelectedDate = DateTime.Today;
            TimeSlots = new TimeSlotCollection(SelectedDate);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                // SetProperty returns false when the same date is assigned again, so the existing
                // slots and their states are kept.
                if (SetProperty(ref _selectedDate, value))
                {
                    TimeSlots = new TimeSlotCollection(value);
                }
            }
        }

        public TimeSlotCollection TimeSlots
        {
            get => _timeSlots;
            set => SetProperty(ref _timeSlots, value);
        }

        [RelayCommand]
        private void BlockTimeSlot(OccupancyTimeSlot slot)
        {
            if (slot != null)
            {
                slot.IsAvailable = false;
                slot.Status = BookingStatus.Blocked;
            }
        }

        [RelayCommand]
        private void ReleaseTimeSlot(OccupancyTimeSlot slot)
        {
            if (slot != null)
            {
                slot.IsAvailable = true;
                slot.Status = BookingStatus.Available;
            }
        }

        public bool TryBookTimeRange(DateTime start, DateTime end)
        {
            var slots = TimeSlots.GetTimeSlotRange(start, end);
            // The check runs before any slot is changed, so a refused range leaves every slot
            // untouched.
            if (!TimeSlots.IsTimeRangeAvailable(start, end))
                return false;

            foreach (var slot in slots)
            {
                slot.IsAvailable = false;
                // Booked slots get the same Blocked status as BlockTimeSlot sets, so
                // ReleaseTimeSlot frees them the same way.
                slot.Status = BookingStatus.Blocked;
            }
            return true;
        }
    }
}
