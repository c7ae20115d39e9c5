/*
 * Checks the club list and the occupancy plan against the fixed Monday and the shared test
 * databases. The club test uses GolfPriceService, which runs on the same Mongo database as the
 * view model. Each occupancy test builds its own TimeSlotManagerViewModel, so the blocked slots in
 * one test do not carry into another.
 */
using System.Collections;
using BrilaLia.Tests.Infrastructure;
using CheckinLibrary.ViewModels;
using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using DataLibrary.CheckinTerminals.Services;
using RegisterRound.ViewModels;
using DataListViewModel = CheckinLibrary.ViewModels.DataListViewModel;

namespace BrilaLia.Tests.CheckinTerminals;

/// <summary>
/// Club Advantage list and occupancy plan. The club list is CheckinLibrary's
/// DataListViewModel on the database that DB.InitAsync opened: it loads the active clubs, searches
/// them by name, and creates, saves and deletes a club with its commands. The occupancy tests drive
/// TimeSlotManagerViewModel.
/// </summary>
[Collection("Databases")]
public class ClubAdvantageAndOccupancyTests
{
    private static readonly DateTime Monday = new(2025, 6, 2);

    /// <summary>
    /// The service takes the database from DB's GolfClub collection, so the view model and the
    /// assertions read the same store.
    /// </summary>
    private readonly GolfPriceService _service = new(MongoDB.Entities.DB.Collection<GolfClub>().Database);

    [Fact]
    public async Task ClubList_LoadsSearchesCreatesSavesAndDeletesClubs()
    {
        // The club is saved as inactive, so the loaded list must leave it out.
        var inactive = await _service.CreateClubAsync(new GolfClub { Name = "Alter Club", DgvNr = 1001, IsActive = false, PriceSchedules = [] });
        var vm = new DataListViewModel(null, _service);
        vm.SearchText = string.Empty;
        vm.CreateCommand.Execute();
        // The items are loaded asynchronously, so the test waits until Items is set before it
        // checks them.
        Assert.True(await Reader.WaitFor(() => vm.Items != null));
        Assert.DoesNotContain(vm.Items, c => c.ID == inactive.ID);

        vm.CreateCommand.Execute();
        // The second CreateCommand appends a new, unsaved club to the end of Items.
        var club = vm.Items.Last();
        club.Name = "Golfclub Am Deich " + Guid.NewGuid();
        club.PriceSchedules = [vm.PriceSchedules[0]];
        await vm.SaveCommand.ExecuteAsync(club);
        Assert.False(string.IsNullOrEmpty(club.ID));
        // The schedule named here is the first entry of the view model's PriceSchedules, as it
        // reads back from the database.
        Assert.Equal("Sommersaison 2025", (await _service.GetClubByIdAsync(club.ID)).PriceSchedules.Single().Name);
        // The price is looked up at 18:00 on the Monday for a round that is not GPS compatible.
        Assert.Equal(40.00m, await _service.GetPrice(club.ID, Monday.AddHours(18), RoundType.NonGpsCompatible));

        // A Guid string is 36 characters long, so this search text matches only this club; the
        // upper case checks that the search ignores case.
        vm.SearchText = club.Name[^36..].ToUpperInvariant();
        Assert.Equal(new[] { club }, Shown(vm));
        vm.SearchText = "kein Club";
        Assert.Empty(Shown(vm));

        await vm.DeleteCommand.ExecuteAsync(club);
        Assert.DoesNotContain(club, vm.Items);
        Assert.Null(await _service.GetClubByIdAsync(club.ID));
    }

    [Fact]
    public void OccupancyPlan_BlocksAndReleasesASlot()
    {
        var viewModel = new TimeSlotManagerViewModel();
        var slot = viewModel.TimeSlots.Single(t => t.Time == "10:00");

        viewModel.BlockTimeSlotCommand.Execute(slot);
        Assert.False(slot.IsAvailable);
        Assert.Equal(BookingStatus.Blocked, slot.Status);
        // The slot and the half hour after it make up one hour, and that range is unavailable
        // while the slot is blocked.
        Assert.False(viewModel.TimeSlots.IsTimeRangeAvailable(slot.DateTime, slot.DateTime.AddHours(1)));

        viewModel.ReleaseTimeSlotCommand.Execute(slot);
        Assert.True(slot.IsAvailable);
        Assert.Equal(BookingStatus.Available, slot.Status);
        Assert.True(viewModel.TimeSlots.IsTimeRangeAvailable(slot.DateTime, slot.DateTime.AddHours(1)));
    }

    [Fact]
    public void OccupancyPlan_BooksARangeOnlyWhenItIsAllFree()
    {
        var viewModel = new TimeSlotManagerViewModel();
        var day = viewModel.SelectedDate;
        viewModel.BlockTimeSlotCommand.Execute(viewModel.TimeSlots.Single(t => t.Time == "09:30"));

        // The range from 09:00 to 10:00 holds the blocked 09:30 slot, so the booking fails and
        // 09:00 stays free.
        Assert.False(viewModel.TryBookTimeRange(day.AddHours(9), day.AddHours(10)));
        Assert.True(viewModel.TimeSlots.Single(t => t.Time == "09:00").IsAvailable);

        Assert.True(viewModel.TryBookTimeRange(day.AddHours(10), day.AddHours(11)));
        // The booking from 10:00 to 11:00 blocks 10:00 and 10:30, next to the 09:30 slot that was
        // already blocked.
        Assert.Equal(new[] { "09:30", "10:00", "10:30" },
            viewModel.TimeSlots.Where(t => t.Status == BookingStatus.Blocked).Select(t => t.Time));
    }

    [Fact]
    public void OccupancyPlan_AnotherDayStartsFree_TheSameDayKeepsItsBlocks()
    {
        var viewModel = new TimeSlotManagerViewModel();
        viewModel.BlockTimeSlotCommand.Execute(viewModel.TimeSlots[0]);

        // Setting the same date again does not reset the slots.
        viewModel.SelectedDate = viewModel.SelectedDate;
        Assert.Equal(BookingStatus.Blocked, viewModel.TimeSlots[0].Status);

        viewModel.SelectedDate = viewModel.SelectedDate.AddDays(1);
        Assert.All(viewModel.TimeSlots, t => Assert.True(t.IsAvailable));
        // The first slot of the new day starts at 06:00.
        Assert.Equal(viewModel.SelectedDate.AddHours(6), viewModel.TimeSlots[0].DateTime);
    }

    [Fact]
    public void TimeSlotCollection_HalfHoursFrom6To22_RangesHalfOpen()
    {
        var slots = new TimeSlotCollection(Monday.AddHours(13.25));

        // Half hours from 06:00 up to 22:00 give (22 - 6) * 2 = 32 slots, whatever the time of day
        // passed in.
        Assert.Equal(32, slots.Count);
        Assert.Equal(Monday.AddHours(6), slots[0].DateTime);
        Assert.Equal("21:30", slots[^1].Time);
        Assert.Equal(new[] { "07:00", "07:30" },
            slots.GetTimeSlotRange(Monday.AddHours(7), Monday.AddHours(8)).Select(t => t.Time));
        // The last slot starts at 21:30, and ranges exclude their end, so nothing falls between
        // 22:00 and 23:00.
        Assert.Empty(slots.GetTimeSlotRange(Monday.AddHours(22), Monday.AddHours(23)));
    }

    /// <summary>The clubs the list shows: FilteredItems, a WPF collection view, read as the grid reads it.</summary>
    private static List<GolfClub> Shown(DataListViewModel vm) =>
        ((IEnumerable)typeof(DataListViewModel).GetProperty("FilteredItems")!.GetValue(vm)!).Cast<GolfClub>().ToList();
}
