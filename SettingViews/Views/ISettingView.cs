/*
 * Declares no members beyond IView, so it asks nothing more of an implementing view.
 */
using BrilaLia.Base.Regions;

namespace SettingViews.Views
{
    public interface ISettingView : IView
    {
    }
}
