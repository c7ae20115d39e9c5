using BrilaLia.Base.Attributes;
using BrilaLia.Base.Interfaces;

namespace RegisterRound.ViewModels;

/// <summary>
/// A message, with the records of the card the parameter names; CloseRequest asks its dialog to
/// close.
/// </summary>
public interface IMessageControlViewModel : IOversightViewModel
{
    DialogMessageParameter? Parameter { get; set; }

    void CloseRequest();
}
