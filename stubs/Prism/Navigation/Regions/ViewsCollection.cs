// Stand-in for the Prism library (only the members this program calls).
using System.Collections;
using System.Collections.Specialized;

namespace Prism.Navigation.Regions;

/// <summary>The list behind <see cref="IRegion.Views"/> and <see cref="IRegion.ActiveViews"/>.</summary>
internal sealed class ViewsCollection : IViewsCollection
{
    private readonly List<object> _items = new();

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public bool Contains(object value)
    {
        lock (_items) return _items.Contains(value);
    }

    public object[] Snapshot()
    {
        lock (_items) return _items.ToArray();
    }

    // Changes happen under the owning region's lock; the events are raised afterwards by the region.
    internal NotifyCollectionChangedEventArgs? AddItem(object item)
    {
        lock (_items)
        {
            if (_items.Contains(item)) return null;
            _items.Add(item);
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, _items.Count - 1);
        }
    }

    internal NotifyCollectionChangedEventArgs? RemoveItem(object item)
    {
        lock (_items)
        {
            var index = _items.IndexOf(item);
            if (index < 0) return null;
            _items.RemoveAt(index);
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
        }
    }

    internal void Raise(NotifyCollectionChangedEventArgs? args)
    {
        if (args != null) CollectionChanged?.Invoke(this, args);
    }

    public IEnumerator<object> GetEnumerator() => ((IEnumerable<object>)Snapshot()).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
