/*
 * Keeps its view model in DataContext; SellingViewModel assigns itself here in its constructor,
 * becoming the source of the bindings.
 */
using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SellingCards.Views;

public partial class SellingView : UserControl, ISellingView
{
    public SellingView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (ISellingViewModel)DataContext;
        set => DataContext = value;
    }
}
