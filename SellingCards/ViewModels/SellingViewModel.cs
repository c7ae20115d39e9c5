using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using SellingCards.Views;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SellingCards.ViewModels;

/// <summary>
/// The selling screen: shows the sale buttons of the card programme, and sells the card read (or
/// the virtual card given) by the button pressed to the customer entered in the dialog.
/// </summary>
public class SellingViewModel : ViewModelBase, ISellingViewModel
{
    private readonly IRegionManager _parentRegionManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IDataService _dataService;
    private readonly INavigationController _navigationController;
    private readonly IDialogService _dialogService;
    private IRegionManager _scopedRegionManager;
    private MetaTag _metaTag;
    private bool _canSell;
    private bool _virtualCard;
    private string _cardNumber;
    private string _mandantLabel;
    private string _message;
    private string _pin;

    public SellingViewModel(ISellingView view, ISellingButtonRegionViewModel buttonRegion, IRegionManager parentRegionManager,
        IEventAggregator eventAggregator, IDataService dataService, INavigationController navigationController,
        IDialogService dialogService)
    {
        _parentRegionManager = parentRegionManager;
        _eventAggregator = eventAggregator;
        _dataService = dataService;
        _navigationController = navigationController;
        _dialogService = dialogService;
        ButtonRegion = buttonRegion;
        View = view;
        View.ViewModel = this;

        _eventAggregator.GetEvent<CardInsertedEvent>().Subscribe(CardInserted, ThreadOption.UIThread);
        _eventAggregator.GetEvent<CardAttachedEvent>().Subscribe(CardInserted, ThreadOption.UIThread);
        _eventAggregator.GetEvent<SellMandantCardEvent>().Subscribe(SellMandantCard, ThreadOption.UIThread);
    }

    public IView View { get; set; }

    public ISellingButtonRegionViewModel ButtonRegion { get; }

    public IRegionManager ScopedRegionManager
    {
        get => _scopedRegionManager;
        set => SetProperty(ref _scopedRegionManager, value);
    }

    public string CardNumber
    {
        get => _cardNumber;
        set => SetProperty(ref _cardNumber, value);
    }

    public string MandantLabel
    {
        get => _mandantLabel;
        set => SetProperty(ref _mandantLabel, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public string Pin
    {
        get => _pin;
        set => SetProperty(ref _pin, value);
    }

    /// <summary>The buyer entered in the dialog.</summary>
    public ICustomer Customer { get; set; }

    /// <summary>The rounds entered for a virtual Flexi card.</summary>
    public int Rounds { get; set; }

    /// <summary>
    /// Shows the buttons and label of the current card programme, waiting for a card.
    /// </summary>
    public async void SwitchMandant()
    {
        var acceptance = _navigationController.Mandant.Acceptance;
        SetMandantLabel(acceptance);
        Message = "Bitte Karte einlegen";
        await ButtonRegion.InitializeAsync(acceptance, _navigationController.ClubId);
    }

    /// <summary>
    /// Reads the card in the reader; screens the user left stay in the region, so only the shown
    /// one reads it.
    /// </summary>
    public async void CardInserted()
    {
        if (!IsShown) return;
        try
        {
            // Without a reader set on the controller, the one registered in the container reads.
            var reader = _navigationController.TerminalService ?? ContainerLocator.Container.Resolve<ITerminalReader>();
            var card = reader.GetCardMetaData();
            card.ClubId = _navigationController.ClubId;
            await ShowCard(card);
        }
        catch (Exception ex)
        {
            Message = "Karte konnte nicht gelesen werden: " + ex.Message;
        }
    }

    /// <summary>
    /// Takes a card without a chip, by its number, under the current card programme.
    /// </summary>
    public async void GetVirtualCard(object cardNumber)
    {
        await ShowCard(new CardMetaData
        {
            Acceptance = _navigationController.Mandant.Acceptance,
            CardNumber = cardNumber.ToString(),
            ClubId = _navigationController.ClubId
        }, true);
    }

    /// <summary>
    /// Shows the card with the buttons of its programme; only a card not sold yet can be sold.
    /// </summary>
    public async Task ShowCard(CardMetaData card, bool virtualCard = false)
    {
        _virtualCard = virtualCard;
        CardNumber = card.CardNumber;
        Pin = string.Empty;
        SetMandantLabel(card.Acceptance);
        await ButtonRegion.InitializeAsync(card.Acceptance, card.ClubId);
        var status = await _dataService.GetCardMetaData(card, true);
        _canSell = !status.ExistSoldData;
        Message = _canSell ? "Bitte Kartentyp wählen" : "Karte ist bereits verkauft";
    }

    /// <summary>
    /// Names the card programme of the acceptance and hands the name to the shell.
    /// </summary>
    public string SetMandantLabel(string acceptance)
    {
        MandantLabel = MandantType.FromAcceptance(acceptance)?.Name ?? string.Empty;
        _eventAggregator.GetEvent<SetMandantLabelEvent>().Publish(MandantLabel);
        return MandantLabel;
    }

    /// <summary>
    /// A sale button was pressed: the customer (for Flexi also the rounds) is entered, then the
    /// card is sold by the button's programme.
    /// </summary>
    private void SellMandantCard(MetaTag tag)
    {
        if (!IsShown || !_canSell) return;
        _metaTag = tag;
        var parameters = new DialogParameters { { "MaxRounds", tag.MaxRounds } };
        _dialogService.ShowDialog(tag.Acceptance == 23701003 ? "EnterNewFlexi" : "EnterNewCard", parameters, result =>
        {
            // A cancelled entry returns the selling screen to its initial state.
            if (result.Result != ButtonResult.OK)
            {
                _eventAggregator.GetEvent<SellingViewResetEvent>().Publish();
                return;
            }
            Customer = result.Parameters.GetValue<ICustomer>("Customer");
            Rounds = result.Parameters.GetValue<int>("Rounds");
            switch (tag.Acceptance)
            {
                case 23701002 when tag.MaxRounds == 3:
                    SellFenroLinMini();
                    break;
                case 23701002:
                    SellFenroLinMaxi();
                    break;
                case 23701003:
                    SellFenroLinFlexi();
                    break;
                case 21379010:
                    SellWeltaBexCard();
                    break;
                case 43636301:
                    SellGardeVexCard();
                    break;
            }
        });
    }

    public void SellFenroLinMini() => ShowSale(_dataService.SellFenroLinMini(CardNumber, Customer), 23701002);

    public void SellFenroLinMaxi() => ShowSale(_dataService.SellFenroLinMaxi(CardNumber, Customer), 23701002);

    /// <summary>
    /// A card with a chip gets its stock record rewritten; a virtual card gets the rounds entered.
    /// </summary>
    public void SellFenroLinFlexi() => ShowSale(_virtualCard
        ? _dataService.SellFenroLinFlexi(CardNumber, Customer, Rounds, Rounds)
        : _dataService.SellFenroLinFlexi(CardNumber, Customer), 23701003);

    public void SellWeltaBexCard() => ShowSale(_dataService.SellWeltaBexCard(CardNumber, Customer), 21379010);

    public void SellGardeVexCard() =>
        ShowSale(_dataService.SellGardeVexCard(CardNumber, Customer, _metaTag.SellPrice, _metaTag.DiscountedPrice), 43636301);

    /// <summary>
    /// Shows the result and the customer's PIN; a sold card is not sold again. A sale that
    /// failed on the way (a store not reached) shows why.
    /// </summary>
    private async void ShowSale(Task<(bool sold, string text)> sell, int acceptance)
    {
        try
        {
            var sale = await sell;
            _canSell = !sale.sold;
            Message = sale.sold ? $"Karte {CardNumber} verkauft" : sale.text;
            Pin = sale.sold ? _dataService.GetKundenPin(int.Parse(CardNumber), acceptance) : string.Empty;
        }
        catch (Exception ex)
        {
            Message = "Verkauf fehlgeschlagen: " + ex.Message;
        }
    }

    private bool IsShown => _parentRegionManager.Regions[KnownRegionNames.MainContentRegion].ActiveViews.Contains(View);
}
