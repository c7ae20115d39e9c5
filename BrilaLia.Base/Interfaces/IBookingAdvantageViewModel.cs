/*
 * Contract for view models that hold a settable Prism region manager and can show a text message.
 */
using BrilaLia.Base.Regions;


namespace BrilaLia.Base.Interfaces
{
    public interface IBookingAdvantageViewModel : IViewModelFirst
    {
        Prism.Navigation.Regions.IRegionManager ScopedRegionManager { get; set; }
        void ShowMessage(string msg);
    }
}
