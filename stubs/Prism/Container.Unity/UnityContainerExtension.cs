// Stand-in for the Prism library (only the members this program calls).
using Prism.Ioc;
using Unity;
using Unity.Lifetime;

namespace Prism.Container.Unity;

/// <summary>
/// The Prism container interfaces handed on to a Unity container: Register is transient,
/// RegisterSingleton is container-controlled, RegisterScoped is hierarchical (one per child
/// container). The extension registers itself as IContainerExtension, IContainerProvider and
/// IContainerRegistry, so constructors can ask for any of them.
/// </summary>
public class UnityContainerExtension : IContainerExtension
{
    /// <summary>Wraps a new Unity container.</summary>
    public UnityContainerExtension() : this(new UnityContainer())
    {
    }

    /// <summary>Wraps the given Unity container.</summary>
    public UnityContainerExtension(IUnityContainer container)
    {
        Instance = container ?? throw new ArgumentNullException(nameof(container));
        RegisterInstance(typeof(IContainerExtension), this);
        RegisterInstance(typeof(IContainerProvider), this);
        RegisterInstance(typeof(IContainerRegistry), this);
    }

    /// <summary>The wrapped Unity container.</summary>
    public IUnityContainer Instance { get; }

    /// <inheritdoc />
    public void FinalizeExtension()
    {
    }

    /// <inheritdoc />
    public IContainerRegistry Register(Type from, Type to)
    {
        Instance.RegisterType(from, to, null, new TransientLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry Register(Type from, Type to, string name)
    {
        Instance.RegisterType(from, to, name, new TransientLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry RegisterSingleton(Type from, Type to)
    {
        Instance.RegisterType(from, to, null, new ContainerControlledLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factoryMethod)
    {
        if (factoryMethod == null) throw new ArgumentNullException(nameof(factoryMethod));
        Instance.RegisterFactory(type, null, (_, _, _) => factoryMethod(this), new ContainerControlledLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry RegisterScoped(Type from, Type to)
    {
        Instance.RegisterType(from, to, null, new HierarchicalLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry RegisterInstance(Type type, object instance)
    {
        Instance.RegisterInstance(type, null, instance, new ContainerControlledLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public IContainerRegistry RegisterInstance(Type type, object instance, string name)
    {
        Instance.RegisterInstance(type, name, instance, new ContainerControlledLifetimeManager());
        return this;
    }

    /// <inheritdoc />
    public object Resolve(Type type) => Instance.Resolve(type, null);

    /// <inheritdoc />
    public object Resolve(Type type, string name) => Instance.Resolve(type, name);
}
