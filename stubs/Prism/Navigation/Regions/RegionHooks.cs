// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Navigation.Regions;

/// <summary>
/// The two places where the WPF-free region classes need the WPF side. The WPF side
/// (RegionAttachedProperties) fills them in when it is first used; without WPF they stay null
/// and the regions work on their own.
/// </summary>
internal static class RegionHooks
{
    /// <summary>Attaches a (scoped) region manager to a view.</summary>
    internal static Action<object, IRegionManager>? AttachRegionManager;

    /// <summary>Registers the regions declared in XAML that are still waiting for their region manager.</summary>
    internal static Action? UpdateRegions;
}
