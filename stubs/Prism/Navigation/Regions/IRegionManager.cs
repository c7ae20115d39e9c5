// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Navigation.Regions;

/// <summary>Holds named regions.</summary>
public interface IRegionManager
{
    /// <summary>The regions of this manager.</summary>
    IRegionCollection Regions { get; }

    /// <summary>A new, empty region manager (a scope for a view's own regions).</summary>
    IRegionManager CreateRegionManager();
}

/// <summary>The regions of one region manager, by name.</summary>
public interface IRegionCollection
{
    /// <summary>The region named <paramref name="regionName"/>; throws KeyNotFoundException when there is none.</summary>
    IRegion this[string regionName] { get; }

    /// <summary>Adds a region under its <see cref="IRegion.Name"/> and makes this manager its owner.</summary>
    void Add(IRegion region);
}
