/*
 * Keeps its view model in DataContext; reading ViewModel casts it to
 * ISellingButtonRegionViewModel, throwing for any other non-null type.
 */
using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SellingCards.Views;

public partial class SellingButtonRegionView : UserControl, ISellingButtonRegionView
{
    public SellingButtonRegionView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (ISellingButtonRegionViewModel)DataContext;
        set => DataContext = value;
    }
}
