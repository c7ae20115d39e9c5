/*
 * Backs a message dialog whose grid of card records appears only when the dialog parameter carries
 * both an acceptance value and a card number. Setting Parameter copies those two values into
 * Acceptance and CardNumber and starts a background load whose result lands in FilterData. The
 * constructor links the given view to this model, and CloseRequest publishes a close event for its
 * subscribers to act on.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using BrilaLia.Base.Attributes;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using DataLibrary.Pelroro;
using RegisterRound.Views;

namespace RegisterRound.ViewModels;

public class MessageControlViewModel : ViewModelBase, IMessageControlViewModel
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IDataService _dataService;
    private IRegionManager? _scopedRegionManager;
    private DialogMessageParameter? _parameter;
    private Visibility _okButtonVisibility;
    private List<IData>? _filterData;
    private Visibility _gridVisibility;

    public Visibility GridVisibility
    {
        get { return _gridVisibility; }
        set { SetProperty(ref _gridVisibility, value); }
    }

    /// <summary>
    /// A plain auto property with no change notification, so bound controls are not told when
    /// Parameter overwrites it.
    /// </summary>
    public int Acceptance { get; set; }

    public int CardNumber { get; set; }

    public async void ExecuteFilterExecute()
    {
        // Clearing first means the grid shows no rows of the previous card while the new load
        // runs.
        FilterData = null;

        // Both values are copied before the await so the check after it can tell whether Parameter
        // set a newer card in the meantime.
        int auswahlMandant = Acceptance;
        int cardNumber = CardNumber;

        // The card number is passed as both bounds of the range and the dates are left open, so
        // all of that one card's records are requested; an empty type keeps every type.
        var data = await Task.Run(() => _dataService.GetListData(string.Empty, auswahlMandant, cardNumber, cardNumber,
            DateTime.MinValue, DateTime.MaxValue, null, null));
        // A load that a newer card overtook is dropped, so its rows never show under that card.
        if (cardNumber == CardNumber && auswahlMandant == Acceptance) FilterData = data;
    }

    public List<IData>? FilterData
    {
        get { return _filterData; }
        set { SetProperty(ref _filterData, value); }
    }

    public MessageControlViewModel(IMessageControlView view, IEventAggregator eventAggregator,
        IDataService dataService)
    {
        _eventAggregator = eventAggregator;
        _dataService = dataService;

        View = view;
        // The view receives a back-reference to this model.
        View.ViewModel = this;
    }

    public IView View { get; set; }

    public IRegionManager? ScopedRegionManager
    {
        get { return _scopedRegionManager; }
        set { SetProperty(ref _scopedRegionManager, value); }
    }

    public DialogMessageParameter? Parameter
    {
        get { return _parameter; }
        set
        {
            SetProperty(ref _parameter, value);
            // With only one of the two values set, the grid is collapsed, no load starts and
            // Acceptance and CardNumber keep their earlier values.
            if (_parameter.Acceptance.HasValue && _parameter.CardNumber.HasValue)
            {
                GridVisibility = Visibility.Visible;

                Acceptance = _parameter.Acceptance.Value;
                CardNumber = _parameter.CardNumber.Value;
                // Not awaited, so the setter returns before FilterData is filled.
                ExecuteFilterExecute();
            }
            else
            {
                GridVisibility = Visibility.Collapsed;
            }
        }
    }

    public Visibility OkButtonVisibility
    {
        get { return _okButtonVisibility; }
        set { SetProperty(ref _okButtonVisibility, value); }
    }

    public void CloseRequest()
    {
        // The event is published without a payload.
        _eventAggregator.GetEvent<CloseMessageControlEvent>().Publish();
    }
}
