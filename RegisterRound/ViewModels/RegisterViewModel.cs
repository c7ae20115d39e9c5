using System.Windows.Input;
using Prism.Commands;
using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using BrilaLia.Base.Attributes;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using RegisterRound.Views;

namespace RegisterRound.ViewModels;

/// <summary>
/// The register screen: reads the inserted card, shows its status and books 18 ("3") or 9 ("9")
/// holes on it, or on every checked card of a started group booking.
/// </summary>
public class RegisterViewModel : ViewModelBase, IRegisterViewModel
{
    private readonly IRegionManager _parentRegionManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IContainerProvider _containerProvider;
    private readonly IDataService _dataService;
    private readonly INavigationController _navigationController;
    private readonly IDialogService _dialogService;
    private IRegionManager _scopedRegionManager;
    private CommissionGroupContainer _commissionGroupContainer;
    private bool _groupBookingStarted;
    private bool _bookingEnabled;
    private string _message;
    private CardMetaData _card;
    private DelegateCommand _bookCommand;
    private DelegateCommand _changeCardCommand;
    private DelegateCommand _showRecordsCommand;
    private ICommand _manualBookCommand;
    private ICommand _groupBookingCommand;

    public RegisterViewModel(IRegisterView view, ICardNumberControlViewModel cardNumberControl,
        IRegionManager parentRegionManager, IEventAggregator eventAggregator, IContainerProvider containerProvider,
        IDataService dataService, INavigationController navigationController, IDialogService dialogService)
    {
        _parentRegionManager = parentRegionManager;
        _eventAggregator = eventAggregator;
        _containerProvider = containerProvider;
        _dataService = dataService;
        _navigationController = navigationController;
        _dialogService = dialogService;
        CardNumberControl = cardNumberControl;
        View = view;
        View.ViewModel = this;

        _eventAggregator.GetEvent<CardAttachedEvent>().Subscribe(ReadCard, ThreadOption.UIThread);
        _eventAggregator.GetEvent<CardInsertedEvent>().Subscribe(ReadCard, ThreadOption.UIThread);
    }

    public IView View { get; set; }

    public ICardNumberControlViewModel CardNumberControl { get; }

    public IRegionManager ScopedRegionManager
    {
        get => _scopedRegionManager;
        set => SetProperty(ref _scopedRegionManager, value);
    }

    public CommissionGroupContainer CommissionGroupContainer
    {
        get => _commissionGroupContainer;
        set => SetProperty(ref _commissionGroupContainer, value);
    }

    public bool GroupBookingStarted
    {
        get => _groupBookingStarted;
        set => SetProperty(ref _groupBookingStarted, value);
    }

    public bool BookingEnabled
    {
        get => _bookingEnabled;
        set
        {
            SetProperty(ref _bookingEnabled, value);
            BookCommand.RaiseCanExecuteChanged();
        }
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public DelegateCommand BookCommand => _bookCommand ??= new DelegateCommand(BookExecute, () => BookingEnabled);

    public DelegateCommand ChangeCardCommand => _changeCardCommand ??= new DelegateCommand(ChangeCardExecute, () => _card != null);

    public DelegateCommand ShowRecordsCommand => _showRecordsCommand ??= new DelegateCommand(ShowRecordsExecute, () => _card != null);

    public ICommand ManualBookCommand => _manualBookCommand ??= new DelegateCommand(ManualBookExecute);

    public ICommand GroupBookingCommand => _groupBookingCommand ??= new DelegateCommand(GroupBookingExecute);

    public void ShowMessage(string msg)
    {
        Message = msg;
    }

    /// <summary>
    /// Reads the card in the reader. With a card change pending (OldCard), the old card's data
    /// move to this card first.
    /// </summary>
    private async void ReadCard()
    {
        // Register views the user left stay in the region, so only the shown one reads the card.
        if (!_parentRegionManager.Regions[KnownRegionNames.MainContentRegion].ActiveViews.Contains(View)) return;
        try
        {
            // Without a reader set on the controller, the one registered in the container reads.
            var reader = _navigationController.TerminalService ?? _containerProvider.Resolve<ITerminalReader>();
            var card = reader.GetCardMetaData();
            card.ClubId = _navigationController.ClubId;
            if (!string.IsNullOrWhiteSpace(_navigationController.OldCard))
            {
                await _dataService.ChangeCardData(_navigationController.OldCard, card.CardNumber, _navigationController.OldAcceptance);
                _navigationController.OldCard = string.Empty;
                _navigationController.OldAcceptance = string.Empty;
                await ShowCard(card);
                ShowMessage("Karte getauscht");
                return;
            }

            await ShowCard(card);
        }
        catch (Exception ex)
        {
            ShowMessage("Karte konnte nicht gelesen werden: " + ex.Message);
        }
    }

    /// <summary>
    /// Shows the card's status and enables booking when the card allows access. A card read ends a
    /// started group booking.
    /// </summary>
    public async Task ShowCard(CardMetaData card)
    {
        var status = await _dataService.GetCardMetaData(card);
        _card = card;
        GroupBookingStarted = false;
        CommissionGroupContainer = null;
        CardNumberControl.CardNumber = card.CardNumber;
        CardNumberControl.CardStatus = status;
        _eventAggregator.GetEvent<SetMandantLabelEvent>().Publish(MandantType.FromAcceptance(card.Acceptance)?.Name ?? string.Empty);
        ShowMessage(status.Message);
        BookingEnabled = status.IsAccessAllowed;
        ChangeCardCommand.RaiseCanExecuteChanged();
        ShowRecordsCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Asks for 18 or 9 holes; 9 only when the station and the card (or a group booking) allow it.
    /// </summary>
    private void BookExecute()
    {
        var status = CardNumberControl.CardStatus;
        var parameters = new DialogParameters
        {
            { "Is18Allowed", GroupBookingStarted || status.Is18LochRoundsAllowed },
            { "Is9Allowed", _navigationController.Is9RoundsAllowed && (GroupBookingStarted || status.Is9LochRoundsAllowed) }
        };
        _dialogService.ShowDialog("ChooseRound", parameters, async result =>
        {
            if (result.Result != ButtonResult.OK) return;
            try
            {
                await Book(result.Parameters.GetValue<string>("DataType"));
            }
            catch (Exception ex)
            {
                ShowMessage("Buchung fehlgeschlagen: " + ex.Message);
            }
        });
    }

    /// <summary>
    /// Books the round ("3" for 18, "9" for 9 holes) on the card shown, or on each checked card of
    /// the group booking. A card with neither a sale nor a "K" record has to be sold first, so the
    /// shell goes on to the selling screen with it.
    /// </summary>
    public async Task Book(string dataType)
    {
        BookingEnabled = false;
        if (GroupBookingStarted)
        {
            var booked = 0;
            foreach (var group in CommissionGroupContainer.Groups.Where(t => t.IsCustomerChecked))
            {
                if (await _dataService.BookingAccess(group, dataType, group.Name, string.Empty, _navigationController.Mandant))
                    booked++;
            }

            GroupBookingStarted = false;
            CommissionGroupContainer = null;
            ShowMessage($"{booked} Runden gebucht");
            return;
        }

        var status = CardNumberControl.CardStatus;
        if (!await _dataService.BookingAccess(_card.CardNumber, dataType, status.Name, status.FirstName, status.Email,
                int.Parse(_card.Acceptance)))
        {
            ShowMessage("Karte ist nicht verkauft");
            _eventAggregator.GetEvent<GotoEvent>().Publish();
            return;
        }

        await ShowCard(_card);
        ShowMessage(dataType == "9" ? "9 Loch gebucht" : "18 Loch gebucht");
    }

    /// <summary>
    /// Keeps the card shown as the old card; the next card read takes over its data.
    /// </summary>
    private void ChangeCardExecute()
    {
        _navigationController.OldCard = _card.CardNumber;
        _navigationController.OldAcceptance = _card.Acceptance;
        ShowMessage("Bitte die neue Karte einlegen");
    }

    private void ShowRecordsExecute()
    {
        var parameters = new DialogParameters
        {
            { "Message", new DialogMessageParameter($"Buchungen der Karte {_card.CardNumber}",
                cardNumber: int.Parse(_card.CardNumber), acceptance: int.Parse(_card.Acceptance)) }
        };
        _dialogService.ShowDialog("MessageDialog", parameters);
    }

    private void ManualBookExecute()
    {
        var vm = _containerProvider.Resolve<IManualBookViewModel>();
        vm.SetGlobalParameter();
        var region = _parentRegionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var scopedRegionManager = region.Add(vm.View, null, true);
        region.Activate(vm.View);
        vm.ScopedRegionManager = scopedRegionManager;
    }

    private void GroupBookingExecute()
    {
        var vm = _containerProvider.Resolve<IGroupBookingViewModel>();
        var region = _parentRegionManager.Regions[KnownRegionNames.MainContentRegion];
        ViewsHelper.DeactivateActiveViews(region);
        var scopedRegionManager = region.Add(vm.View, null, true);
        region.Activate(vm.View);
        vm.ScopedRegionManager = scopedRegionManager;
    }
}
