// Stand-in for the Prism library (only the members this program calls).
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Navigation.Regions;

/// <summary>
/// Makes a region for a ContentControl: a <see cref="SingleActiveRegion"/> whose active view is
/// the control's Content. A view added while none is active becomes active.
/// </summary>
public static class ContentControlRegionAdapter
{
    /// <summary>Creates the region named <paramref name="regionName"/> for <paramref name="target"/>, which must be a ContentControl.</summary>
    public static IRegion CreateRegion(DependencyObject target, string regionName)
    {
        if (target is not ContentControl control)
            throw new NotSupportedException(
                $"RegionManager.RegionName is supported on a ContentControl only, not on {target?.GetType().FullName}.");

        var region = new SingleActiveRegion(regionName);
        region.ActiveViews.CollectionChanged += (_, _) => ShowActiveView(control, region);
        region.Views.CollectionChanged += (_, e) =>
        {
            if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any() && e.NewItems is { Count: > 0 })
                region.Activate(e.NewItems[0]!);
        };
        return region;
    }

    private static void ShowActiveView(ContentControl control, IRegion region)
    {
        void Show() => control.Content = region.ActiveViews.FirstOrDefault();
        if (control.CheckAccess()) Show();
        else control.Dispatcher.Invoke(Show);
    }
}
