// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Dialogs;

/// <summary>What a closed dialog hands back.</summary>
public interface IDialogResult
{
    /// <summary>The values the dialog passes back.</summary>
    IDialogParameters Parameters { get; }

    /// <summary>How the dialog was closed.</summary>
    ButtonResult Result { get; }
}

/// <summary>What a closed dialog hands back.</summary>
public class DialogResult : IDialogResult
{
    /// <summary>A result of <see cref="ButtonResult.None"/> without values.</summary>
    public DialogResult() : this(ButtonResult.None)
    {
    }

    /// <summary>A result without values.</summary>
    public DialogResult(ButtonResult result) : this(result, null)
    {
    }

    /// <summary>A result with values.</summary>
    public DialogResult(ButtonResult result, IDialogParameters? parameters)
    {
        Result = result;
        Parameters = parameters ?? new DialogParameters();
    }

    /// <inheritdoc />
    public IDialogParameters Parameters { get; }

    /// <inheritdoc />
    public ButtonResult Result { get; }
}
