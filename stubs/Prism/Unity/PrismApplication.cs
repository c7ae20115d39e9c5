// Stand-in for the Prism library (only the members this program calls).
using System.Windows;
using Prism.Container.Unity;
using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation.Regions;

namespace Prism.Unity;

/// <summary>
/// A WPF application started the Prism way over a Unity container. OnStartup:
/// 1. creates the container (CreateContainerExtension) and hands it to ContainerLocator;
/// 2. registers the framework services: the container itself (IContainerExtension,
///    IContainerProvider, IContainerRegistry), IEventAggregator (created here, on the UI
///    thread, so UIThread subscribers are called on the dispatcher), IRegionManager and
///    IDialogService as singletons, and the module catalog (CreateModuleCatalog);
/// 3. calls RegisterTypes;
/// 4. fills the catalog (its Initialize), creates each module through the container and calls
///    its RegisterTypes;
/// 5. creates the shell (CreateShell), attaches the application's region manager to it,
///    registers its regions and makes it the MainWindow (InitializeShell);
/// 6. calls each module's OnInitialized, then OnInitialized, which shows the shell.
/// </summary>
public abstract class PrismApplication : Application
{
    private IContainerExtension _containerExtension;
    private IModuleCatalog _moduleCatalog;
    private readonly List<IModule> _modules = new();

    /// <summary>The application's container (available from the start of RegisterTypes on).</summary>
    public IContainerProvider Container => _containerExtension;

    /// <summary>Raises Startup, then runs the Prism start sequence.</summary>
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        Initialize();
    }

    /// <summary>The Prism start sequence (see the class summary).</summary>
    protected virtual void Initialize()
    {
        RegionAttachedProperties.EnsureInitialized();

        ContainerLocator.SetContainerExtension(CreateContainerExtension());
        _containerExtension = ContainerLocator.Current;
        _moduleCatalog = CreateModuleCatalog();

        RegisterRequiredTypes(_containerExtension);
        RegisterTypes(_containerExtension);

        RegisterModuleTypes();
        _containerExtension.FinalizeExtension();

        var shell = CreateShell();
        if (shell != null)
        {
            RegionManager.SetRegionManager(shell, _containerExtension.Resolve<IRegionManager>());
            RegionManager.UpdateRegions();
            InitializeShell(shell);
        }

        InitializeModules();
        OnInitialized();
    }

    /// <summary>Creates the container; a Unity container by default.</summary>
    protected virtual IContainerExtension CreateContainerExtension() => new UnityContainerExtension();

    /// <summary>Registers the services every Prism application has.</summary>
    protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterInstance(typeof(IContainerExtension), _containerExtension);
        containerRegistry.RegisterInstance(typeof(IContainerProvider), _containerExtension);
        containerRegistry.RegisterInstance(typeof(IContainerRegistry), _containerExtension);
        containerRegistry.RegisterInstance(typeof(IModuleCatalog), _moduleCatalog);
        containerRegistry.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
        containerRegistry.RegisterSingleton(typeof(IRegionManager), typeof(RegionManager));
        containerRegistry.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
    }

    /// <summary>Registers the application's own types.</summary>
    protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

    /// <summary>Creates the module catalog; an empty one by default.</summary>
    protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

    /// <summary>Creates the main window; null for none.</summary>
    protected abstract Window CreateShell();

    /// <summary>Makes the shell the MainWindow.</summary>
    protected virtual void InitializeShell(Window shell)
    {
        MainWindow = shell;
    }

    /// <summary>Calls OnInitialized of every module.</summary>
    protected virtual void InitializeModules()
    {
        foreach (var module in _modules)
            module.OnInitialized(_containerExtension);
    }

    /// <summary>Shows the MainWindow.</summary>
    protected virtual void OnInitialized()
    {
        MainWindow?.Show();
    }

    private void RegisterModuleTypes()
    {
        _moduleCatalog.Initialize();
        foreach (var info in _moduleCatalog.Modules)
        {
            var type = info is ModuleInfo known ? known.ModuleClass : Type.GetType(info.ModuleType, throwOnError: true)!;
            var module = (IModule)_containerExtension.Resolve(type);
            module.RegisterTypes(_containerExtension);
            _modules.Add(module);
        }
    }
}
