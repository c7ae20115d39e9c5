using BrilaLia.Base.Attributes;
using Prism.Events;

namespace SettingViews.Messages
{
    /// <summary>
    /// Carries a message for the user, such as the completion of a settings save.
    /// </summary>
    public class EnterNewCardEvent : PubSubEvent<DialogMessageParameter>
    {
    }
}
