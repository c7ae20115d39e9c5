// Stand-in for WPF's ICollectionView (Windows only) in the Linux test run: the members the program calls.
using System.Collections;

namespace System.ComponentModel;

/// <summary>A view over a collection that shows the items its filter lets through.</summary>
public interface ICollectionView : IEnumerable
{
    Predicate<object> Filter { get; set; }

    void Refresh();
}
