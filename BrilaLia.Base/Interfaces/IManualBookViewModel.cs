/*
 * Manual booking view model contract with a scoped region manager, a handler for typed card number
 * text, and SetGlobalParameter.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface IManualBookViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    void TextChangedExecute(string cardNumber);

    void SetGlobalParameter();
}
