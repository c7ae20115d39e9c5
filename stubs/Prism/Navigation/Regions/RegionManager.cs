// Stand-in for the Prism library (only the members this program calls).
using System.Windows;

namespace Prism.Navigation.Regions;

/// <summary>
/// Holds named regions. Constructing it and using its instance members touches no WPF type.
/// The static members below are the XAML attached properties RegionName and RegionManager; they
/// hand on to RegionAttachedProperties, where the dependency properties live, so WPF is loaded
/// only when one of them is called (by XAML or by PrismApplication).
/// </summary>
public class RegionManager : IRegionManager
{
    /// <summary>A region manager without regions.</summary>
    public RegionManager()
    {
        Regions = new RegionCollection(this);
    }

    /// <inheritdoc />
    public IRegionCollection Regions { get; }

    /// <inheritdoc />
    public IRegionManager CreateRegionManager() => new RegionManager();

    /// <summary>
    /// Attached property: set on a ContentControl, it registers a region of that name in the
    /// nearest region manager up the element tree (the shell's is the application's), and the
    /// region's active view becomes the control's Content.
    /// </summary>
    public static DependencyProperty RegionNameProperty => RegionAttachedProperties.RegionNameProperty;

    /// <summary>Sets the RegionName attached property.</summary>
    public static void SetRegionName(DependencyObject regionTarget, string regionName)
        => RegionAttachedProperties.SetRegionName(regionTarget, regionName);

    /// <summary>Gets the RegionName attached property.</summary>
    public static string GetRegionName(DependencyObject regionTarget)
        => RegionAttachedProperties.GetRegionName(regionTarget);

    /// <summary>Sets the RegionManager attached property: the region manager that regions inside this element register with.</summary>
    public static void SetRegionManager(DependencyObject target, IRegionManager value)
        => RegionAttachedProperties.SetRegionManager(target, value);

    /// <summary>Registers the XAML-declared regions whose region manager can now be found.</summary>
    public static void UpdateRegions() => RegionHooks.UpdateRegions?.Invoke();
}
