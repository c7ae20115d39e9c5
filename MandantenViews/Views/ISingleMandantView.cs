using BrilaLia.Base.Regions;

namespace MandantenViews.Views
{
    public interface ISingleMandantView : IView
    {
    }

    /// <summary>
    /// App.cs registers the mandate tile under this name; SingleMandantView is that view.
    /// </summary>
    public interface ISingleMandatView : IView
    {
    }
}
