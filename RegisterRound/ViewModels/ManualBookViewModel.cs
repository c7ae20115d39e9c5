using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using RegisterRound.Views;

namespace RegisterRound.ViewModels;

/// <summary>
/// Books 18 ("3") or 9 ("9") holes on a typed card number of the chosen card programme.
/// </summary>
public class ManualBookViewModel : ViewModelBase, IManualBookViewModel
{
    private readonly IContainerProvider _containerProvider;
    private readonly IDataService _dataService;
    private readonly INavigationController _navigationController;
    private readonly IEventAggregator _eventAggregator;
    private IRegionManager _scopedRegionManager;
    private string _cardNumber;
    private string _lastName;
    private string _firstName;
    private DateTime _selectedDate;
    private bool _is9RoundsAllowed;
    private string _message;
    private ObservableCollection<ISingleMandantBookViewModel> _mandantList;
    private ISingleMandantBookViewModel _selectedMandant;
    private ICommand _book18Command;
    private ICommand _book9Command;
    private ICommand _cancelCommand;

    public ManualBookViewModel(IManualBookView view, IContainerProvider containerProvider, IDataService dataService,
        INavigationController navigationController, IEventAggregator eventAggregator)
    {
        _containerProvider = containerProvider;
        _dataService = dataService;
        _navigationController = navigationController;
        _eventAggregator = eventAggregator;
        View = view;
        View.ViewModel = this;
    }

    public IView View { get; set; }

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

    public string LastName
    {
        get => _lastName;
        set => SetProperty(ref _lastName, value);
    }

    public string FirstName
    {
        get => _firstName;
        set => SetProperty(ref _firstName, value);
    }

    public DateTime SelectedDate
    {
        get => _selectedDate;
        set => SetProperty(ref _selectedDate, value);
    }

    public bool Is9RoundsAllowed
    {
        get => _is9RoundsAllowed;
        set => SetProperty(ref _is9RoundsAllowed, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public ObservableCollection<ISingleMandantBookViewModel> MandantList
    {
        get => _mandantList;
        set => SetProperty(ref _mandantList, value);
    }

    public ISingleMandantBookViewModel SelectedMandant
    {
        get => _selectedMandant;
        set => SetProperty(ref _selectedMandant, value);
    }

    public ICommand Book18Command => _book18Command ??= new DelegateCommand(async () => await Book("3"));

    public ICommand Book9Command => _book9Command ??= new DelegateCommand(async () => await Book("9"));

    public ICommand CancelCommand => _cancelCommand ??= new DelegateCommand(CancelExecute);

    /// <summary>
    /// The view hands on the typed card number.
    /// </summary>
    public void TextChangedExecute(string cardNumber)
    {
        CardNumber = cardNumber;
    }

    /// <summary>
    /// Takes the station's settings (9-hole rounds, club) and lists the club's card programmes,
    /// the current one chosen.
    /// </summary>
    public async void SetGlobalParameter()
    {
        // The booking date resets to today every time this runs.
        SelectedDate = DateTime.Today;
        Is9RoundsAllowed = _navigationController.Is9RoundsAllowed;
        var mandates = await _dataService.GetMandates(_navigationController.ClubId);
        // A fresh collection replaces the old one, so calling this again lists no programme twice.
        MandantList = new ObservableCollection<ISingleMandantBookViewModel>();
        foreach (var mandate in mandates)
        {
            var singleMandant = _containerProvider.Resolve<ISingleMandantBookViewModel>();
            singleMandant.Acceptance = mandate.Acceptance;
            singleMandant.Name = mandate.Name;
            singleMandant.Path = mandate.Title;
            MandantList.Add(singleMandant);
        }

        // Preselects the station's programme by Acceptance. If none matches, the first is chosen;
        // an empty list leaves it null.
        SelectedMandant = MandantList.FirstOrDefault(t => t.Acceptance == _navigationController.Mandant.Acceptance)
                          ?? MandantList.FirstOrDefault();
    }

    private async Task Book(string dataType)
    {
        try
        {
            // With SelectedMandant null, which happens when no programmes were listed, this
            // throws, and the catch below shows the error.
            var saved = await _dataService.SaveManuallAccess(dataType, SelectedMandant.Acceptance, CardNumber,
                _navigationController.ClubId, SelectedDate, LastName, FirstName);
            // For example "Karte 1234: 9 Loch gebucht". Any data type other than "9" reads as 18.
            Message = saved ? $"Karte {CardNumber}: {(dataType == "9" ? "9" : "18")} Loch gebucht" : "Buchung nicht gespeichert";
        }
        catch (Exception ex)
        {
            // Errors are shown rather than rethrown, because nothing awaits the command's async
            // lambda to catch them.
            Message = "Buchung fehlgeschlagen: " + ex.Message;
        }
    }

    /// <summary>
    /// Returns to the register screen.
    /// </summary>
    private void CancelExecute()
    {
        _eventAggregator.GetEvent<GotoRegisterRoundEvent>().Publish();
    }
}
