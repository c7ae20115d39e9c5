// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Modularity;

/// <summary>The list of modules the application loads.</summary>
public interface IModuleCatalog
{
    /// <summary>The modules, in load order.</summary>
    IEnumerable<IModuleInfo> Modules { get; }

    /// <summary>Fills the catalog (once); the application calls it before reading <see cref="Modules"/>.</summary>
    void Initialize();

    /// <summary>Adds a module.</summary>
    IModuleCatalog AddModule(IModuleInfo moduleInfo);
}

/// <summary>A catalog filled by <see cref="AddModule"/>; subclasses fill it in <see cref="InnerLoad"/>.</summary>
public class ModuleCatalog : IModuleCatalog
{
    private readonly List<IModuleInfo> _modules = new();
    private bool _loaded;

    /// <inheritdoc />
    public IEnumerable<IModuleInfo> Modules
    {
        get
        {
            lock (_modules) return _modules.ToArray();
        }
    }

    /// <inheritdoc />
    public virtual void Initialize()
    {
        if (_loaded) return;
        _loaded = true;
        InnerLoad();
    }

    /// <summary>Fills the catalog; nothing to do in the base class.</summary>
    protected virtual void InnerLoad()
    {
    }

    /// <inheritdoc />
    public virtual IModuleCatalog AddModule(IModuleInfo moduleInfo)
    {
        if (moduleInfo == null) throw new ArgumentNullException(nameof(moduleInfo));
        lock (_modules)
        {
            if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
                throw new InvalidOperationException($"A module named '{moduleInfo.ModuleName}' is already in the catalog.");
            _modules.Add(moduleInfo);
        }
        return this;
    }
}
