/*
 * Carries a dialog message with its timeout, visibility, optional card number and acceptance, and
 * a reopen flag, as a Prism bindable object. Views bound to the message, timeout or visibility get
 * change notifications through SetProperty.
 */
using System.Windows;

namespace BrilaLia.Base.Attributes;

public class DialogMessageParameter(string message, int timeout = 0, Visibility state = Visibility.Visible, bool reopenview = true, int? cardNumber = null, int? acceptance = null) : Prism.Mvvm.BindableBase
{
    private string _dialogMessage = message;

    private int _timeout = timeout;

    public string DialogMessage
    {
        get => _dialogMessage;
        private set => SetProperty(ref _dialogMessage, value);
    }

    public int? CardNumber { get; } = cardNumber;

    public int? Acceptance { get; } = acceptance;

    public int Timeout
    {
        get => _timeout;
        private set => SetProperty(ref _timeout, value);
    }

    private Visibility _state = state;
    public Visibility State
    {
        get => _state;
        set => SetProperty(ref _state, value);
    }

    /// <summary>
    /// DialogMessage, Timeout and ReOpenView have private setters, so outside code can change only
    /// State after construction; CardNumber and Acceptance are read-only.
    /// </summary>
    public bool ReOpenView { get; private set; } = reopenview;
}
