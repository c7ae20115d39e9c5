/*
 * Group booking view model contract that exposes only a settable scoped region manager.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IGroupBookingViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }
}
