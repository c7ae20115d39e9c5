using BrilaLia.Base.Regions;

namespace Start.Views;

/// <summary>
/// The main window, paired with IShellViewModel.
/// </summary>
public interface IShellView : IView
{
}
