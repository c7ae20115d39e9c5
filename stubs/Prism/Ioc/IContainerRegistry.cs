// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>Registers services. Every method returns the registry so calls can be chained.</summary>
public interface IContainerRegistry
{
    /// <summary>A new instance on every resolve.</summary>
    IContainerRegistry Register(Type from, Type to);

    /// <summary>A new instance on every resolve, registered under a name.</summary>
    IContainerRegistry Register(Type from, Type to, string name);

    /// <summary>One shared instance, created on the first resolve.</summary>
    IContainerRegistry RegisterSingleton(Type from, Type to);

    /// <summary>The factory runs once, on the first resolve; its result is then shared.</summary>
    IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factoryMethod);

    /// <summary>One instance per container scope.</summary>
    IContainerRegistry RegisterScoped(Type from, Type to);

    /// <summary>Registers an existing object; every resolve returns it.</summary>
    IContainerRegistry RegisterInstance(Type type, object instance);

    /// <summary>Registers an existing object under a name.</summary>
    IContainerRegistry RegisterInstance(Type type, object instance, string name);
}
