/*
 * A view-model-first view model that carries its own scoped Prism region manager.
 */
using Prism.Navigation.Regions;
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Interfaces
{
    public interface IChangeFenroLinViewModel : IViewModelFirst
    {
        IRegionManager ScopedRegionManager { get; set; }
    }
}
