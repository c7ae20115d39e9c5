/*
 * Holds the inputs a clearing needs: a clearing type, the selected item, a station, a date range
 * and the IsMwSt flag, together with a scoped Prism region manager.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation.Regions;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Interfaces
{
    public interface IClearingViewModel: IViewModelFirst
    {
        IRegionManager ScopedRegionManager { get; set; }
        ClearingType AbrechnungsType { get; set; }
        object SelectedItem { get; set; }
        IStation CurrentStation { get; set; }
        /// <summary>
        /// Nothing here checks that DateStart is not after DateEnd.
        /// </summary>
        DateTime DateStart { get; set; }
        DateTime DateEnd { get; set; }
        bool IsMwSt { get; set; }
    }
}
