using Prism.Mvvm;

namespace BrilaLia.Base.Regions;

/// <summary>
/// Common base of the view models and bindable rows: change notification through SetProperty,
/// with the Title and IsActive that tiles and rows carry.
/// </summary>
public abstract class ViewModelBase : BindableBase
{
    private string _title;

    private bool _isActive;

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public bool IsActive
    {
        get => _isActive;
        set => SetProperty(ref _isActive, value);
    }
}
