using BrilaLia.Base.Classes;
using BrilaLia.Base.Regions;

namespace RegisterRound.ViewModels;

/// <summary>
/// Shows the card read last: its number and its status (name, validity, rest rounds, message).
/// </summary>
public interface ICardNumberControlViewModel : IViewModelFirst
{
    string CardNumber { get; set; }

    CardStatusResponse CardStatus { get; set; }
}
