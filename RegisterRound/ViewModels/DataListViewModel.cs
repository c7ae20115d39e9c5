/*
 * Shows a searchable list of golf clubs and offers commands to add, delete and save clubs. The
 * constructor first writes two sample clubs with weekday price schedules through the price
 * service, then starts loading the active clubs; when the load finishes, the callback builds Items
 * and a filtered default collection view over it. Changing the search text refreshes that view,
 * which keeps clubs whose name contains the text, ignoring case. The selection decides whether
 * Edit can run; Create adds an unsaved club to the list, Delete removes a club locally and through
 * the service, and Save hands a club to the service.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using BaseLibrary.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using DataLibrary.CheckinTerminals.Services;
using Prism.Commands;
using BrilaLia.Base.Interfaces;

namespace RegisterRound.ViewModels;

[ObservableObject]
public partial class DataListViewModel
{
    private readonly IDataService _dataService;
    /// <summary>
    /// Used to seed the sample clubs, load the active clubs, build the discounts and delete and
    /// save clubs.
    /// </summary>
    private readonly GolfPriceService _priceService;

    /// <summary>
    /// The whole collection is replaced each time a load callback runs, and the generated Items
    /// property raises the change notification for the binding.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<GolfClub> _items;

    /// <summary>
    /// The default view over the current Items. It is rebuilt with each new Items, so the filter
    /// has to be attached again every time.
    /// </summary>
    [ObservableProperty]
    private ICollectionView _filteredItems;


    /// <summary>
    /// Backing field for the hand-written SelectedItem property, whose setter also updates the Edit
    /// command.
    /// </summary>
    private GolfClub _selectedItem;

    /// <summary>
    /// Backing field for SearchText, which FilterItems reads each time the view is refreshed.
    /// </summary>
    private string _searchText;

    public DataListViewModel(IDataService dataService, GolfPriceService golfPriceService)
    {
        _dataService = dataService;
        _priceService = golfPriceService;
        // The first sample club has a Monday morning slot and two Tuesday slots, morning and
        // afternoon. Each slot has a Normal and a Playoff price.
        GolfClub northClub = new GolfClub()
        {
            ID = "000000000000000000003315",
            Name = "Beispielclub Nord",
            DgvNr = 3315,
            CreatedOn = DateTime.UtcNow,


            PriceSchedules =
    [
        new PriceSchedule
        {
            Name = "Sommersaison 2025",
            ValidFrom = new DateTime(2025, 4, 1),
            ValidTo = new DateTime(2025, 10, 31),
            DailySchedules =
            [
                new DailySchedule
                {
                    DayOfWeek = DayOfWeek.Monday, // Montag
                    TimeSlots =
                    [
                        new TimeSlot
                        {
                            StartTime = new TimeSpan(8, 0, 0),
                            EndTime = new TimeSpan(12, 0, 0),
                            RoundPrices =
                            [
                                new RoundPrice
                                {
                                    // Each round price makes its own call to CreateSeniorDiscount,
                                    // so every price gets the result of a separate call.
                                    RoundType = RoundType.Normal,
                                    Price = 45.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                },
                                new RoundPrice
                                {
                                    RoundType = RoundType.Playoff,
                                    Price = 65.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                }
                            ]
                        }
                    ]
                },

                new DailySchedule
                {
                    DayOfWeek = DayOfWeek.Tuesday, // Dienstag
                    TimeSlots =
                    [
                        new TimeSlot
                        {
                            // The Tuesday morning slot ends at 12:00:00 and the afternoon slot
                            // starts one second later, at 12:00:01, and runs to 23:59:59, so the
                            // two ranges do not share a boundary value.
                            StartTime = new TimeSpan(8, 0, 0),
                            EndTime = new TimeSpan(12, 0, 0),
                            RoundPrices =
                            [
                                new RoundPrice
                                {
                                    RoundType = RoundType.Normal,
                                    Price = 45.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                },
                                new RoundPrice
                                {
                                    RoundType = RoundType.Playoff,
                                    Price = 65.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                }
                            ]
                        },
                        new TimeSlot
                        {
                            StartTime = new TimeSpan(12, 0, 1),
                            EndTime = new TimeSpan(23, 59, 59),
                            RoundPrices =
                            [
                                new RoundPrice
                                {
                                    RoundType = RoundType.Normal,
                                    Price = 45.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                },
                                new RoundPrice
                                {
                                    RoundType = RoundType.Playoff,
                                    Price = 65.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                }
                            ]
                        }
                    ]
                }
            ]
        }
    ]
        };

        // The second sample club has only the Monday morning slot, with the same Normal and
        // Playoff prices and discounts as the first club.
        GolfClub southClub = new GolfClub()
        {
            ID = "000000000000000000002208",
            Name = "Beispielclub Süd",
            DgvNr = 2208,
            CreatedOn = DateTime.UtcNow,


            PriceSchedules =
    [
        new PriceSchedule
        {
            Name = "Sommersaison 2025",
            ValidFrom = new DateTime(2025, 4, 1),
            ValidTo = new DateTime(2025, 10, 31),
            DailySchedules =
            [
                new DailySchedule
                {
                    DayOfWeek = DayOfWeek.Monday, // Montag
                    TimeSlots =
                    [
                        new TimeSlot
                        {
                            StartTime = new TimeSpan(8, 0, 0),
                            EndTime = new TimeSpan(12, 0, 0),
                            RoundPrices =
                            [
                                new RoundPrice
                                {
                                    RoundType = RoundType.Normal,
                                    Price = 45.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                },
                                new RoundPrice
                                {
                                    RoundType = RoundType.Playoff,
                                    Price = 65.00m,
                                    Discounts = [_priceService.CreateSeniorDiscount(18)]
                                }
                            ]
                        }
                    ]
                }
            ]
        }
    ]
        };

        // Both sample clubs are written synchronously before the active clubs are loaded, so the
        // load below sees them. Their IDs are fixed, so a later construction replaces the same two
        // clubs instead of adding more.
        _priceService.CreateClubAsync(northClub).Await();
        _priceService.CreateClubAsync(southClub).Await();

        // Loading completes asynchronously; Items and FilteredItems stay null until
        // OnCompletedCallback (or, on failure, OnErrorCallback) runs, so search and create check
        // for them.
        _priceService.GetAllActiveClubsAsync().ExtendedAwait(OnCompletedCallback, OnErrorCallback);

        CreateCommand = new DelegateCommand(ExecuteCreate);
        // SelectedItem is still null here, so Edit starts disabled until a club is selected.
        EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
    }

    /// <summary>
    /// A failed load leaves an empty list, so the commands still work, and says why.
    /// </summary>
    private void OnErrorCallback(Exception obj)
    {
        // The collection expression passes an empty List<GolfClub>, so Items and FilteredItems are
        // still created and the filter is set just as on success.
        OnCompletedCallback([]);
        MessageBox.Show(obj.Message);
    }

    private void OnCompletedCallback(List<GolfClub> clubs)
    {
        Items = new ObservableCollection<GolfClub>(clubs);

        // GetDefaultView returns the view that WPF keeps for this collection instance. Setting its
        // Filter therefore affects any control bound to Items directly as well as to
        // FilteredItems.
        FilteredItems = CollectionViewSource.GetDefaultView(Items);
        FilteredItems.Filter = FilterItems;
    }

    public GolfClub SelectedItem
    {
        get => _selectedItem;
        set
        {
            // The notification is raised before the command is updated, so CanExecuteEdit reads
            // the new selection.
            SetProperty(ref _selectedItem, value);
            // Without this call the Edit button would keep the enabled state it had before the
            // selection changed.
            EditCommand.RaiseCanExecuteChanged();
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            SetProperty(ref _searchText, value);
            // Refresh runs FilterItems again on every club. The null check covers typing before
            // the load has completed.
            FilteredItems?.Refresh();
        }
    }

    public DelegateCommand CreateCommand { get; }
    public DelegateCommand EditCommand { get; }

    private void ExecuteCreate()
    {
        // The new club exists only in Items until Save is run for it; it has no ID and no
        // CreatedOn set here. Before the load has completed there is no list to add it to.
        GolfClub newClub = new()
        {
            DgvNr = 1000,
            Name = "Clubname",
            PriceSchedules = []
        };
        // Because FilteredItems is a view over Items, the new club shows only if it passes the
        // filter. With SearchText "club" the name "Clubname" matches and is shown; with "Nord" it
        // is hidden.
        Items?.Add(newClub);
    }

    private void ExecuteEdit()
    {
        if (SelectedItem == null)
        {
            return;
        }
    }

    /// <summary>
    /// Edit is enabled exactly when a club is selected.
    /// </summary>
    private bool CanExecuteEdit()
    {
        return SelectedItem != null;
    }

    [RelayCommand]
    private async Task Delete(GolfClub item)
    {
        if (item is null) return;
        // The club leaves the visible list before the service call is awaited. If the service call
        // throws, the club stays removed from Items.
        Items.Remove(item);
        await _priceService.Delete(item);
    }

    [RelayCommand]
    private async Task Save(GolfClub item)
    {
        if (item is null) return;
        await _priceService.Save(item);
    }

    private bool FilterItems(object item)
    {
        // A null or empty search shows every club.
        if (string.IsNullOrEmpty(SearchText)) return true;

        if (item is GolfClub golfClub)
        {
            // Matching is an ordinal, case-insensitive substring test. For example, "nord" matches
            // "Beispielclub Nord", and "club" matches both sample clubs.
            return golfClub.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
        }

        // Any item in the view that is not a GolfClub is hidden while a search is active.
        return false;
    }
}
