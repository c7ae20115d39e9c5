// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>Holds the application's container so code without constructor injection can reach it.</summary>
public static class ContainerLocator
{
    private static readonly object Gate = new();
    private static Func<IContainerExtension>? _factory;
    private static IContainerExtension? _current;

    /// <summary>The application's container, or null before one is set.</summary>
    public static IContainerExtension Current
    {
        get
        {
            lock (Gate)
            {
                if (_current == null && _factory != null)
                {
                    _current = _factory();
                    _factory = null;
                }
                return _current;
            }
        }
    }

    /// <summary>The application's container for resolving, or null before one is set.</summary>
    public static IContainerProvider Container => Current;

    /// <summary>Sets the container, replacing any earlier one.</summary>
    public static void SetContainerExtension(IContainerExtension containerExtension)
    {
        if (containerExtension == null) throw new ArgumentNullException(nameof(containerExtension));
        lock (Gate)
        {
            _current = containerExtension;
            _factory = null;
        }
    }

    /// <summary>Sets a factory that creates the container on first use, replacing any earlier container.</summary>
    public static void SetContainerExtension(Func<IContainerExtension> factory)
    {
        if (factory == null) throw new ArgumentNullException(nameof(factory));
        lock (Gate)
        {
            _current = null;
            _factory = factory;
        }
    }

    /// <summary>Forgets the container, so a new one can be set (tests).</summary>
    public static void ResetContainer()
    {
        lock (Gate)
        {
            _current = null;
            _factory = null;
        }
    }
}
