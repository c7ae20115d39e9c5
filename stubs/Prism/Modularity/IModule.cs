// Stand-in for the Prism library (only the members this program calls).
using Prism.Ioc;

namespace Prism.Modularity;

/// <summary>A part of the application that registers its own types.</summary>
public interface IModule
{
    /// <summary>Registers the module's types; called at start-up before the shell is created.</summary>
    void RegisterTypes(IContainerRegistry containerRegistry);

    /// <summary>Called once every module has registered its types and the shell exists.</summary>
    void OnInitialized(IContainerProvider containerProvider);
}
