using Prism.Dialogs;
using Prism.Events;
using BrilaLia.Base.Attributes;
using BrilaLia.Base.Events;
using BrilaLia.Base.Regions;
using RegisterRound.ViewModels;

namespace RegisterRound.Messages;

/// <summary>
/// Shows the DialogMessageParameter passed as "Message" in the message control (with the card's
/// records when it names a card); the control's OK (CloseMessageControlEvent) closes the dialog.
/// </summary>
public class MessageDialogViewModel : ViewModelBase, IDialogAware
{
    private readonly IEventAggregator _eventAggregator;

    public MessageDialogViewModel(IMessageControlViewModel messageControl, IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
        MessageControl = messageControl;
        Title = "Meldung";
    }

    public IMessageControlViewModel MessageControl { get; }

    public DialogCloseListener RequestClose { get; }

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
        _eventAggregator.GetEvent<CloseMessageControlEvent>().Unsubscribe(Close);
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
        _eventAggregator.GetEvent<CloseMessageControlEvent>().Subscribe(Close);
        MessageControl.Parameter = parameters.GetValue<DialogMessageParameter>("Message");
    }

    private void Close()
    {
        RequestClose.Invoke(ButtonResult.OK);
    }
}
