/*
 * Register view model contract with a commission group container, flags for a started group
 * booking and for enabled booking, and a ShowMessage method taking plain text.
 */
using Prism.Navigation.Regions;
using BrilaLia.Base.Classes;

namespace BrilaLia.Base.Interfaces;

public interface IRegisterViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    CommissionGroupContainer CommissionGroupContainer
    {
        get; set;
    }

    bool GroupBookingStarted
    {
        get;
        set;
    }

    bool BookingEnabled
    {
        get;
        set;
    }

    public void ShowMessage(string msg);
}
