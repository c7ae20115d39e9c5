// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>Holds the application's container so code without constructor injection can reach it.</summary>
public static class ContainerLocator
{
    private static readonly object Gate = new();
    private static IContainerExtension? _current;

    /// <summary>The application's container, or null before one is set.</summary>
    public static IContainerExtension Current
    {
        get
        {
            lock (Gate)
            {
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
        }
    }
}
