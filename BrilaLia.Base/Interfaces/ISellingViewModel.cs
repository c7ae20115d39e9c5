/*
 * Selling view model contract with parameterless sale actions for each card product, a virtual
 * card lookup taking an untyped card number, mandant switching, a mandant label built from an
 * acceptance string, and a CardInserted handler.
 */
using Prism.Navigation.Regions;

namespace BrilaLia.Base.Interfaces;

public interface ISellingViewModel : Regions.IViewModelFirst
{
    IRegionManager ScopedRegionManager { get; set; }

    void SellFenroLinMini();

    void SellFenroLinMaxi();

    void GetVirtualCard(object cardNumber);

    void SellFenroLinFlexi();

    void SellWeltaBexCard();

    string SetMandantLabel(string acceptance);

    void SwitchMandant();

    void CardInserted();
}
