// Stand-in for WPF's CollectionViewSource (Windows only) in the Linux test run: the members the program calls.
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace System.Windows.Data;

public class CollectionViewSource
{
    private static readonly ConditionalWeakTable<object, ICollectionView> Views = new();

    /// <summary>The one view shared by everything that asks for the views of this collection.</summary>
    public static ICollectionView GetDefaultView(object source)
    {
        return Views.GetValue(source, s => new FilteredView((IEnumerable)s));
    }

    /// <summary>Enumerates the source's items that pass the filter, as they are when enumerated.</summary>
    private sealed class FilteredView(IEnumerable source) : ICollectionView
    {
        public Predicate<object> Filter { get; set; }

        public void Refresh()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return source.Cast<object>().Where(item => Filter == null || Filter(item)).GetEnumerator();
        }
    }
}
