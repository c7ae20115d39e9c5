// Stand-in for the Prism library (only the members this program calls).
using System.Collections.Specialized;

namespace Prism.Navigation.Regions;

/// <summary>
/// A region whose views can be active in any number. Holds no UI itself: a region adapter
/// (for WPF, the one behind RegionManager.RegionName) shows the active views.
/// </summary>
public class Region : IRegion
{
    private readonly object _gate = new();
    private readonly ViewsCollection _views = new();
    private readonly ViewsCollection _activeViews = new();
    private string _name;

    /// <summary>A region named <paramref name="name"/>.</summary>
    public Region(string name)
    {
        _name = name;
    }

    /// <inheritdoc />
    public string Name
    {
        get => _name;
    }

    /// <inheritdoc />
    public IViewsCollection Views => _views;

    /// <inheritdoc />
    public IViewsCollection ActiveViews => _activeViews;

    /// <inheritdoc />
    public IRegionManager RegionManager { get; set; }

    /// <inheritdoc />
    public virtual IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
    {
        if (view == null) throw new ArgumentNullException(nameof(view));

        NotifyCollectionChangedEventArgs? added;
        lock (_gate)
        {
            if (_views.Contains(view))
                throw new InvalidOperationException($"The view is already in region '{Name}'.");
            added = _views.AddItem(view);
        }

        IRegionManager manager = RegionManager;
        if (createRegionManagerScope)
        {
            manager = RegionManager?.CreateRegionManager() ?? new RegionManager();
            // Under WPF this attaches the scoped manager to the view, so regions inside it register there.
            RegionHooks.AttachRegionManager?.Invoke(view, manager);
        }

        _views.Raise(added);
        return manager;
    }

    /// <inheritdoc />
    public virtual void Activate(object view)
    {
        if (view == null) throw new ArgumentNullException(nameof(view));
        NotifyCollectionChangedEventArgs? activated;
        lock (_gate)
        {
            if (!_views.Contains(view))
                throw new ArgumentException($"The view is not in region '{Name}'; add it before activating it.", nameof(view));
            activated = _activeViews.AddItem(view);
        }
        _activeViews.Raise(activated);
    }

    /// <inheritdoc />
    public virtual void Deactivate(object view)
    {
        if (view == null) throw new ArgumentNullException(nameof(view));
        NotifyCollectionChangedEventArgs? deactivated;
        lock (_gate)
        {
            deactivated = _activeViews.RemoveItem(view);
        }
        _activeViews.Raise(deactivated);
    }
}

/// <summary>A region with at most one active view: activating a view deactivates the others (as a ContentControl shows one).</summary>
public class SingleActiveRegion : Region
{
    /// <summary>A region named <paramref name="name"/>.</summary>
    public SingleActiveRegion(string name) : base(name)
    {
    }

    /// <inheritdoc />
    public override void Activate(object view)
    {
        if (view == null) throw new ArgumentNullException(nameof(view));
        if (!Views.Contains(view))
            throw new ArgumentException($"The view is not in region '{Name}'; add it before activating it.", nameof(view));
        foreach (var active in ActiveViews)
        {
            if (!ReferenceEquals(active, view)) Deactivate(active);
        }
        base.Activate(view);
    }
}
