/*
 * Backs the booking-advantage screen. The constructor links the injected view to this view model
 * in both directions, sets the heading text and takes a DataListViewModel from the Prism
 * container. The ObservableProperty fields become change-notifying properties for data binding.
 */
using CheckinLibrary.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Ioc;
using Prism.Navigation.Regions;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace CheckinLibrary.ViewModels;

public partial class BookingAdvantageViewModel : ObservableObject, IBookingAdvantageViewModel
{
    private readonly IRegionManager _regionManagerParent;
    private readonly IDataService _dataService;

    [ObservableProperty]
    private IRegionManager? _scopedRegionManager;

    [ObservableProperty]
    private DataListViewModel _dataListViewModel;


    [ObservableProperty]
    private string? _message;

    public IView View { get; set; }
    


    public BookingAdvantageViewModel(IBookingAdvantageView view,
        IRegionManager regionManagerParent,
        IDataService dataService)
    {
        _regionManagerParent = regionManagerParent;
        _dataService = dataService;
        View = view;
        // Assigning View.ViewModel sets the view's DataContext, so the view's bindings resolve
        // against this object.
        View.ViewModel = this;
        Message = "Clubvorteilsliste";
        // This comes from the global container rather than from a constructor parameter.
        DataListViewModel = ContainerLocator.Container.Resolve<DataListViewModel>();

    }

    public void ShowMessage(string msg) { }

    [RelayCommand]
    private void ShowHelp()
    {
        
    }
}
