/*
 * Carries a dialog's message, its title and optional timed auto-close settings.
 */
namespace BrilaLia.Base.Attributes;

public class SetDialogEventArg
{
    public string Message { get; set; }
    public string Title { get; set; }

    public bool AutoClose { get; set; }
    public int AutoCloseBySeconds { get; set; } = 0;
}
