/*
 * Keeps its view model in DataContext; reading ViewModel casts DataContext to
 * ICardNumberControlViewModel, which throws for any other non-null type.
 */
using System.Windows.Controls;
using BrilaLia.Base.Regions;
using RegisterRound.ViewModels;

namespace RegisterRound.Views;

public partial class CardNumberControlView : UserControl, ICardNumberControlView
{
    public CardNumberControlView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (ICardNumberControlViewModel)DataContext;
        set => DataContext = value;
    }
}
