/*
 * A view model that also holds its own optional Prism region manager.
 */
using Prism.Navigation.Regions;
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IStatisticViewModel : IViewModelFirst
{
    IRegionManager? ScopedRegionManager { get; set; }
}
