// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Dialogs;

/// <summary>Shows the dialogs registered with RegisterDialog.</summary>
public interface IDialogService
{
    /// <summary>
    /// Shows the dialog registered under <paramref name="name"/> modally; when it closes,
    /// <paramref name="callback"/> receives the result.
    /// </summary>
    void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
}

/// <summary>Shorter forms of <see cref="IDialogService.ShowDialog"/>.</summary>
public static class DialogServiceExtensions
{
    /// <summary>Shows a dialog without callback.</summary>
    public static void ShowDialog(this IDialogService dialogService, string name, IDialogParameters parameters)
        => dialogService.ShowDialog(name, parameters, null);
}
