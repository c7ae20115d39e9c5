using System.Windows.Input;
using Prism.Commands;
using Prism.Dialogs;
using BrilaLia.Base.Regions;

namespace RegisterRound.Messages;

/// <summary>
/// Asks for 18 or 9 holes; closes with OK and "DataType" "3" (18) or "9" (9), or with Cancel.
/// </summary>
public class ChooseRoundDialogViewModel : ViewModelBase, IDialogAware
{
    private bool _is18Allowed;
    private bool _is9Allowed;
    private ICommand _choose18Command;
    private ICommand _choose9Command;
    private ICommand _cancelCommand;

    public ChooseRoundDialogViewModel()
    {
        Title = "Runde wählen";
    }

    public bool Is18Allowed
    {
        get => _is18Allowed;
        set => SetProperty(ref _is18Allowed, value);
    }

    public bool Is9Allowed
    {
        get => _is9Allowed;
        set => SetProperty(ref _is9Allowed, value);
    }

    /// <summary>
    /// 18 holes travel as "3", not "18"; whoever reads "DataType" must expect that code.
    /// </summary>
    public ICommand Choose18Command => _choose18Command ??= new DelegateCommand(() => Choose("3"));

    public ICommand Choose9Command => _choose9Command ??= new DelegateCommand(() => Choose("9"));

    public ICommand CancelCommand => _cancelCommand ??= new DelegateCommand(() => RequestClose.Invoke(ButtonResult.Cancel));

    /// <summary>
    /// Not set here; Prism's dialog service fills it when the dialog is shown, so the commands only
    /// work inside a shown dialog.
    /// </summary>
    public DialogCloseListener RequestClose { get; }

    private void Choose(string dataType)
    {
        RequestClose.Invoke(new DialogParameters { { "DataType", dataType } }, ButtonResult.OK);
    }

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    /// <summary>
    /// A missing parameter reads as false, which disallows that choice.
    /// </summary>
    public void OnDialogOpened(IDialogParameters parameters)
    {
        Is18Allowed = parameters.GetValue<bool>("Is18Allowed");
        Is9Allowed = parameters.GetValue<bool>("Is9Allowed");
    }
}
