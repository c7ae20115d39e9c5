/*
 * Links a view to its view model through a settable reference.
 */
namespace BrilaLia.Base.Regions;

public interface IView
{
    IViewModelFirst ViewModel { get; set; }
}
