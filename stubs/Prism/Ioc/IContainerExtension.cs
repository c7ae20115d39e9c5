// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>A container that both registers and resolves.</summary>
public interface IContainerExtension : IContainerProvider, IContainerRegistry
{
    /// <summary>Called once all start-up registrations are made.</summary>
    void FinalizeExtension();
}

/// <summary>A container extension that exposes the container it wraps.</summary>
public interface IContainerExtension<out TContainer> : IContainerExtension
{
    /// <summary>The wrapped container.</summary>
    TContainer Instance { get; }
}
