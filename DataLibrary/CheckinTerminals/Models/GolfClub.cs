/*
 * Observable golf club entity: the CommunityToolkit source generator turns each annotated private
 * field into a property that raises change notifications, so bound views see edits. It holds the
 * club's price schedules and its creation and modification timestamps.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MongoDB.Entities;
using System;
using System.Collections.Generic;

namespace DataLibrary.CheckinTerminals.Models
{
    [ObservableObject]
    public partial class GolfClub : Entity, IModifiedOn, ICreatedOn
    {
        [ObservableProperty]
        private int? _dgvNr;

        [ObservableProperty]
        private string _name = string.Empty;

        [ObservableProperty]
        private string _address = string.Empty;

        [ObservableProperty]
        private List<PriceSchedule> _priceSchedules = new();

        [ObservableProperty]
        private bool _isActive = true;

        /// <summary>
        /// Plain auto-properties, so setting these timestamps raises no change notification.
        /// </summary>
        public DateTime ModifiedOn { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
