/*
 * Keeps its view model in DataContext; pressing OK asks the view model to close through
 * CloseRequest.
 */
using System.Windows;
using System.Windows.Controls;
using BrilaLia.Base.Regions;
using RegisterRound.ViewModels;

namespace RegisterRound.Views;

public partial class MessageControlView : UserControl, IMessageControlView
{
    public MessageControlView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        get => (IMessageControlViewModel)DataContext;
        set => DataContext = value;
    }

    /// <summary>
    /// Works only while DataContext holds an IMessageControlViewModel; the getter's cast throws
    /// otherwise, and a null DataContext fails here.
    /// </summary>
    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((IMessageControlViewModel)ViewModel).CloseRequest();
    }
}
