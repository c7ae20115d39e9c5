using BrilaLia.Base.Regions;

namespace MandantenViews.Views
{
    public interface IMandantenView : IView
    {
    }

    /// <summary>
    /// App.cs registers the mandate picker under this name; MandantenView is that view.
    /// </summary>
    public interface IMandatView : IView
    {
    }
}
