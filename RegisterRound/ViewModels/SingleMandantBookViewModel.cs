/*
 * Holds the acceptance, name and path of one card programme as bindable properties whose setters
 * raise change notification through SetProperty, and pairs itself with its view on construction.
 */
using BrilaLia.Base.Regions;
using RegisterRound.Views;

namespace RegisterRound.ViewModels;

public class SingleMandantBookViewModel : ViewModelBase, ISingleMandantBookViewModel
{
    private string _acceptance;
    private string _name;
    private string _path;

    public SingleMandantBookViewModel(ISingleMandantBookView view)
    {
        View = view;
        // On SingleMandantBookView this setter becomes the DataContext, so the view's bindings
        // resolve against this instance.
        View.ViewModel = this;
    }

    public IView View { get; set; }

    public string Acceptance
    {
        get => _acceptance;
        set => SetProperty(ref _acceptance, value);
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public string Path
    {
        get => _path;
        set => SetProperty(ref _path, value);
    }
}
