using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using DataLibrary.CheckinTerminals.Services;
using DataLibrary.Pelroro;
using DataLibrary.Verwaltung;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using RegisterRound.ViewModels;

namespace BrilaLia.Tests.CheckinTerminals;

/// <summary>
/// Club Advantage list (job 16) and occupancy plan (job 17). CheckinLibrary's DataListViewModel
/// keeps its clubs in a WPF ICollectionView, so the club tests drive GolfPriceService as that view
/// model calls it (load on construction, CreateClubAsync, Save, Delete), on the database that
/// DB.InitAsync opened; the clubs carry that view model's day shape (two slots split at 17:00).
/// The occupancy tests drive TimeSlotManagerViewModel, which has no WPF types.
/// </summary>
[Collection("Databases")]
public class ClubAdvantageAndOccupancyTests
{
    private static readonly DateTime Monday = new(2025, 6, 2);

    private readonly GolfPriceService _service = new(MongoDB.Entities.DB.Collection<GolfClub>().Database);

    [Fact]
    public async Task ClubList_CreatesLoadsSavesAndDeletesAClub()
    {
        // As ExecuteCreate adds it and the Save button stores it: no ID until saved.
        var club = new GolfClub { DgvNr = 1000, Name = "Clubname", PriceSchedules = [] };
        await _service.Save(club);
        Assert.False(string.IsNullOrEmpty(club.ID));
        Assert.Contains((await _service.GetAllActiveClubsAsync()), c => c.ID == club.ID && c.Name == "Clubname");

        club.Name = "Golfclub Am Deich";
        await _service.Save(club);
        Assert.Equal("Golfclub Am Deich", (await _service.GetClubByIdAsync(club.ID)).Name);

        await _service.Delete(club);
        Assert.DoesNotContain(await _service.GetAllActiveClubsAsync(), c => c.ID == club.ID);
        Assert.Null(await _service.GetClubByIdAsync(club.ID));
    }

    [Fact]
    public async Task ClubList_LoadsOnlyActiveClubs()
    {
        var active = await _service.CreateClubAsync(NewClub());
        var inactive = NewClub();
        inactive.IsActive = false;
        await _service.CreateClubAsync(inactive);

        var ids = (await _service.GetAllActiveClubsAsync()).Select(c => c.ID).ToList();

        Assert.Contains(active.ID, ids);
        Assert.DoesNotContain(inactive.ID, ids);
    }

    [Fact]
    public async Task GetPrice_GivesTheSlotPriceBeforeAndAfter17()
    {
        var club = await _service.CreateClubAsync(NewClub());

        Assert.Equal(60.00m, await _service.GetPrice(club.ID, Monday.AddHours(10), RoundType.NonGpsCompatible));
        Assert.Equal(40.00m, await _service.GetPrice(club.ID, Monday.AddHours(10), RoundType.GpsCompatible));
        Assert.Equal(40.00m, await _service.GetPrice(club.ID, Monday.AddHours(17), RoundType.NonGpsCompatible));
        Assert.Equal(40.00m, await _service.GetPrice(club.ID, Monday.AddHours(20.5), RoundType.NonGpsCompatible));
    }

    [Fact]
    public async Task GetPrice_ThrowsOutsideTheSeasonTheDaysAndTheRoundTypes()
    {
        var club = await _service.CreateClubAsync(NewClub());

        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            _service.GetPrice(club.ID, new DateTime(2025, 11, 3, 10, 0, 0), RoundType.NonGpsCompatible));
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            _service.GetPrice(club.ID, Monday.AddDays(1).AddHours(10), RoundType.NonGpsCompatible));
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            _service.GetPrice(club.ID, Monday.AddHours(10), RoundType.Alliance));
    }

    [Fact]
    public async Task GetPrice_KnowsNoInactiveOrDeletedClub()
    {
        var inactive = NewClub();
        inactive.IsActive = false;
        await _service.CreateClubAsync(inactive);
        var deleted = await _service.CreateClubAsync(NewClub());
        await _service.Delete(deleted);

        await Assert.ThrowsAsync<ArgumentException>(() =>
            _service.GetPrice(inactive.ID, Monday.AddHours(10), RoundType.NonGpsCompatible));
        await Assert.ThrowsAsync<ArgumentException>(() =>
            _service.GetPrice(deleted.ID, Monday.AddHours(10), RoundType.NonGpsCompatible));
    }

    [Fact]
    public void OccupancyPlan_BlocksAndReleasesASlot()
    {
        var viewModel = new TimeSlotManagerViewModel();
        var slot = viewModel.TimeSlots.Single(t => t.Time == "10:00");

        viewModel.BlockTimeSlotCommand.Execute(slot);
        Assert.False(slot.IsAvailable);
        Assert.Equal(BookingStatus.Blocked, slot.Status);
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

        Assert.False(viewModel.TryBookTimeRange(day.AddHours(9), day.AddHours(10)));
        Assert.True(viewModel.TimeSlots.Single(t => t.Time == "09:00").IsAvailable);

        Assert.True(viewModel.TryBookTimeRange(day.AddHours(10), day.AddHours(11)));
        Assert.Equal(new[] { "09:30", "10:00", "10:30" },
            viewModel.TimeSlots.Where(t => t.Status == BookingStatus.Blocked).Select(t => t.Time));
    }

    [Fact]
    public void OccupancyPlan_AnotherDayStartsFree_TheSameDayKeepsItsBlocks()
    {
        var viewModel = new TimeSlotManagerViewModel();
        viewModel.BlockTimeSlotCommand.Execute(viewModel.TimeSlots[0]);

        viewModel.SelectedDate = viewModel.SelectedDate;
        Assert.Equal(BookingStatus.Blocked, viewModel.TimeSlots[0].Status);

        viewModel.SelectedDate = viewModel.SelectedDate.AddDays(1);
        Assert.All(viewModel.TimeSlots, t => Assert.True(t.IsAvailable));
        Assert.Equal(viewModel.SelectedDate.AddHours(6), viewModel.TimeSlots[0].DateTime);
    }

    [Fact]
    public void TimeSlotCollection_HalfHoursFrom6To22_RangesHalfOpen()
    {
        var slots = new TimeSlotCollection(Monday.AddHours(13.25));

        Assert.Equal(32, slots.Count);
        Assert.Equal(Monday.AddHours(6), slots[0].DateTime);
        Assert.Equal("21:30", slots[^1].Time);
        Assert.Equal(new[] { "07:00", "07:30" },
            slots.GetTimeSlotRange(Monday.AddHours(7), Monday.AddHours(8)).Select(t => t.Time));
        Assert.Empty(slots.GetTimeSlotRange(Monday.AddHours(22), Monday.AddHours(23)));
    }

    [Fact]
    public void UnderlineEnumSerializer_WritesReadableTextAndReadsItBack()
    {
        Assert.Equal("Kreditkarte (Stripe)", Written(EnumBillingType.Kreditkarte_11Stripe22));
        Assert.Equal("Überweisung", Written(EnumBillingType.Ueberweisung));
        Assert.Equal("Offen zum Versand", Written(EnumOrderState.Offen_zum_Versand));

        foreach (var value in Enum.GetValues<EnumBillingType>())
            Assert.Equal(value, RoundTrip(value));
        foreach (var value in Enum.GetValues<EnumOrderState>())
            Assert.Equal(value, RoundTrip(value));
        foreach (var value in Enum.GetValues<EnumCustomerType>())
            Assert.Equal(value, RoundTrip(value));
    }

    private static string Written<T>(T value) where T : struct => Serialize(value)["v"].AsString;

    private static T RoundTrip<T>(T value) where T : struct
    {
        using var reader = new BsonDocumentReader(Serialize(value));
        reader.ReadStartDocument();
        reader.ReadName("v");
        return new UnderlineEnumSerializer<T>().Deserialize(BsonDeserializationContext.CreateRoot(reader));
    }

    private static BsonDocument Serialize<T>(T value) where T : struct
    {
        var document = new BsonDocument();
        using var writer = new BsonDocumentWriter(document);
        writer.WriteStartDocument();
        writer.WriteName("v");
        new UnderlineEnumSerializer<T>().Serialize(BsonSerializationContext.CreateRoot(writer), value);
        writer.WriteEndDocument();
        return document;
    }

    /// <summary>
    /// A club as CheckinLibrary's DataListViewModel builds its season: Monday only, a non-GPS round
    /// 60 until 16:59:59 and 40 from 17:00 to the end of the day, a GPS round 40 all day.
    /// </summary>
    private GolfClub NewClub() => new()
    {
        ID = ObjectId.GenerateNewId().ToString(),
        Name = "Testclub",
        DgvNr = Random.Shared.Next(1000, 9999),
        CreatedOn = DateTime.UtcNow,
        PriceSchedules =
        [
            new PriceSchedule
            {
                Name = "Sommersaison 2025",
                ValidFrom = new DateTime(2025, 04, 01),
                ValidTo = new DateTime(2025, 10, 31),
                DailySchedules =
                [
                    new DailySchedule
                    {
                        DayOfWeek = DayOfWeek.Monday,
                        TimeSlots =
                        [
                            Slot(TimeSpan.Zero, new TimeSpan(16, 59, 59), 40.00m, 60.00m),
                            Slot(new TimeSpan(17, 00, 00), new TimeSpan(23, 59, 59), 40.00m, 40.00m)
                        ]
                    }
                ]
            }
        ]
    };

    private TimeSlot Slot(TimeSpan start, TimeSpan end, decimal gps, decimal nonGps) => new()
    {
        StartTime = start,
        EndTime = end,
        RoundPrices =
        [
            new RoundPrice { RoundType = RoundType.GpsCompatible, Price = gps, Discounts = [_service.CreateSeniorDiscount(9)] },
            new RoundPrice { RoundType = RoundType.NonGpsCompatible, Price = nonGps, Discounts = [_service.CreateSeniorDiscount(18)] }
        ]
    };
}
