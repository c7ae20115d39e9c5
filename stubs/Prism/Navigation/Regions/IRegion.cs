// Stand-in for the Prism library (only the members this program calls).
using System.Collections.Specialized;

namespace Prism.Navigation.Regions;

/// <summary>
/// A live list of views. Enumerating it walks a copy taken at that moment, so a caller may
/// activate, deactivate or remove views while it iterates (as ViewsHelper.DeactivateActiveViews does).
/// </summary>
public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
{
    /// <summary>True when <paramref name="value"/> is in the list.</summary>
    bool Contains(object value);
}

/// <summary>A named place in the UI that holds views, some of them active (shown).</summary>
public interface IRegion
{
    /// <summary>The region's name, unique within its region manager.</summary>
    string Name { get; }

    /// <summary>All views added to the region.</summary>
    IViewsCollection Views { get; }

    /// <summary>The views currently active (shown).</summary>
    IViewsCollection ActiveViews { get; }

    /// <summary>The region manager that holds this region.</summary>
    IRegionManager RegionManager { get; set; }

    /// <summary>
    /// Adds a view (the program passes no name, and none is kept). With
    /// <paramref name="createRegionManagerScope"/> a new region manager is made for the view and
    /// returned; otherwise the region's own.
    /// </summary>
    IRegionManager Add(object view, string viewName, bool createRegionManagerScope);

    /// <summary>Makes an added view active.</summary>
    void Activate(object view);

    /// <summary>Makes a view inactive; it stays in <see cref="Views"/>.</summary>
    void Deactivate(object view);
}
