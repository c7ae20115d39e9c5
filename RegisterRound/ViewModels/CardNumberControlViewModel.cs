using BrilaLia.Base.Classes;
using BrilaLia.Base.Regions;
using RegisterRound.Views;

namespace RegisterRound.ViewModels;

public class CardNumberControlViewModel : ViewModelBase, ICardNumberControlViewModel
{
    private string _cardNumber;
    private CardStatusResponse _cardStatus;

    /// <summary>
    /// Wires both ways: the view receives this object as its DataContext through ViewModel.
    /// </summary>
    public CardNumberControlViewModel(ICardNumberControlView view)
    {
        View = view;
        View.ViewModel = this;
    }

    public IView View { get; set; }

    public string CardNumber
    {
        get => _cardNumber;
        set => SetProperty(ref _cardNumber, value);
    }

    public CardStatusResponse CardStatus
    {
        get => _cardStatus;
        set => SetProperty(ref _cardStatus, value);
    }
}
