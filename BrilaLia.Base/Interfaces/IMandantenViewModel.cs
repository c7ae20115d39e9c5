/*
 * Mandant view model contract with a scoped region manager and a selection handler that takes the
 * mandant as an untyped object.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IMandantenViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    void SelectMandantExecute(object mandant);
}
