// Stand-in for the Prism library (only the members this program calls).
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Prism.Ioc;

namespace Prism.Navigation.Regions;

/// <summary>
/// WPF side of the regions: the RegionName and RegionManager attached properties (registered
/// with owner type RegionManager, so XAML finds them as RegionManager.RegionName) and the
/// creation of regions for the elements that carry a RegionName.
///
/// A RegionName is usually set while a view's InitializeComponent runs, before the view sits in
/// the shell or carries its scoped region manager. So the region is created as soon as a region
/// manager is found on the element or one of its ancestors: right away, on
/// RegionManager.UpdateRegions (which PrismApplication calls after attaching the application's
/// region manager to the shell, and every region lookup calls), or when the element is Loaded.
/// If at Loaded no ancestor carries one, the application's IRegionManager is used.
/// </summary>
internal static class RegionAttachedProperties
{
    internal static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
        "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

    internal static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
        "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

    // The region created for an element, so it is created only once.
    private static readonly DependencyProperty CreatedRegionProperty = DependencyProperty.RegisterAttached(
        "CreatedRegion", typeof(IRegion), typeof(RegionAttachedProperties), new PropertyMetadata(null));

    private static readonly List<WeakReference<DependencyObject>> Pending = new();

    static RegionAttachedProperties()
    {
        RegionHooks.AttachRegionManager = (view, manager) =>
        {
            if (view is DependencyObject element)
                Run(element, () => element.SetValue(RegionManagerProperty, manager));
        };
        RegionHooks.UpdateRegions = UpdatePendingRegions;
    }

    /// <summary>Runs the static constructor, which connects the hooks.</summary>
    internal static void EnsureInitialized()
    {
    }

    internal static void SetRegionName(DependencyObject target, string regionName)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        target.SetValue(RegionNameProperty, regionName);
    }

    internal static string GetRegionName(DependencyObject target)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        return (string)target.GetValue(RegionNameProperty);
    }

    internal static void SetRegionManager(DependencyObject target, IRegionManager value)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        target.SetValue(RegionManagerProperty, value);
    }

    private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
    {
        if (DesignerProperties.GetIsInDesignMode(element)) return;
        if (string.IsNullOrEmpty(e.NewValue as string)) return;
        if (element.GetValue(CreatedRegionProperty) != null) return;

        if (TryCreateRegion(element, useApplicationManager: false)) return;

        lock (Pending) Pending.Add(new WeakReference<DependencyObject>(element));
        if (element is FrameworkElement frameworkElement)
            frameworkElement.Loaded += OnElementLoaded;
    }

    private static void OnElementLoaded(object sender, RoutedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        element.Loaded -= OnElementLoaded;
        RemovePending(element);
        if (element.GetValue(CreatedRegionProperty) == null)
            TryCreateRegion(element, useApplicationManager: true);
    }

    private static void UpdatePendingRegions()
    {
        DependencyObject[] candidates;
        lock (Pending)
        {
            Pending.RemoveAll(w => !w.TryGetTarget(out _));
            candidates = Pending.Select(w => w.TryGetTarget(out var t) ? t : null).Where(t => t != null).ToArray()!;
        }
        foreach (var element in candidates)
        {
            // Elements belong to their dispatcher's thread; a lookup from elsewhere leaves them for later.
            if (!element.CheckAccess()) continue;
            if (element.GetValue(CreatedRegionProperty) != null || TryCreateRegion(element, useApplicationManager: false))
                RemovePending(element);
        }
    }

    private static void RemovePending(DependencyObject element)
    {
        lock (Pending) Pending.RemoveAll(w => !w.TryGetTarget(out var t) || ReferenceEquals(t, element));
    }

    private static bool TryCreateRegion(DependencyObject element, bool useApplicationManager)
    {
        var regionName = GetRegionName(element);
        if (string.IsNullOrEmpty(regionName)) return false;

        var manager = FindRegionManager(element);
        if (manager == null && useApplicationManager)
            manager = ApplicationRegionManager();
        if (manager == null) return false;

        var region = ContentControlRegionAdapter.CreateRegion(element, regionName);
        element.SetValue(CreatedRegionProperty, region);
        manager.Regions.Add(region);
        return true;
    }

    private static IRegionManager? FindRegionManager(DependencyObject element)
    {
        for (var current = element; current != null; current = Parent(current))
        {
            if (current.GetValue(RegionManagerProperty) is IRegionManager manager) return manager;
        }
        return null;
    }

    private static DependencyObject? Parent(DependencyObject element)
    {
        var parent = LogicalTreeHelper.GetParent(element);
        if (parent != null) return parent;
        if (element is Visual or Visual3D) return VisualTreeHelper.GetParent(element);
        return null;
    }

    private static IRegionManager? ApplicationRegionManager()
    {
        var container = ContainerLocator.Container;
        if (container == null) return null;
        try
        {
            return container.Resolve(typeof(IRegionManager)) as IRegionManager;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static void Run(DependencyObject element, Action action)
    {
        if (element.CheckAccess()) action();
        else element.Dispatcher.Invoke(action);
    }
}
