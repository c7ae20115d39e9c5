/*
 * Holds a selected price schedule, exposed through the toolkit-generated, change-notifying
 * SelectedPriceSchedule property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace RegisterRound.ViewModels
{
    public partial class PriceScheduleViewModel : ObservableObject
    {
        [ObservableProperty]
        private Array _selectedPriceSchedule;

        public PriceScheduleViewModel()
        {
            
        }
    }
}
