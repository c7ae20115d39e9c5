/*
 * Selling button region view model that is initialized asynchronously from an acceptance string
 * and a club id.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface ISellingButtonRegionViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    Task InitializeAsync(string acceptance, int clubId);
}
