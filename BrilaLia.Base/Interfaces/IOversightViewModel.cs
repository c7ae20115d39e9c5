/*
 * Oversight view model contract exposing card number and acceptance as ints, plus a filter
 * execution handler.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IOversightViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    void ExecuteFilterExecute();

    int Acceptance { get; set; }

    int CardNumber { get; set; }
}
