/*
 * Starts the WPF desktop program on Prism with a Unity container. OnStartup shows a splash screen,
 * reads appsettings.json, optionally opens the club's MongoDB connection, and then hands over to
 * Prism's bootstrapping, which calls RegisterTypes and CreateShell. RegisterTypes fills the
 * container with services, view models, views, card types and dialogs, and sets up the navigation
 * controller from the club settings. The navigation controller's club id then decides whether a
 * terminal reader is registered. Startup and shell errors are shown in a message box and end the
 * program with exit code 1.
 */
using CheckinLibrary.ViewModels;
using CheckinLibrary.Views;
using CommunityToolkit.Mvvm.Messaging;
using ConverterLibrary.Converters;
using DataLibrary.CheckinTerminals.Services;
using DataLibrary.Pelroro;
using PelroRo.Models;
using PelroRo.Services;
using Microsoft.Extensions.Configuration;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Driver;
using MongoDB.Entities;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using RegisterRound.Messages;
using RegisterRound.ViewModels;
using RegisterRound.Views;
using SellingCards.ViewModels;
using SellingCards.Views;
using SettingViews.Messages;
using SettingViews.ViewModels;
using SettingViews.Views;
using SmartcardLibrary.Manager;
using Start.Controllers;
using Start.ViewModels;
using Start.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using BrilaLia.Base.Interfaces;
using Terminal.Services;
using Data = PelroRo.Models.Data;
using PrinoLin = CardPrinoLin.CardObject.PrinoLin;
using DataListViewModel = CheckinLibrary.ViewModels.DataListViewModel;
using CardPrinoLin.CardObject;
using CardFenroLin.CardObject;
using CardFenroLinFlexi.CardObject;
using MandantenViews.ViewModels;
using MandantenViews.Views;
using BrilaLia.Base.Regions;


namespace Start;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : PrismApplication
{
    /// <summary>
    /// Built once, the first time the App type is used, from the working directory. A missing
    /// appsettings.json throws. Environment variables are added after the JSON file, so a variable
    /// with the same key overrides the file's value.
    /// </summary>
    public static IConfigurationRoot Configuration { get; } = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
            .AddEnvironmentVariables()
            .Build();

    #region GolfAPIKey

    private const string GolfApiKey = "<golf-api-key>";
    #endregion

    /// <summary>
    /// Inclusive bounds of the club ids that get a terminal reader in RegisterTerminalReader.
    /// </summary>
    private const int MIN_CLUB_ID = 43000;
    private const int MAX_CLUB_ID = 43020;

    #region MongoDB Config
    /// <summary>
    /// Used for the server address in InitializeMongoDB and quoted in its error message.
    /// </summary>
    private const int MONGO_PORT = 27017;
    private const string DATABASE_NAME = "ordersystem";
    #endregion

    private const string DEBUG_KEY = "DEBUG";

    /// <summary>
    /// Set by InitializeNavigation and read by RegisterTerminalReader, so both must run in that
    /// order.
    /// </summary>
    private INavigationController _navigationController;
    // Read Mongo setting from configuration file

    protected override async void OnStartup(StartupEventArgs e)
    {
        var splashScreen = ShowSplashScreen();

        try
        {
            // A value of 0 skips the database step; any other number, such as 1, opens the
            // connection.
            var mongoEnabled = GetMongoConfiguration();

            if (mongoEnabled != 0)
            {
                // The connection is awaited before base.OnStartup, so it is ready before types are
                // registered and the shell is created. A missing or non-numeric Club:Dgvnr makes
                // int.Parse throw, and the catch below handles it.
                await InitializeDatabaseConnections(int.Parse(Configuration["Club:Dgvnr"]));
            }

            // Exceptions from RegisterTypes and CreateShell raised inside Prism's startup also
            // land in the catch below.
            base.OnStartup(e);
            await CloseSplashScreen(splashScreen);

        }
        catch (Exception ex)
        {
            HandleStartupError(ex);
        }
    }

    private async Task InitializeDatabaseConnections(int clubId = 0)
    {
        // MongoDB Init
        var conn = DatabaseController.GetTemplateConnectionString(clubId);
        // Sets up the MongoDB.Entities default connection, using the database name and connection
        // string chosen for this club.
        await DB.InitAsync(conn.Database, MongoClientSettings.FromConnectionString(conn.ConnectionString));
    }

    private SplashScreen ShowSplashScreen()
    {
        SplashScreen splashScreen = new SplashScreen("/Images/BrilaLia-Start.png");
        // Passing false keeps the splash open until CloseSplashScreen closes it, rather than when
        // the app finishes loading.
        splashScreen.Show(false);
        return splashScreen;
    }

    private int GetMongoConfiguration()
    {
        // Same parse rules as Club:Dgvnr: a missing key or non-numeric text throws and aborts
        // startup.
        return int.Parse(Configuration["Club:MongoDb"]);
    }

    private async Task InitializeMongoDB()
    {
        // Connects to Mongo:Host on the fixed port and authenticates against the admin database,
        // with 30-second connect and server-selection timeouts.
        var settings = new MongoClientSettings
        {
            ConnectTimeout = TimeSpan.FromSeconds(30),
            Server = new MongoServerAddress(Configuration["Mongo:Host"], MONGO_PORT),
            AllowInsecureTls = false,
            LoadBalanced = false,
            RetryWrites = true,
            ServerSelectionTimeout = TimeSpan.FromMilliseconds(30000),
            Credential = MongoCredential.CreateCredential("admin", "<db-user>", "<db-password>"),
        };

        try
        {
            await DB.InitAsync(DATABASE_NAME, settings);
            RegisterMongoConventions();
        }
        catch (Exception ex)
        {
            // Any failure from initialisation or convention registration is rethrown with the port
            // in the message, and the original is kept as the inner exception.
            throw new Exception($"Fehler beim Verbindungsaufbau zum Lizenzserver Port: {MONGO_PORT}", ex);
        }
    }

    private void RegisterMongoConventions()
    {
        // Makes the Mongo driver store enum values as their names instead of numbers. The filter t
        // => true applies this to every type.
        var pack = new ConventionPack
                {
                    new EnumRepresentationConvention(BsonType.String)
                };
        // Removing the old pack first keeps a single pack under the name "Enumeration" when this
        // runs more than once.
        ConventionRegistry.Remove("Enumeration");
        ConventionRegistry.Register("Enumeration", pack, t => true);
    }

    private async Task CloseSplashScreen(SplashScreen splashScreen)
    {

        // Fades the splash out over one second instead of closing it at once.
        splashScreen.Close(TimeSpan.FromSeconds(1));
    }

    /// <summary>
    /// Without its settings or databases the program cannot work, so it ends after the message.
    /// </summary>
    private void HandleStartupError(Exception ex)
    {
        // Only the message is shown here, while CreateShell also shows the stack trace.
        MessageBox.Show("Fehler beim Anwendungsstart: " + ex.Message);
        Shutdown(1);
    }

    /// <summary>
    /// Passed to the navigation controller during RegisterTypes, so it only has an effect if it is
    /// set before Prism's startup runs.
    /// </summary>
    public bool DebugSoftware { get; set; }

    [STAThread]
    protected override Window CreateShell()
    {

        try
        {
            #region Shell
            // The shell view model is a singleton, so this is the same instance every later
            // resolve returns.
            var shellViewModel = this.Container.Resolve<IShellViewModel>();
            // Throws if the view model's View is not a ShellView; the catch then ends the program.
            var shellView = (ShellView)shellViewModel.View;

            #endregion

            // Prism uses the returned window as the program's main window.
            return shellView;
        }

        catch (Exception ex)
        {

            MessageBox.Show(ex.Message + "\n" + ex.StackTrace);

            // No main window to show, so the program ends.
            Shutdown(1);
            return null;
        }
    }
    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Order matters: InitializeNavigation must run before RegisterTerminalReader, which reads
        // the club id it sets.
        RegisterInfrastructureServices(containerRegistry);
        RegisterViewModels(containerRegistry);
        RegisterViews(containerRegistry);
        RegisterDialogs(containerRegistry);
        InitializeNavigation(containerRegistry);
        RegisterTerminalReader(containerRegistry);
    }

    private void RegisterInfrastructureServices(IContainerRegistry containerRegistry)
    {
        // Singletons share one instance for the whole run; the plain Register calls below create a
        // new instance on each resolve.
        containerRegistry.RegisterSingleton<INavigationController, NavigationController>();
        containerRegistry.RegisterSingleton<IDataService, DataService>();
        containerRegistry.RegisterSingleton<IWebApi, WebApi>();
        containerRegistry.RegisterSingleton<ISmartCardManager, SmartCardManager>();
        containerRegistry.Register<IData, Data>();
        containerRegistry.Register<IGolfer, Golfer>();
        containerRegistry.Register<IMandantStyleConverter, MandantStyleConverter>();
        // The factory runs lazily on first resolve, reading ConnectionStrings:Mongo and opening
        // the named database. Every later consumer gets that same database object.
        containerRegistry.RegisterSingleton<IMongoDatabase>(sp =>
        {
            var client = new MongoClient(Configuration.GetConnectionString("Mongo"));
            return client.GetDatabase("zenroto");
        });
    
        containerRegistry.RegisterScoped<GolfPriceService>();
    }

    private void RegisterViewModels(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<IShellViewModel, ShellViewModel>();
        containerRegistry.Register<IMessageControlViewModel, MessageControlViewModel>();
        containerRegistry.Register<IMandantenViewModel, MandantenViewModel>();
        containerRegistry.Register<ISingleMandantViewModel, SingleMandantViewModel>();
        containerRegistry.Register<ISingleMandantBookViewModel, SingleMandantBookViewModel>();
        containerRegistry.Register<IRegisterViewModel, RegisterViewModel>();
        containerRegistry.Register<IBookingAdvantageViewModel, BookingAdvantageViewModel>();
        containerRegistry.Register<IManualBookViewModel, ManualBookViewModel>();
        containerRegistry.Register<ISellingViewModel, SellingViewModel>();
        containerRegistry.Register<ISellingButtonRegionViewModel, SellingButtonRegionViewModel>();
        containerRegistry.Register<ISettingViewModel, SettingViewModel>();
        containerRegistry.Register<ICardNumberControlViewModel, CardNumberControlViewModel>();
        // A second interface is mapped to the same concrete class; because the mapping is
        // transient, each interface gets its own instance.
        containerRegistry.Register<IMandatViewModel, MandantenViewModel>();
        containerRegistry.Register<ISingleMandatViewModel, SingleMandantViewModel>();
        containerRegistry.Register<DataListViewModel>();

    }

    private void RegisterViews(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<IShellView, ShellView>();
        containerRegistry.Register<IMessageControlView, MessageControlView>();
        containerRegistry.Register<IMandantenView, MandantenView>();
        containerRegistry.Register<ISingleMandantView, SingleMandantView>();
        containerRegistry.Register<ISingleMandantBookView, SingleMandantBookView>();
        containerRegistry.Register<IRegisterView, RegisterView>();
        containerRegistry.Register<IBookingAdvantageView, BookingAdvantageView>();
        containerRegistry.Register<IManualBookView, ManualBookView>();
        containerRegistry.Register<ISellingView, SellingView>();
        containerRegistry.Register<ISellingButtonRegionView, SellingButtonRegionView>();
        containerRegistry.Register<ISettingView, SettingView>();
        containerRegistry.Register<ICardNumberControlView, CardNumberControlView>();
        // Mirrors the view model mapping above, so the second interfaces resolve to the same
        // concrete views.
        containerRegistry.Register<IMandatView, MandantenView>();
        containerRegistry.Register<ISingleMandatView, SingleMandantView>();
        RegisterCardTypes(containerRegistry);
    }
    private void RegisterCardTypes(IContainerRegistry containerRegistry)
    {
        // Named registrations of one interface. A card type is resolved by its key, for example
        // "KüstenCard Flexi" yields FenroLinFlexi.
        containerRegistry.Register<ICardMetaData, PrinoLin>(nameof(PrinoLin));
        containerRegistry.Register<ICardMetaData, FenroLin>("KüstenCard");
        containerRegistry.Register<ICardMetaData, FenroLinFlexi>("KüstenCard Flexi");
    }
    private void RegisterDialogs(IContainerRegistry containerRegistry)
    {
        // The string keys are the names used to open these dialogs through Prism's dialog service.
        containerRegistry.RegisterDialog<EnterNewCardDialog, EnterNewCardDialogViewModel>("EnterNewCard");
        containerRegistry.RegisterDialog<EnterNewFlexiDialog, EnterNewFlexiDialogViewModel>("EnterNewFlexi");
        containerRegistry.RegisterDialog<ChooseRoundDialog, ChooseRoundDialogViewModel>("ChooseRound");
        containerRegistry.RegisterDialog<MessageDialog, MessageDialogViewModel>("MessageDialog");
    }

    private void InitializeNavigation(IContainerRegistry containerRegistry)
    {
        // Resolves the navigation controller while types are still being registered, which works
        // because it was registered as a singleton in RegisterInfrastructureServices. Its settings
        // come from the Club section and are parsed with int.Parse, so bad values throw.
        _navigationController = this.Container.Resolve<INavigationController>();
        _navigationController.Initialize(
            int.Parse(Configuration["Club:Dgvnr"]),
            int.Parse(Configuration["Club:Kasse"]),
            Configuration["Club:Baudrate"],
            DebugSoftware);
    }

    private void RegisterTerminalReader(IContainerRegistry containerRegistry)
    {
        // Example: club id 43005 lies within 43000–43020 and registers TerminalService. 42999 or
        // 43021 registers nothing, so resolving ITerminalReader would fail.
        if (_navigationController.ClubId >= MIN_CLUB_ID && _navigationController.ClubId <= MAX_CLUB_ID)
        {
            containerRegistry.Register<ITerminalReader, Terminal.Services.TerminalService>();
        }
    }
    protected override IModuleCatalog CreateModuleCatalog()
    {
        // Prism loads module assemblies from the working directory, the same base path the
        // configuration is read from.
        return new DirectoryModuleCatalog() { ModulePath = @".\" };
    }



}
