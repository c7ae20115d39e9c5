/*
 * Keeps its view model in DataContext; reading ViewModel casts it to IRegisterViewModel, throwing
 * for any other non-null type.
 */
using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace RegisterRound.Views;

public partial class RegisterView : UserControl, IRegisterView
{
    public RegisterView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (IRegisterViewModel)DataContext;
        set => DataContext = value;
    }
}
