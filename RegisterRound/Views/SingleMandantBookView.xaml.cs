/*
 * Keeps its view model in DataContext; SingleMandantBookViewModel assigns itself here in its
 * constructor, becoming the source of the view's bindings.
 */
using System.Windows.Controls;
using BrilaLia.Base.Regions;
using RegisterRound.ViewModels;

namespace RegisterRound.Views;

public partial class SingleMandantBookView : UserControl, ISingleMandantBookView
{
    public SingleMandantBookView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (ISingleMandantBookViewModel)DataContext;
        set => DataContext = value;
    }
}
