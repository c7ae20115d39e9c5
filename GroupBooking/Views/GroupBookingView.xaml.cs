/*
 * Code-behind for the group booking screen: the view model lives in DataContext, and loading the
 * view starts filling the group list.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Navigation.Regions;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace GroupBooking.Views;

/// <summary>
/// Interaction logic for GroupBookingView
/// </summary>
public partial class GroupBookingView : UserControl, IGroupBookingView
{
    public GroupBookingView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel { get => (IGroupBookingViewModel)DataContext; set => DataContext = value; }

    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }

    private void GroupBookingView_OnLoaded(object sender, RoutedEventArgs e)
    {
        var vm = (ViewModels.GroupBookingViewModel)DataContext;
        // Not awaited, so the caption row appears at once and the groups follow when the data
        // calls finish.
        vm.InitializeCommissionGroups();
    }
}
