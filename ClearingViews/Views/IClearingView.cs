using BrilaLia.Base.Regions;

namespace ClearingViews.Views
{
    /// <summary>
    /// The settlement screen as the view model and the module know it.
    /// </summary>
    public interface IClearingView : IView
    {
    }
}
