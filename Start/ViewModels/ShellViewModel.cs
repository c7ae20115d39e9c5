/*
 * Acts as the view model of the application's main window, built on Prism with a WPF shell view.
 * The constructor links the view, initializes the data service for the navigation controller's
 * club, makes the first client entry the active one, sizes the window and subscribes to events
 * that switch the main content region. Each navigation command resolves a view model from the
 * container, deactivates the views in the main content region, adds and activates the new view
 * there and sets its checked flag. A thread-pool timer checks for a software update every ten
 * minutes, and the update command downloads the file to the user's Downloads folder and starts it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using SellingCards.ViewModels;
using Start.Resources;
using Start.Views;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using CheckinLibrary.ViewModels;
using CheckinLibrary.Views;
using CommunityToolkit.Mvvm.Input;
using DataLibrary.Helpers;
using PelroRo.MongoModels;
using MongoDB.Entities;

namespace Start.ViewModels;

#pragma warning disable CS0618

public partial class ShellViewModel : ViewModelBase, IShellViewModel
{
    private readonly IRegionManager _regionManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly INavigationController _navigationController;
    private readonly IContainerProvider _containerProvider;
    private readonly ISmartCardManager _smartCardManager;
    internal readonly IDataService _dataService;
    private string _currentClubId = "";
    private int _kasse = 1;
    private string _eanCode = string.Empty;
    /// <summary>
    /// Shown until SetAssemblyVersion replaces it with the version read from the executing
    /// assembly.
    /// </summary>
    private string _scAssemblyVersion = "  Version 9.8.8";
    private ICommand? _loadedCommand;
    private ICommand? _closeWindowCommand;
    private ICommand? _sellingViewCommand;
    private ICommand? _registerViewCommand;
    private ICommand? _showOnlineAuskunftCommand;
    private ICommand? _statisticViewCommand;
    private ICommand? _clearingViewCommand;
    private ICommand? _mandantenViewCommand;
    private ICommand? _settingViewsCommand;
    private ICommand? _minimizeWindowCommand;
    private ICommand? _maximizeWindowCommand;
    private ICommand? _windowStateChangedCommand;
    private WindowState _windowState = WindowState.Maximized;
    private bool _isRegisterChecked;
    private bool _isSellingChecked;
    private bool _isStatisticChecked;
    private bool _isClearingChecked;
    private bool _isMandantChecked;
    private bool _isSettingChecked;
    private double _height;
    private double _top = 0;
    private double _width;
    private double _left;
    private Visibility _fenroLinVisible = Visibility.Collapsed;
    private Visibility _fenroLinFlexiVisible = Visibility.Collapsed;
    private Visibility _prinoLinVisible = Visibility.Collapsed;
    private Visibility _clubAdvantageVisibility = Visibility.Collapsed;
    /// <summary>
    /// Holds the handle found last in WindowStateChangedExecute; each matching process overwrites
    /// it.
    /// </summary>
    private int _hWnd;
    private string _mandantLabel;
    private double _maxHeight;
    private string _path;
    private string _cardReader;
    private string _updateButtonContent;
    /// <summary>
    /// Kept in a field so the polling timer stays referenced for as long as this view model exists.
    /// </summary>
    private readonly Timer _updateTimer;
    private Visibility _updateAvailable = Visibility.Collapsed;
    private BrilaLia.Base.Classes.RelayCommand? _updateCommand;
    /// <summary>
    /// Passed as nCmdShow to ShowWindow for the other application's windows.
    /// </summary>
    private const int SW_MINIMIZED = 2;
    /// <summary>
    /// Result of the most recent update check; it is null until a check returns a state, and
    /// DownloadFileAsync does nothing while it is null.
    /// </summary>
    private SoftwareState? _softwareState;

    /// <summary>
    /// Platform call into user32's ShowWindow, with the window handle passed as an int.
    /// </summary>
    [DllImport("User32", EntryPoint = "ShowWindow")]
    private static extern int ShowWindow(int hwnd, int nCmdShow);


    /// <summary>
    /// Each command is created on the first get through ??= and cached, so every binding receives
    /// the same instance.
    /// </summary>
    public ICommand LoadedCommand =>
        _loadedCommand ??= new DelegateCommand(LoadedExecute);

    public ICommand CloseWindowCommand =>
        _closeWindowCommand ??= new DelegateCommand(CloseWindowExecute);

    public ICommand SellingViewCommand =>
        _sellingViewCommand ??= new DelegateCommand(SellingViewExecute);

    public ICommand RegisterViewCommand =>
        _registerViewCommand ??= new DelegateCommand(RegisterViewExecute);

    public ICommand ShowOnlineAuskunftCommand =>
        _showOnlineAuskunftCommand ??= new DelegateCommand(ShowOnlineAuskunftExecute);

    public ICommand StatisticViewCommand =>
        _statisticViewCommand ??= new DelegateCommand(StatisticViewExecute);

    public ICommand ClearingViewCommand =>
        _clearingViewCommand ??= new DelegateCommand(ClearingViewExecute);

    public ICommand MandantenViewCommand =>
        _mandantenViewCommand ??= new DelegateCommand(MandantenViewExecute);

    public ICommand SettingViewsCommand =>
        _settingViewsCommand ??= new DelegateCommand(SettingViewsExecute);

    public ICommand MinimizeWindowCommand =>
        _minimizeWindowCommand ??= new DelegateCommand(MinimizeWindowExecute);

    public ICommand MaximizeWindowCommand =>
        _maximizeWindowCommand ??= new DelegateCommand(MaximizeWindowExecute);

    public ICommand WindowStateChangedCommand =>
        _windowStateChangedCommand ??= new DelegateCommand(WindowStateChangedExecute);

    /// <summary>
    /// Wraps DownloadFileAsync, so clicking the update button starts the download-and-launch
    /// sequence.
    /// </summary>
    public BrilaLia.Base.Classes.RelayCommand UpdateCommand =>
        _updateCommand ??= new BrilaLia.Base.Classes.RelayCommand(DownloadFileAsync);

    /// <summary>
    /// The CommunityToolkit source generator turns this method into a ClubAdvantageViewCommand
    /// property, which is why the class is partial.
    /// </summary>
    [RelayCommand]
    private void ClubAdvantageView()
    {
        var viewModel = _containerProvider.Resolve<IBookingAdvantageViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        // Passing true makes Prism create a scoped region manager for the added view; it is handed
        // to the view model so that regions nested inside that view register in their own scope.
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        // Only this flag is set here; the other checked flags keep their values.
        IsClubAdvantageChecked = true;
    }
    
    private bool _isClubAdvantageChecked;
    
    public bool IsClubAdvantageChecked
    {
        get => _isClubAdvantageChecked;
        set => SetProperty(ref _isClubAdvantageChecked, value);
    }

    [RelayCommand]
    private void PlatzView()
    {
        var view = _containerProvider.Resolve<GolfCourseOccupancyView>();
        // Unlike the other views, this view is resolved directly and gets its DataContext set by
        // hand, and the scoped region manager returned by Add is not kept.
        view.DataContext = _containerProvider.Resolve<RegisterRound.ViewModels.TimeSlotManagerViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        region.Add(view, null, true);
        region.Activate(view);
        IsPlatzChecked = true;
    }

    private bool _isPlatzChecked;

    public bool IsPlatzChecked
    {
        get => _isPlatzChecked;
        set => SetProperty(ref _isPlatzChecked, value);
    }
    
    public Visibility ClubAdvantageVisibility
    {
        get => _clubAdvantageVisibility;
        set => SetProperty(ref _clubAdvantageVisibility, value);
    }
    
    public string MandantLabel
    {
        get => _mandantLabel;
        set
        {
            // The visibility logic below runs on every assignment, whether or not SetProperty saw
            // a change.
            SetProperty(ref _mandantLabel, value);
            
            // Set visibility of specific card label regarding MandantenLabel property
            if (string.IsNullOrWhiteSpace(_mandantLabel))
            {
                FenroLinVisible = Visibility.Collapsed;
                FenroLinFlexiVisible = Visibility.Collapsed;
                PrinoLinVisible = Visibility.Collapsed;
            }
            else
            {
                // The test ignores case because it uses ToUpper, and FLEXI is tested before HEIDE.
                // "Flexi Card" shows only the Flexi label, "heide" shows only the Prino label, any
                // other non-blank text shows only the FenroLin label, and a label holding both
                // words counts as Flexi.
                if (_mandantLabel.ToUpper().Contains("FLEXI"))
                {
                    FenroLinVisible = Visibility.Collapsed;
                    FenroLinFlexiVisible = Visibility.Visible;
                    PrinoLinVisible = Visibility.Collapsed;
                }
                else
                {
                    if (_mandantLabel.ToUpper().Contains("HEIDE"))
                    {
                        FenroLinVisible = Visibility.Collapsed;
                        FenroLinFlexiVisible = Visibility.Collapsed;
                        PrinoLinVisible = Visibility.Visible;
                    }
                    else
                    {
                        FenroLinVisible = Visibility.Visible;
                        FenroLinFlexiVisible = Visibility.Collapsed;
                        PrinoLinVisible = Visibility.Collapsed;
                    }
                }
            }
        }
    }

    public string ScAssemblyVersion
    {
        get => _scAssemblyVersion;
        set => SetProperty(ref _scAssemblyVersion, value);
    }

    public void SetAssemblyVersion()
    {
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        ScAssemblyVersion = $"   Version {version!.Major}.{version.Minor}.{version.Build}";
    }

    public double MaxHeight
    {
        get => _maxHeight;
        set => SetProperty(ref _maxHeight, value);
    }

    public string UpdateButtonContent
    {
        get => _updateButtonContent;
        set => SetProperty(ref _updateButtonContent, value);
    }

    /// <summary>
    /// The order of steps matters: the smart card manager goes to the navigation controller first,
    /// and the data service must be initialized for the club before it returns the client list or
    /// writes protocol entries.
    /// </summary>
    public ShellViewModel(IShellView view,
        IRegionManager regionManager,
        IEventAggregator eventAggregator,
        INavigationController navigationController,
        IContainerProvider containerProvider, ISmartCardManager smartCardManager, IDataService dataService)
    {
        View = view;
        View.ViewModel = this;
        _regionManager = regionManager;
        _eventAggregator = eventAggregator;
        _dataService = dataService;
        _navigationController = navigationController;
        _containerProvider = containerProvider;
        _smartCardManager = smartCardManager;
        _navigationController.SmartCardManager = _smartCardManager;

        // Times the span from the event subscriptions through the initial data load and writes the
        // milliseconds to the console.
        var watch = new Stopwatch();
        watch.Start();
        _eventAggregator.GetEvent<CardEjectedEvent>()
            .Subscribe(CardEjected);
        _eventAggregator.GetEvent<SetMandantLabelEvent>()
            .Subscribe(SetMandantLabel,ThreadOption.UIThread);

        _dataService.Initialize(_navigationController.ClubId);

       
        _dataService.SaveProtocol(
            "[ShellViewModel constructor]",
            $"_dataService.Initialize({_navigationController.ClubId})");
        CurrentClubId = _navigationController.ClubId.ToString();
        Kasse = _navigationController.Kasse;
        // The client list comes from the data service and is stored on the navigation controller
        // for the other view models.
        _navigationController.MandantenList = _dataService.GetMandantenList();
        _dataService.SaveProtocol(
            "[ShellViewModel constructor]MandantenList",
            $"Anzahl Mandanten {_navigationController.MandantenList.Count}");
        // Item2 of the first entry becomes the active client, so the list must contain at least
        // one entry or the index access throws.
        _navigationController.Mandant = _navigationController.MandantenList[0].Item2;
        _dataService.SaveProtocol(
            "[ShellViewModel constructor]Mandant",
            $"Aktiver Mandant {_navigationController.Mandant.Name}");

        watch.Stop();
        Console.WriteLine("MillSek." + watch.ElapsedMilliseconds);
        Height = SystemParameters.MaximizedPrimaryScreenHeight - 50;

        var maxWidth = SystemParameters.MaximizedPrimaryScreenWidth - 50;

        // The club advantage button becomes visible only for this one club id; for every other
        // club it keeps its Collapsed default.
        if (_navigationController.ClubId == 3315){
            ClubAdvantageVisibility = Visibility.Visible;
        }
         

        // These handlers change regions and bound properties, so ThreadOption.UIThread runs them
        // on the dispatcher thread.
        _eventAggregator.GetEvent<SellingViewResetEvent>()
            .Subscribe(() => { SellingViewExecute(); }, ThreadOption.UIThread);

        // Gotoevent 
        _eventAggregator.GetEvent<GotoRegisterRoundEvent>()
            .Subscribe(() => { RegisterViewExecute(); }, ThreadOption.UIThread);
        // GotoEvent opens the selling view through SellingViewAutoExecute, which then publishes
        // CardInsertedEvent.
        _eventAggregator.GetEvent<GotoEvent>()
            .Subscribe(() => { SellingViewAutoExecute(); }, ThreadOption.UIThread);

        Top = 0;
        Left = 0;
        // The width is capped at 1280. A 1920-pixel screen gives maxWidth 1870, so Width becomes
        // 1280, while a 1280-pixel screen gives 1230 and Width stays 1230. Height is then fixed at
        // 768, which replaces the value assigned earlier.
        if (maxWidth > 1280){Width = 1280;} else {Width = maxWidth;}
        Height = 768;
        MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;

        // A failed check (e.g. the database not reached) offers no update; the next one runs ten
        // minutes later.
        _updateTimer = new Timer(async _ =>
        {
            try
            {
                await CheckUpdateAvailable();
            }
            catch (Exception)
            {
            }
        });
        // The timer is created without a due time and does not fire until this call. The first
        // check then runs at once on a thread-pool thread and repeats every ten minutes, so
        // property changes are raised from that thread.
        _updateTimer.Change(TimeSpan.Zero, TimeSpan.FromMinutes(10));
    }
    
    public Visibility UpdateAvailable
    {
        get => _updateAvailable;
        set => SetProperty(ref _updateAvailable, value);
    }
    
    /// <summary>
    /// CheckUpdate returns a flag and a software state. The button text comes from the state's
    /// UpdateMessage only when the flag is true and the state is not null; in every other case it
    /// is cleared.
    /// </summary>
    private async Task CheckUpdateAvailable()
    {
        var result = await _dataService.CheckUpdate(_navigationController.ClubId, _navigationController.Kasse);
        UpdateAvailable = result.Item1 ? Visibility.Visible : Visibility.Collapsed;
        _softwareState = result.Item2;
        if (UpdateAvailable == Visibility.Visible && _softwareState != null)
        {
            UpdateButtonContent = _softwareState.UpdateMessage;
        }
        else
        {
            UpdateButtonContent = string.Empty;
        }
    }
    
    /// <summary>
    /// Async void because it is a command handler; every step sits inside the try, so its
    /// exceptions are handled here. The installer is fully downloaded into memory before it is
    /// written to disk.
    /// </summary>
    private async void DownloadFileAsync()
    {
        if (_softwareState != null)
        {
            // Software ist bereits am Downloaden
            UpdateButtonContent = "Download Läuft...";
            try
            {
                _softwareState.IsRunning = true;
                // SaveOnlyAsync writes only the listed properties to the stored document, so other
                // clients see that a download is running before it starts.
                await _softwareState.SaveOnlyAsync(x=> new { x.IsRunning });
                using HttpClient client = new HttpClient();

                // Lade die Datei herunter
                var fileBytes = await client.GetByteArrayAsync(_softwareState.UpdateUrl);

                // Schreibe die Datei im Download-Ordner
                var fileName = System.IO.Path.GetFileName(_softwareState.UpdateUrl);
                // The file keeps the last segment of the URL as its name; a URL ending in
                // /setup.exe is saved as Downloads\setup.exe under the user profile.
                string downloadsPath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    "Downloads",
                    fileName);
                // Replaces any existing file of the same name in the Downloads folder.
                await File.WriteAllBytesAsync(downloadsPath, fileBytes);

                // Download abgeschlossen
                _softwareState.IsRunning = false;
                UpdateButtonContent = "Update wird ausgeführt";
                _softwareState.UpdateMessage = "Update wird ausgeführt";
                _softwareState.IsUpdateAvailable = false;
                _softwareState.UpdateMessage = "Installation abgeschlossen";
                // Persists IsUpdateAvailable false, IsRunning false and the message set last,
                // "Installation abgeschlossen", before the file is started.
                await _softwareState.SaveOnlyAsync(x => new { x.IsUpdateAvailable, x.IsRunning , UpdateMessage = _softwareState.UpdateMessage});

                // Jetzt wird die datei automatisch ausgeführt (Nach Update ist Downlaodbutton verschwunden)
                LaunchDownloadedFile(downloadsPath);
            }
            catch (Exception ex)
            {
                // Any exception from the database save, the download, the file write or the launch
                // lands here; the button shows the failure text and a message box shows the
                // exception message.
                UpdateButtonContent = "Update fehlgeschlagen";
                MessageBox.Show("An error occurred while downloading the file: " + ex.Message, "Download Error");
            }
        }
    }

    /// <summary>
    /// UseShellExecute lets Windows open the path with the handler associated with its file type,
    /// as if the user had double-clicked it.
    /// </summary>
    private static void LaunchDownloadedFile(string downloadsPath)
    {
        // Setup the process start info.
        var startInfo = new ProcessStartInfo(downloadsPath);
        startInfo.UseShellExecute = true;

        // Start the process.
        Process.Start(startInfo);
    }

    private void SetMandantLabel(string label)
    {
        MandantLabel = label;
    }

    /// <summary>
    /// Passes the current club id to the data service's SetUpdate. CloseWindowExecute also calls
    /// this before it asks for confirmation.
    /// </summary>
    private async void LoadedExecute()
    {
        _dataService.SetUpdate(_navigationController.ClubId);
    }

    private void MinimizeWindowExecute()
    {
        ((ShellView)View).WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Switches between Maximized and Normal; a window in any state other than Maximized becomes
    /// Maximized.
    /// </summary>
    private void MaximizeWindowExecute()
    {
        ((ShellView)View).WindowState = ((ShellView)View).WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
    }

    /// <summary>
    /// Reads the bound WindowState property. When the shell is Normal or Maximized, it minimizes
    /// the main window of every process named "Buchungssoftware". An exception ends the loop, skips
    /// the remaining processes and is discarded.
    /// </summary>
    private void WindowStateChangedExecute()
    {
        try
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                case WindowState.Maximized:
                    var processes = Process.GetProcessesByName("Buchungssoftware");
                    foreach (var process in processes)
                    {
                        // MainWindowHandle is zero for a process without a main window; the IntPtr
                        // is cast to int to match the ShowWindow declaration.
                        _hWnd = (int)process.MainWindowHandle;
                        ShowWindow(_hWnd, SW_MINIMIZED);
                        // Releases the Process object once its window has been handled.
                        process.Dispose();
                    }

                    break;
                case WindowState.Minimized:
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    private void CardInserted()
    {
    }

    private void CardEjected()
    {
    }

    /// <summary>
    /// Only a No answer keeps the application running; any other result shuts it down.
    /// </summary>
    private void CloseWindowExecute()
    {
        LoadedExecute();
        var result = _navigationController.ShowMessage(
            "Wollen Sie wirklich die Anwendung beenden?", "",
            MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (result == MessageBoxResult.No) return;
        Application.Current.Shutdown();
    }

    /// <summary>
    /// Records "SellingView" as the start action, swaps the region like the other views, and calls
    /// SwitchMandant only after the selling view is active.
    /// </summary>
    private void SellingViewExecute()
    {
        _navigationController.StartAction = "SellingView";

        var viewModel = _containerProvider.Resolve<ISellingViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsSellingChecked = true;
        IsRegisterChecked = false;
        viewModel.SwitchMandant();
    }

    /// <summary>
    /// Performs the same region swap as SellingViewExecute but leaves StartAction unchanged and
    /// skips SwitchMandant. CardInsertedEvent is published only after the selling view is active,
    /// so its subscribers act on the view that is shown.
    /// </summary>
    public void SellingViewAutoExecute()
    {
        var viewModel = _containerProvider.Resolve<ISellingViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsSellingChecked = true;
        IsRegisterChecked = false;
        // Hier wird die Verarbeitung angeworfen
        _eventAggregator.GetEvent<CardInsertedEvent>().Publish();
    }

    private void RegisterViewExecute()
    {
        _navigationController.StartAction = "RegisterViewModel";
        // OldAcceptance and OldCard are cleared together, but only when OldAcceptance holds text.
        if (!string.IsNullOrWhiteSpace(_navigationController.OldAcceptance))
        {
            _navigationController.OldAcceptance = string.Empty;
            _navigationController.OldCard = string.Empty;
        }

        var viewModel = _containerProvider.Resolve<IRegisterViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsRegisterChecked = true;
        // An empty label goes through the MandantLabel setter and hides all three card labels.
        SetMandantLabel(string.Empty);
    }

    /// <summary>
    /// Opens the page with the default shell handler and passes the active client's numeric value
    /// as the argument.
    /// </summary>
    private void ShowOnlineAuskunftExecute()
    {
        var startInfo = new ProcessStartInfo
        {
            FileName = "https://cardservice.example/de/112844-Kartenauskunft-Card-Check",
            Arguments = ((int)_navigationController.Mandant).ToString(),
            UseShellExecute = true
        };

        Process.Start(startInfo);
    }

    private void StatisticViewExecute()
    {
        var viewModel = _containerProvider.Resolve<IStatisticViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsStatisticChecked = true;
    }

    private void ClearingViewExecute()
    {
        var viewModel = _containerProvider.Resolve<IClearingViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsClearingChecked = true;
    }

    private void MandantenViewExecute()
    {
        var viewModel = _containerProvider.Resolve<IMandantenViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsMandantChecked = true;
    }

    private void SettingViewsExecute()
    {
        var viewModel = _containerProvider.Resolve<ISettingViewModel>();
        var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var regionManager = region.Add(viewModel.View, null, true);
        region.Activate(viewModel.View);
        viewModel.ScopedRegionManager = regionManager;
        IsSettingChecked = true;
    }

    /// <summary>
    /// Set in the constructor; the window commands cast it to ShellView, so they need that concrete
    /// view type.
    /// </summary>
    public IView View { get; set; }

    public string CurrentClubId
    {
        get => _currentClubId;
        set => SetProperty(ref _currentClubId, value);
    }

    public int Kasse
    {
        get => _kasse;
        set => SetProperty(ref _kasse, value);
    }

    public string EanCode
    {
        get => _eanCode;
        set => SetProperty(ref _eanCode, value);
    }

    /// <summary>
    /// Bound to the window's state and read by WindowStateChangedExecute to decide whether to
    /// minimize the other application.
    /// </summary>
    public WindowState WindowState
    {
        get => _windowState;
        set => SetProperty(ref _windowState, value);
    }

    public bool IsRegisterChecked
    {
        get => _isRegisterChecked;
        set => SetProperty(ref _isRegisterChecked, value);
    }

    public bool IsSellingChecked
    {
        get => _isSellingChecked;
        set => SetProperty(ref _isSellingChecked, value);
    }

    public bool IsStatisticChecked
    {
        get => _isStatisticChecked;
        set => SetProperty(ref _isStatisticChecked, value);
    }

    public bool IsClearingChecked
    {
        get => _isClearingChecked;
        set => SetProperty(ref _isClearingChecked, value);
    }

    public bool IsMandantChecked
    {
        get => _isMandantChecked;
        set => SetProperty(ref _isMandantChecked, value);
    }

    public bool IsSettingChecked
    {
        get => _isSettingChecked;
        set => SetProperty(ref _isSettingChecked, value);
    }

    public double Height
    {
        get => _height;
        set => SetProperty(ref _height, value);
    }

    public double Top
    {
        get => _top;
        set => SetProperty(ref _top, value);
    }

    public double Width
    {
        get => _width;
        set => SetProperty(ref _width, value);
    }

    public double Left
    {
        get => _left;
        set => SetProperty(ref _left, value);
    }

    public Visibility FenroLinVisible
    {
        get => _fenroLinVisible;
        set => SetProperty(ref _fenroLinVisible, value);
    }

    public Visibility FenroLinFlexiVisible
    {
        get => _fenroLinFlexiVisible;
        set => SetProperty(ref _fenroLinFlexiVisible, value);
    }

    public Visibility PrinoLinVisible
    {
        get => _prinoLinVisible;
        set => SetProperty(ref _prinoLinVisible, value);
    }
    
    public string Path
    {
        get => _path;
        set => SetProperty(ref _path, value);
    }
    
    public string CardReader
    {
        get => _cardReader;
        set => SetProperty(ref _cardReader, value);
    }
}
