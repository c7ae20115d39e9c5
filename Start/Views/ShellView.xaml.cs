/*
 * Runs the main window. On load it picks a card reader path from the controller's club id, then
 * opens the register view in the main content region and runs the view model's loaded command.
 * Club ids strictly between the two bounds use the MIFARE chain: serial ports flagged as Silicon
 * devices first, then the ACS_READER_NAME reader, then the CHERRY_READER_NAME reader from the
 * smart card manager, registering TerminalService as ITerminalReader along the way. Other club ids
 * search WMI for a matching Plug and Play device. Both paths write a reader name or the driver
 * warning text into ShellViewModel.CardReader, and the register view model shows that warning as a
 * message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism.Container.Unity;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using SmartcardLibrary.SetupAPI;
using Start.ViewModels;
using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using Terminal.Services;

namespace Start.Views;

public partial class ShellView : Window, IShellView
{

    /// <summary>
    /// Exclusive bounds for IsInClubIdRange, so only ids 43001 to 43019 take the MIFARE reader
    /// path.
    /// </summary>
    const int MIN_CLUB_ID = 43000;
    const int MAX_CLUB_ID = 43020;

    private const string DEFAULT_BAUDRATE = "115200";
    /// <summary>
    /// The port name fills {0}, so port COM3 gives the reader name with " COM3" appended, which is
    /// shown and saved as the "Leser" setting.
    /// </summary>
    private const string SILICON_READER_FORMAT = "Silicon CP210x {0}";
    /// <summary>
    /// Must equal an entry from SmartCardManager.GetListReaders exactly, because List.Contains
    /// compares whole strings.
    /// </summary>
    private const string CHERRY_READER_NAME = "Cherry Smartcard Terminal TC 13xx-CL 0";
    private const string ACS_READER_NAME = "ACS ACR122 0";

    private readonly IContainerProvider _containerProvider;
    private readonly IRegionManager _regionManager;
    private readonly IEventAggregator _eventAggregator;
    private INavigationController _controller;
    private readonly string updaterModulePath;
    /// <summary>
    /// Becomes true only after a reader was set up, so a later Loaded event skips the MIFARE search
    /// but retries it after a failure.
    /// </summary>
    private bool _initializedReader = false;

    IContainerExtension CreateContainerExtension()
    {
        return new UnityContainerExtension();
    }

    public ShellView(
        IContainerProvider containerProvider,
        IRegionManager regionManager,
        IEventAggregator eventAggregator)
    {
        _containerProvider = containerProvider;
        _regionManager = regionManager;
        _eventAggregator = eventAggregator;
        InitializeComponent();

        // Runs StartSilent on a separate thread so the constructor returns without waiting for it.
        Thread startSilentThread = new Thread(StartSilent);
        startSilentThread.Start();

        updaterModulePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updater.exe");

        // The handler is marshalled to the UI thread because rdSelling is a WPF control and can
        // only be focused from the dispatcher thread.
        _eventAggregator.GetEvent<GotoEvent>().Subscribe(() =>
        {
            rdSelling.Focus();
        }, ThreadOption.UIThread);
    }

    private async void StartSilent()
    {
    }

    void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
    }

    private void BrilaLiaImage_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // UseShellExecute must be true so the shell opens the link with its default handler
        // instead of trying to start it as an executable.
        var startInfo = new ProcessStartInfo
        {
            FileName = "http://www.vendor.example",
            UseShellExecute = true
        };
        Process.Start(startInfo);
    }

    private void BrilaLiaImage_MouseEnter(object sender, MouseEventArgs e)
    {
        Cursor = Cursors.Hand;
    }

    private void BrilaLiaImage_MouseLeave(object sender, MouseEventArgs e)
    {
        Cursor = Cursors.Arrow;
    }

    private void ShellView_OnStateChanged(object sender, EventArgs e)
    {
        ((ShellViewModel)DataContext).WindowStateChangedCommand.Execute(null);
    }

    private void GripMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws InvalidOperationException unless the left button is down, so the state
        // is checked first.
        if (e.ButtonState == MouseButtonState.Pressed)
            DragMove();
    }

    public IViewModelFirst ViewModel
    {
        // A DataContext that does not implement IShellViewModel makes this getter throw
        // InvalidCastException.
        get => (IShellViewModel)DataContext;
        set => DataContext = value;
    }

    private async Task InitializeCardReaderAsync(ShellViewModel model)
    {
        // Cleared first so a query timeout, which is swallowed below, leaves an empty name that
        // ShellView_OnLoaded replaces with the warning text.
        model.CardReader = string.Empty;

        try
        {
            using (var deviceSearcher = new ManagementObjectSearcher("root\\CIMV2",
                "SELECT DeviceID, Name, Description " +
                "FROM Win32_PnPEntity " +
                "WHERE DeviceID LIKE " + "'%XX44%'"))
            {
                // After 20 seconds the query raises TimeoutException, which the empty catch
                // ignores.
                deviceSearcher.Options.Timeout = TimeSpan.FromSeconds(20);
                // The WMI enumeration runs on a pool thread to keep the UI responsive. The first
                // device with a non-empty name that lacks the excluded phrase (case-insensitive,
                // current culture) wins.
                var readerDevice = await Task.Run(() =>
                    (from device in deviceSearcher.Get().Cast<ManagementObject>()
                    select new{
                        DeviceId = device["DeviceID"]?.ToString(),
                        Name = device["Name"]?.ToString(),
                        Description = device["Description"]?.ToString()}
                    into device
                    where 
                        !string.IsNullOrEmpty(device.Name) &&
                        !device.Name.Contains("unbekannte Smartcard", StringComparison.CurrentCultureIgnoreCase)
                    select device).FirstOrDefault()
                );

                if (readerDevice is not null)
                {
                    model.CardReader = readerDevice.Name ?? string.Empty;
                    Console.WriteLine("SmartCard Reader DeviceID : " + readerDevice.DeviceId);
                    Console.WriteLine("SmartCard Reader Description: " + readerDevice.Description);
                }
                else
                {
                    // No device passed the filter, so the driver warning text takes the place of a
                    // reader name.
                    model.CardReader = "bitte Treiber prüfen";
                }
            }
        }
        catch (TimeoutException)
        {
        }
        catch (ManagementException)
        {
            // A WMI failure gets the same warning text as finding no device.
            model.CardReader = "bitte Treiber prüfen";
        }
    }

    private async void ShellView_OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is not ShellViewModel model)
            return;

        _controller = _containerProvider.Resolve<INavigationController>();
        // Example: club id 43010 takes the MIFARE branch, while 43000 or 43020 fall through to the
        // WMI search.
        if (IsInClubIdRange(_controller.ClubId, MIN_CLUB_ID, MAX_CLUB_ID))
        {
            if (_initializedReader == false)
            {
                _initializedReader = await InitializeReaderMifare();
            }
            
            // If no MIFARE reader was found, TerminalService is registered as the ITerminalReader,
            // so later resolves still get an implementation. The warning text is shown as the
            // reader name.
            if (_initializedReader == false)
            {
                ContainerLocator.Current.Register<ITerminalReader, Terminal.Services.TerminalService>();
                model.CardReader = "bitte Treiber prüfen";
            }
        }
        else
        {
            var sw = new Stopwatch();
            sw.Start();
            await InitializeCardReaderAsync(model);
            // Also covers the timeout case, where InitializeCardReaderAsync left the name empty.
            if (string.IsNullOrWhiteSpace(model.CardReader))
            {
                model.CardReader = "bitte Treiber prüfen";
            }
            sw.Stop();
            Console.WriteLine("Time taken: {0} seconds", sw.Elapsed.TotalSeconds);
           
            sw = null;
        }

        // The controller gets the configuration and the UI thread before the register view model
        // is resolved below.
        _controller.ConfigurationRoot = App.Configuration;
        _controller.MainThread = Dispatcher.Thread;

        try
        {
            var viewModel = _containerProvider.Resolve<IRegisterViewModel>();
            // The warning text contains "TREIBER", so it is passed to ShowMessage. Any reader name
            // containing that word in any case would trigger it too.
            if (model.CardReader.ToUpper().Contains("TREIBER"))
                viewModel.ShowMessage(model.CardReader);

            var region = _regionManager.Regions[KnownRegionNames.MainContentRegion];
            // Earlier views are deactivated so only the register view is active in the region.
            ViewsHelper.DeactivateActiveViews(region);
            // The third argument asks Prism to create a scoped region manager for the view, which
            // is handed to the view model below.
            var scopedRegionManager = region.Add(viewModel.View, null, true);
            region.Activate(viewModel.View);

            viewModel.ScopedRegionManager = scopedRegionManager;
            ((IShellViewModel)ViewModel).IsRegisterChecked = true;
            _controller.StartAction = "RegisterViewModel";
        }
        catch (Exception ex)
        {
            // After this message, execution still continues to the version setup and the loaded
            // command.
            MessageBox.Show("Die Buchungsseite konnte nicht geöffnet werden: " + ex.Message);
        }

        ((IShellViewModel)ViewModel).SetAssemblyVersion();
        model.LoadedCommand.Execute(null);
    }

    #region private methods

    private List<string> GetSiliconPorts()
    {
        List<ComPortInfo> availablePorts = ComPortHelper.GetAvailablePorts();
        return availablePorts
                .Where(p => p.IsSiliconDevice)
                .Select(p => p.Port)
                .ToList();
    }

    /// <summary>
    /// Saves the reader name, baud rate and port under the controller's Kasse before assigning the
    /// terminal to the controller.
    /// </summary>
    private async Task ConfigureSiliconReader(ShellViewModel viewModel, IDataService dataService, ITerminalReader terminal, string port)
    {
        _controller.Port = port;
        viewModel.CardReader = string.Format(SILICON_READER_FORMAT, port);

        await dataService.SaveSetting("Leser", _controller.Kasse, viewModel.CardReader);
        await dataService.SaveSetting("Baudrate", _controller.Kasse, _controller.Baudrate);
        await dataService.SaveSetting("COM-Port", _controller.Kasse, port);
        _controller.TerminalService = terminal;

        ITerminalReader resolvedTerminal = _controller.TerminalService;
        // Appends the port in parentheses to whatever CurrentTerminal already holds, e.g. "X"
        // becomes "X (COM3)".
        resolvedTerminal.CurrentTerminal = $"{resolvedTerminal.CurrentTerminal} ({port})";
    }

    private void InitializeCherryReader(ShellViewModel viewModel)
    {
        ContainerLocator.Current.Register<ITerminalReader, Terminal.Services.TerminalService>();
        // Resolved right after registering, so this instance is the one just registered.
        ITerminalReader cherryTerminal = ContainerLocator.Container.Resolve<ITerminalReader>();
        cherryTerminal.CurrentTerminal = CHERRY_READER_NAME;
        _controller.TerminalService = cherryTerminal;
        viewModel.CardReader = "Cherry TC 13xx-CL 0";
    }

    private async Task InitializeAcsReader(ShellViewModel viewModel, IDataService dataService)
    {
        // Writes a protocol entry noting that no Silicon port worked before falling back to this
        // reader.
        await dataService.SaveProtocol("[ShellView]InitializeReaderMifare", "kein Silicon Leser gefunden");

        viewModel.CardReader = ACS_READER_NAME;
        await dataService.SaveSetting("Leser", _controller.Kasse, viewModel.CardReader);
    }

    private bool IsInClubIdRange(int clubId, int minValue, int maxValue)
    {
        // Strict comparisons exclude both bounds.
        return clubId > minValue && clubId < maxValue;
    }

    private async Task<bool> TryInitializeSiliconReader(ShellViewModel viewModel, IDataService dataService)
    {
        List<string> ports = GetSiliconPorts();
        if (!ports.Any())
            return false;

        // TerminalService is registered and resolved once. The same instance then tries each
        // Silicon port in turn.
        ContainerLocator.Current.Register<ITerminalReader, Terminal.Services.TerminalService>();
        ITerminalReader terminal = ContainerLocator.Container.Resolve<ITerminalReader>();

        foreach (string port in ports)
        {
            // The ports are tried in the order ComPortHelper returned them, and the first one that
            // accepts the controller's baud rate is kept.
            if (terminal.IntializeReader(port, _controller.Baudrate))
            {
                await ConfigureSiliconReader(viewModel, dataService, terminal, port);
                return true;
            }
        }

        return false;
    }

    private async Task<bool> InitializeReaderMifare()
    {
        if (DataContext is not ShellViewModel viewModel)
            return false;

        IDataService dataService = ContainerLocator.Container.Resolve<IDataService>();

        if (await TryInitializeSiliconReader(viewModel, dataService))
            return true;

        // The ACS reader is checked before the Cherry reader, so when both are listed ACS wins.
        List<string> readers = _controller.SmartCardManager.GetListReaders();

        if (readers.Contains(ACS_READER_NAME))
        {
            await InitializeAcsReader(viewModel, dataService);
            
            // TerminalService (its reader is ACS ACR122 0) is registered after the reader name and
            // setting are saved, so resolves made before this point still get the previous
            // registration.
            ContainerLocator.Current.Register<ITerminalReader, Terminal.Services.TerminalService>();
            return true;
        }

        if (readers.Contains(CHERRY_READER_NAME))
        {
            InitializeCherryReader(viewModel);
            // This branch saves no setting, unlike the ACS and Silicon branches.
            return true;
        }

        // With false returned, ShellView_OnLoaded registers TerminalService anyway and shows the
        // warning text.
        return false;
    }
}
#endregion
