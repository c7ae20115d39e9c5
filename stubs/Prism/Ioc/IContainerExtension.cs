// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>A container that both registers and resolves.</summary>
public interface IContainerExtension : IContainerProvider, IContainerRegistry
{
    /// <summary>Called once all start-up registrations are made.</summary>
    void FinalizeExtension();
}
