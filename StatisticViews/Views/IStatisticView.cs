using BrilaLia.Base.Regions;

namespace StatisticViews.Views
{
    /// <summary>
    /// The statistics screen as the view model and the module know it.
    /// </summary>
    public interface IStatisticView : IView
    {
    }
}
