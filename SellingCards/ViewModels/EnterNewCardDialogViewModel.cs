/*
 * Prism dialog view model whose OK and Cancel commands close the dialog through RequestClose; OK
 * passes the parameters built by the overridable Result.
 */
using System.Windows.Input;
using PelroRo.Models;
using Prism.Commands;
using Prism.Dialogs;
using BrilaLia.Base.Regions;

namespace SellingCards.ViewModels;

/// <summary>
/// Takes the buyer of a card; closes with OK and "Customer", or with Cancel.
/// </summary>
public class EnterNewCardDialogViewModel : ViewModelBase, IDialogAware
{
    private ICommand _okCommand;
    private ICommand _cancelCommand;

    public EnterNewCardDialogViewModel()
    {
        Title = "Karte verkaufen";
    }

    public Customer Customer { get; } = new();

    /// <summary>
    /// Both commands are created lazily on first read and then reused, and always execute since no
    /// condition is given.
    /// </summary>
    public ICommand OkCommand => _okCommand ??= new DelegateCommand(() => RequestClose.Invoke(Result(), ButtonResult.OK));

    public ICommand CancelCommand => _cancelCommand ??= new DelegateCommand(() => RequestClose.Invoke(ButtonResult.Cancel));

    public DialogCloseListener RequestClose { get; }

    /// <summary>
    /// Subclasses override this to add their own keys next to "Customer".
    /// </summary>
    protected virtual DialogParameters Result() => new() { { "Customer", Customer } };

    /// <summary>
    /// Always true, so no close request is refused.
    /// </summary>
    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    /// <summary>
    /// Empty and virtual here, so a subclass can read the opening parameters.
    /// </summary>
    public virtual void OnDialogOpened(IDialogParameters parameters)
    {
    }
}
