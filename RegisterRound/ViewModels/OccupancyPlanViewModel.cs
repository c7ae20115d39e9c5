/*
 * Builds the grid for an occupancy plan: sixteen hourly time labels from 06:00 and twenty ranges
 * numbered from one, each with its own booking collection. The constructor fills both once, and
 * both setters go through SetProperty so a bound view is notified when a collection is replaced.
 * AddBooking is exposed to the view as the toolkit-generated AddBookingCommand.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DataLibrary.CheckinTerminals.Models;
using System;
using System.Collections.ObjectModel;
using Range = DataLibrary.CheckinTerminals.Models.Range;

namespace RegisterRound.ViewModels
{
    public partial class OccupancyPlanViewModel : ObservableObject
    {
        public OccupancyPlanViewModel() 
        {
            InitializeTimeSlots();
            InitializeRanges();
        }
        private ObservableCollection<OccupancyTimeSlot> _timeSlots;
        public ObservableCollection<OccupancyTimeSlot> TimeSlots
        {
            get => _timeSlots;
            set => SetProperty(ref _timeSlots, value);
        }

        private ObservableCollection<Range> _ranges;
        public ObservableCollection<Range> Ranges
        {
            get => _ranges;
            set => SetProperty(ref _ranges, value);
        }

        private void InitializeTimeSlots()
        {
            TimeSlots = new ObservableCollection<OccupancyTimeSlot>();
            // Only the "HH:mm" text is kept, so today's date just anchors the hour arithmetic;
            // with i = 15 the last label is 21:00.
            var startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0);

            for (int i = 0; i < 16; i++)
            {
                TimeSlots.Add(new OccupancyTimeSlot
                {
                    Time = startTime.AddHours(i).ToString("HH:mm")
                });
            }
        }

        private void InitializeRanges()
        {
            Ranges = new ObservableCollection<Range>();

            for (int i = 1; i <= 20; i++)
            {
                // Each range gets a separate collection, so a booking added to one range never
                // shows up in another.
                Ranges.Add(new Range
                {
                    Number = i,
                    Bookings = new ObservableCollection<Booking>()
                });
            }
        }

        

        [RelayCommand]
        private void AddBooking(Range range)
        {
        }
    }
}
