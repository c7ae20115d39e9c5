/*
 * Extension methods on Prism regions that deactivate active views, or activate the first view
 * whose view model matches a type.
 */
using Prism.Navigation.Regions;
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Helpers;

public static class ViewsHelper
{
    /// <summary>
    /// Deactivating removes a view from ActiveViews, so the loop runs over a copy of it.
    /// </summary>
    public static void DeactivateActiveViews(this IRegion region)
    {
        foreach (var view in region.ActiveViews.ToList())
        {
            region.Deactivate(view);
        }
    }

    /// <summary>
    /// Matches the view object itself against T, not its view model, and loops over a copy for the
    /// same reason as above.
    /// </summary>
    public static void DeactivateActiveView<T>(this IRegion region)
    {
        foreach (IView view in region.ActiveViews.ToList())
        {
            if (view is T)
            {
                region.Deactivate(view);
            }
        }
    }

    /// <summary>
    /// Activates only the first matching view in Views and stops there; it returns false when
    /// nothing matches or the region is empty.
    /// </summary>
    public static bool TryActivateViewModel<T>(this IRegion region)
    {
        foreach (IView view in region.Views)
        {
            if (view.ViewModel is T)
            {
                region.Activate(view);

                return true;
            }
        }

        return false;
    }
}
