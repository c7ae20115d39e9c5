/*
 * Code-behind for the data list control, which asks its bound DataListViewModel to update its
 * first entry when loading.
 */
using System.Windows;
using CheckinLibrary.ViewModels;

namespace CheckinLibrary.Views;

/// <summary>
/// Interaction logic for DataListControl.xaml
/// </summary>
public partial class DataListControl
{
    public DataListControl()
    {
        InitializeComponent();
    }

    private void DataListControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        // The pattern match skips the call when DataContext is null or of another type.
        if (DataContext is DataListViewModel viewModel)
        {
            viewModel.UpdateFirstEntry();
        }
    }
}
