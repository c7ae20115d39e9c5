/*
 * Gives a view model a settable link back to its view, mirroring IView.
 */
namespace BrilaLia.Base.Regions;

public interface IViewModelFirst
{
    IView View { get; set; }
}
