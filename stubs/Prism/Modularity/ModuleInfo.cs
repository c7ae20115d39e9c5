// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Modularity;

/// <summary>Describes one module of a catalog.</summary>
public interface IModuleInfo
{
    /// <summary>The module's name (its class name unless given).</summary>
    string ModuleName { get; }

    /// <summary>The module class's assembly-qualified name.</summary>
    string ModuleType { get; }
}

/// <summary>Describes one module class.</summary>
public class ModuleInfo : IModuleInfo
{
    /// <summary>Describes <paramref name="moduleClass"/> under <paramref name="moduleName"/>.</summary>
    public ModuleInfo(string moduleName, Type moduleClass)
    {
        ModuleClass = moduleClass ?? throw new ArgumentNullException(nameof(moduleClass));
        if (!typeof(IModule).IsAssignableFrom(moduleClass))
            throw new ArgumentException($"{moduleClass.FullName} does not implement IModule.", nameof(moduleClass));
        ModuleName = moduleName;
        ModuleType = moduleClass.AssemblyQualifiedName!;
    }

    /// <inheritdoc />
    public string ModuleName { get; }

    /// <inheritdoc />
    public string ModuleType { get; }

    /// <summary>The module class itself.</summary>
    public Type ModuleClass { get; }
}
