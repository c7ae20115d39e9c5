/*
 * Settings view model contract that exposes only a settable scoped region manager.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface ISettingViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }
}
