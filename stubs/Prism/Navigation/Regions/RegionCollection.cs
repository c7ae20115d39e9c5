// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Navigation.Regions;

/// <summary>The regions of one <see cref="RegionManager"/>.</summary>
internal sealed class RegionCollection : IRegionCollection
{
    private readonly IRegionManager _owner;
    private readonly Dictionary<string, IRegion> _regions = new(StringComparer.Ordinal);

    public RegionCollection(IRegionManager owner)
    {
        _owner = owner;
    }

    public IRegion this[string regionName]
    {
        get
        {
            // Regions declared in XAML are registered lazily; give pending ones a chance first.
            RegionManager.UpdateRegions();
            lock (_regions)
            {
                if (regionName != null && _regions.TryGetValue(regionName, out var region)) return region;
            }
            throw new KeyNotFoundException($"The region manager does not contain the region '{regionName}'.");
        }
    }

    public void Add(IRegion region)
    {
        if (region == null) throw new ArgumentNullException(nameof(region));
        if (string.IsNullOrEmpty(region.Name))
            throw new InvalidOperationException("A region needs a name before it is added to a region manager.");
        lock (_regions)
        {
            if (_regions.ContainsKey(region.Name))
                throw new ArgumentException($"A region named '{region.Name}' is already registered with this region manager.", nameof(region));
            _regions.Add(region.Name, region);
        }
        region.RegionManager = _owner;
    }
}
