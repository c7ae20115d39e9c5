using Prism.Dialogs;

namespace SellingCards.ViewModels;

/// <summary>
/// Takes the buyer of a Flexi card and its rounds, offered from the button's "MaxRounds"; closes
/// with OK, "Customer" and "Rounds", or with Cancel.
/// </summary>
public class EnterNewFlexiDialogViewModel : EnterNewCardDialogViewModel
{
    private int _rounds;

    public int Rounds
    {
        get => _rounds;
        set => SetProperty(ref _rounds, value);
    }

    protected override DialogParameters Result() => new() { { "Customer", Customer }, { "Rounds", Rounds } };

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        Rounds = parameters.GetValue<int?>("MaxRounds") ?? 0;
    }
}
