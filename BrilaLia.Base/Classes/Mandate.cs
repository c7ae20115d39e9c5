/*
 * A bindable pair of a name and a string acceptance code, with both setters passing through
 * SetProperty from ViewModelBase.
 */
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Classes;

public class Mandate : ViewModelBase
{
    private string _name;

    private string _acceptance;

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public string Acceptance
    {
        get => _acceptance;
        set => SetProperty(ref _acceptance, value);
    }
}
