// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Dialogs;

/// <summary>
/// A dialog's view model. It declares <c>public DialogCloseListener RequestClose { get; }</c> and
/// calls <c>RequestClose.Invoke(...)</c> to close the dialog; the dialog service fills in that
/// listener when it opens the dialog.
/// </summary>
public interface IDialogAware
{
    /// <summary>The window title (a view model's own public Title property is used when it has one).</summary>
    string Title => string.Empty;

    /// <summary>False keeps the dialog open when it is asked to close.</summary>
    bool CanCloseDialog();

    /// <summary>Called after the dialog window closed.</summary>
    void OnDialogClosed();

    /// <summary>Called when the dialog window has loaded, with the parameters given to ShowDialog.</summary>
    void OnDialogOpened(IDialogParameters parameters);

    /// <summary>Invoke it to close the dialog with a result.</summary>
    DialogCloseListener RequestClose { get; }
}

/// <summary>
/// What a dialog view model invokes to close its dialog. A default (unconnected) listener does
/// nothing; the dialog service connects it while the dialog is open.
/// </summary>
public readonly struct DialogCloseListener
{
    private readonly Action<IDialogResult>? _callback;

    /// <summary>A listener that hands every result to <paramref name="callback"/>.</summary>
    public DialogCloseListener(Action<IDialogResult> callback)
    {
        _callback = callback;
    }

    /// <summary>Closes with <paramref name="result"/>.</summary>
    public void Invoke(ButtonResult result) => Invoke(new DialogResult(result));

    /// <summary>Closes with <paramref name="result"/> and values.</summary>
    public void Invoke(IDialogParameters parameters, ButtonResult result) => Invoke(new DialogResult(result, parameters));

    /// <summary>Closes with <paramref name="result"/>.</summary>
    public void Invoke(IDialogResult result) => _callback?.Invoke(result ?? new DialogResult());

    /// <summary>
    /// Connects every DialogCloseListener field of <paramref name="viewModel"/> (the compiler's
    /// backing field of a get-only RequestClose property included) to <paramref name="callback"/>.
    /// Returns false when the view model has none.
    /// </summary>
    internal static bool Connect(object viewModel, Action<IDialogResult>? callback)
    {
        var listener = callback == null ? default : new DialogCloseListener(callback);
        var connected = false;
        for (var type = viewModel.GetType(); type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                                 System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            {
                if (field.FieldType != typeof(DialogCloseListener)) continue;
                field.SetValue(viewModel, listener);
                connected = true;
            }
        }
        return connected;
    }
}
