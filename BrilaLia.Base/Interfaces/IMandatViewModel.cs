/*
 * Has the same members as IMandantenViewModel: a scoped region manager and SelectMandantExecute
 * taking an untyped object.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IMandatViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    void SelectMandantExecute(object mandant);
}
