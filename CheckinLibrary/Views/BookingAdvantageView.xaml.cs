/*
 * Code-behind for the booking-advantage view, whose ViewModel property reads and writes
 * DataContext directly.
 */
using System.Windows;
using CheckinLibrary.ViewModels;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace CheckinLibrary.Views;

/// <summary>
/// Interaction logic for BookingAdvantageView.xaml
/// </summary>
public partial class BookingAdvantageView : IBookingAdvantageView
{
    public BookingAdvantageView()
    {
        InitializeComponent();
    }

    public IViewModelFirst ViewModel
    {
        // A null DataContext returns null, but any other type throws InvalidCastException.
        get => (IBookingAdvantageViewModel)DataContext;
        set => DataContext = value;
    }
}
