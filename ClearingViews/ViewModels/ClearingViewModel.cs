/*
 * Backs the clearing screen by holding the filters the view binds to (mandant, clearing type, MwSt
 * flag and date range) and the station they apply to. The constructor links itself to the view and
 * fills the mandant list with a leading empty entry, which PrintExecute treats as no selection.
 * LoadedExecute loads the station of the current mandant and sets the type to All. PrintExecute
 * checks the selection, reloads the station for the chosen mandant and opens ClearingPrintViewer
 * modally with this view model. CancelExecute swaps the main content region back to the register
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ClearingViews.Views;
using DataLibrary.Pelroro;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation.Regions;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using DataLibrary.Helpers;
using BrilaLia.Base.Utilities;

namespace ClearingViews.ViewModels;

public class ClearingViewModel : ViewModelBase, IClearingViewModel
{
    private bool _warningMessageVisible;
    private bool _isMwSt;
    private DateTime _dateEnd;
    private DateTime _dateStart;
    private readonly IRegionManager _parentManager;
    private readonly INavigationController _navigationController;
    private readonly IDataService _dataService;
    private readonly IContainerProvider _containerProvider;
    private IRegionManager _scopedRegionManager;
    private string _warningMessage;
    private bool _isDropDownOpen;
    private IStation _currentStation;
    private object _selectedItem;
    private ClearingType _abrechnungsType;
    private ICommand _loadedCommand;
    private ICommand _cancelCommand;
    private ICommand _printCommand;
    private List<string> _mandantenSource;


    /// <summary>
    /// Setting View.ViewModel makes this object the view's DataContext. The date range starts at
    /// midnight today and ends at the value EndOfDay returns for today.
    /// </summary>
    public ClearingViewModel(IClearingView view, IRegionManager parentManager
        , INavigationController navigationController, IDataService dataService, IContainerProvider containerProvider)
    {
        _parentManager = parentManager;
        _navigationController = navigationController;
        _dataService = dataService;
        _containerProvider = containerProvider;
        View = view;
        View.ViewModel = this;
        DateStart = DateTime.Now.Date;
        DateEnd = DateTime.Today.EndOfDay();
        InitializeMandanten();
    }

    /// <summary>
    /// Holds the chosen mandant name. PrintExecute and ClearingSchein both compare its ToString
    /// against mandant enum names.
    /// </summary>
    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public List<String> MandantenSource
    {
        get => _mandantenSource;
        set => SetProperty(ref _mandantenSource, value);
    }

    /// <summary>
    /// This is set to All when the view loads, and ClearingSchein passes its Value to the data
    /// service.
    /// </summary>
    public ClearingType AbrechnungsType
    {
        get => _abrechnungsType;
        set => SetProperty(ref _abrechnungsType, value);
    }

    public bool IsMwSt
    {
        get => _isMwSt;
        set => SetProperty(ref _isMwSt, value);
    }

    public ICommand CancelCommand => _cancelCommand = new DelegateCommand(CancelExecute);

    /// <summary>
    /// The command is created once and then reused.
    /// </summary>
    public ICommand PrintCommand => _printCommand ??= new DelegateCommand(PrintExecute);

    public ICommand LoadedCommand => _loadedCommand = new DelegateCommand(LoadedExecute);

    public bool IsDropDownOpen
    {
        get => _isDropDownOpen;
        set => SetProperty(ref _isDropDownOpen, value);
    }

    /// <summary>
    /// Closing the dropdown first means that a valid selection leaves it closed while the print
    /// viewer opens.
    /// </summary>
    private async void PrintExecute()
    {
        IsDropDownOpen = false; //Hiermit wird der MandantenButton deaktiviert wenn ein Mandant ausgeswählt wurde
        //Hiermit wird überprüft ob ein Mandant ausgewählt wurde, falls nicht bekommt man eine Fehlermeldung
        if (SelectedItem == null || SelectedItem.ToString() == "")
        {
            IsDropDownOpen = true;
            // The worker shows the warning, keeps it for 1.5 seconds and then hides it. It does
            // not block this method, which returns right after starting it.
            using (BackgroundWorker bg = new BackgroundWorker())
            {
                bg.DoWork += (s, ee) =>
                {
                    WarningMessage = "Sie haben noch keine Mandantenauswahl getroffen!";
                    WarningMessageVisible = true;
                    System.Threading.Thread.Sleep(1500);
                    WarningMessageVisible = false;
                };
                bg.RunWorkerAsync(); //backgroundWorker wird gestared
            }

            return;
        }

        // The id stays 0 if no mandant name matches the selection.
        int mandant = 0;
        foreach (Tuple<int, MandantType> mandants in _navigationController.MandantenList)
        {
            if (GetMandantenName(mandants.Item2) == SelectedItem.ToString())
            {
                mandant = mandants.Item1;
                break;
            }
        }

        // CurrentStation is refreshed before the viewer opens, because ClearingSchein reads its
        // ClubId when it builds the document.
        CurrentStation = await _dataService.GetStation(_navigationController.ClubId, mandant);
        ClearingPrintViewer clearingPrintViewer = new ClearingPrintViewer(this, _containerProvider);
        clearingPrintViewer.WindowState = WindowState.Maximized;
        // ShowDialog blocks until the print viewer closes.
        clearingPrintViewer.ShowDialog();
    }

    private async void NavigationController_ClubChanged(object sender, EventArgs e)
    {
        CurrentStation =
            await _dataService.GetStation(_navigationController.ClubId,
                int.Parse(_navigationController.Mandant.Acceptance));
    }

    private string GetMandantenName(MandantType mandant)
    {
        return mandant.ToString();
    }

    private void InitializeMandanten()
    {
        List<Tuple<int, MandantType>> list =
            _navigationController.MandantenList;
        // The leading empty string gives the dropdown a blank first choice. The mandant names
        // follow in the order of the navigation controller's list.
        MandantenSource = new List<string>() { "" };
        foreach (Tuple<int, MandantType> data in list)
        {
            MandantenSource.Add(GetMandantenName(data.Item2));
        }
    }

    /// <summary>
    /// Deactivates the views in the main content region and adds the register view with its own
    /// scoped region manager. It then activates that view and gives its view model the scoped
    /// manager.
    /// </summary>
    private void CancelExecute()
    {
        IRegisterViewModel registerViewModel = _containerProvider.Resolve<IRegisterViewModel>();
        IRegion viewRegion = _parentManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(viewRegion);
        IRegionManager scopedManager = viewRegion.Add(registerViewModel.View, null, true);
        viewRegion.Activate(registerViewModel.View);
        registerViewModel.ScopedRegionManager = scopedManager;
    }

    private async void LoadedExecute()
    {
        // Acceptance is parsed as an int mandant id, and a non-numeric value makes int.Parse
        // throw.
        CurrentStation = await _dataService.GetStation(_navigationController.ClubId,
            int.Parse(_navigationController.Mandant.Acceptance));
        AbrechnungsType = ClearingType.All;
    }

    public IStation CurrentStation
    {
        get => _currentStation;
        set => SetProperty(ref _currentStation, value);
    }

    public string WarningMessage
    {
        get => _warningMessage;
        set => SetProperty(ref _warningMessage, value);
    }

    public bool WarningMessageVisible
    {
        get => _warningMessageVisible;
        set => SetProperty(ref _warningMessageVisible, value);
    }

    public DateTime DateEnd
    {
        get => _dateEnd;
        set => SetProperty(ref _dateEnd, value);
    }

    public DateTime DateStart
    {
        get => _dateStart;
        set => SetProperty(ref _dateStart, value);
    }

    public IView View { get; set; }

    public IRegionManager ScopedRegionManager
    {
        get => _scopedRegionManager;
        set => SetProperty(ref _scopedRegionManager, value);
    }
}
