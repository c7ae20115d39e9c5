/*
 * Keeps its view model in DataContext and forwards each change of the card-number text box to the
 * view model's TextChangedExecute.
 */
using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace RegisterRound.Views;

public partial class ManualBookView : UserControl, IManualBookView
{
    public ManualBookView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (IManualBookViewModel)DataContext;
        set => DataContext = value;
    }

    /// <summary>
    /// Passes the whole current text on every change, not just the edit; it requires an
    /// IManualBookViewModel DataContext.
    /// </summary>
    private void TxtCardNumber_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        ((IManualBookViewModel)ViewModel).TextChangedExecute(TxtCardNumber.Text);
    }
}
