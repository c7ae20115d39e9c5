using System.Reflection;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using MandantenViews.ViewModels;
using MandantenViews.Views;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Contexts.Golfverwaltung;
using PelroRo.Services;
using Prism.Events;
using Mandant = PelroRo.ModelsVerwaltung.Mandant;
using Station = PelroRo.Models.Station;

namespace BrilaLia.Tests.Screens;

/// <summary>
/// Choosing the card programme (job 12) and the station settings (job 13). No INavigationController
/// can be built here (its ShowMessage members carry WPF types, so no class implementing it loads),
/// and SettingViewModel's save builds a DialogMessageParameter with a WPF Visibility. So the tests
/// drive the view models as far as they run without one (the tiles, and MandantenViewModel's
/// handler up to where it sets the mandant), else the DataService calls they make with the
/// arguments they pass (GetStation's catch shows a MessageBox, so it cannot run here either: the
/// station is the row the test adds). Each test works under a club of its own.
/// </summary>
[Collection("Databases")]
public class MandantenAndSettingsTests
{
    private readonly int _club = Random.Shared.Next(100000, 999999);

    [Fact]
    public async Task ChoosingAProgramme_TileOfTheClubsMandatePublishesIt()
    {
        await AddMandants((_club, 23701003, "KüstenCard flexi"), (_club, 21379010, "Heide-Golf-Card"),
            (_club + 1, 43636301, "GardeVex Card"));
        var eventAggregator = new EventAggregator();
        Mandate chosen = null;
        eventAggregator.GetEvent<MandateChanged>().Subscribe(t => chosen = t, true);

        // As MandantenViewModel.LoadedExecute: one tile per mandate of the club.
        var tiles = new List<ISingleMandantViewModel>();
        foreach (var mandate in await new DataService(null, null).GetMandates(_club))
        {
            ISingleMandantViewModel tile = new SingleMandantViewModel(new TileView(), eventAggregator);
            tile.Acceptance = mandate.Acceptance;
            tile.Name = mandate.Name;
            tile.Path = mandate.Title;
            tiles.Add(tile);
        }
        Assert.Equal(new[] { "21379010", "23701003" }, tiles.Select(t => t.Acceptance).Order());

        var flexi = tiles.Single(t => t.Acceptance == MandantType.FenroLinFlexi.Acceptance);
        Assert.Equal("https://www.cardvendor.example/images/cardtypes/23701003.jpg", flexi.Path);
        flexi.SelectMandateExecute();

        Assert.Equal("23701003", chosen.Acceptance);
        Assert.Equal("KüstenCard flexi", chosen.Name);
        Assert.True(chosen.IsActive);
    }

    [Fact]
    public void ChoosingAProgramme_UnknownAcceptanceThrowsAfterTheMessage()
    {
        var eventAggregator = new EventAggregator();
        // The handler throws for an unknown acceptance before it reaches the navigation controller.
        var mandanten = new MandantenViewModel(new PickerView(), null, null, null, eventAggregator);
        var tile = new SingleMandantViewModel(new TileView(), eventAggregator) { Acceptance = "12345678", Name = "Fremd" };

        Assert.Throws<ArgumentOutOfRangeException>(tile.SelectMandateExecute);
        Assert.Equal("Fremd gewählt", mandanten.Message);
    }

    [Fact]
    public async Task SettingsSave_WritesTheNinerRoundsChoiceToTheClubsStations()
    {
        var station = Station(_club, "23701002", false);
        await Databases.Add(station, Station(_club, "21379010", null), Station(_club + 1, "23701002", false));

        // As SaveProxyExecute: the check box into the station of the chosen programme, then
        // UpdateStation.
        station.NinerRounds = true;
        ForClub(_club).UpdateStation(station);

        await Until(() => NinerRounds(_club).All(t => t == true));
        Assert.Equal(new bool?[] { false }, NinerRounds(_club + 1));
    }

    /// <summary>
    /// A DataService for the club. Initialize takes the club from INavigationController.ClubId,
    /// which no test can build, so the club is set as Initialize sets it.
    /// </summary>
    private static DataService ForClub(int club)
    {
        var dataService = new DataService(null, null);
        typeof(DataService).GetField("_clubId", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(dataService, club);
        return dataService;
    }

    private static Station Station(int club, string acceptance, bool? ninerRounds) => new()
    {
        ClubId = club,
        Acceptance = acceptance,
        ActiveYears = "2024",
        Active = 1,
        NinerRounds = ninerRounds
    };

    private static List<bool?> NinerRounds(int club)
    {
        using BrilaLiaContext context = new();
        return context.Stations.Where(t => t.ClubId == club).Select(t => t.NinerRounds).ToList();
    }

    private static async Task AddMandants(params (int Dgv, int Acceptance, string Name)[] mandants)
    {
        await using GolfverwaltungContext context = new();
        context.Mandants.AddRange(mandants.Select(t => new Mandant { Dgv = t.Dgv, Acceptance = t.Acceptance, Name = t.Name }));
        await context.SaveChangesAsync();
    }

    /// <summary>UpdateStation is async void, so its write is awaited by looking.</summary>
    private static async Task Until(Func<bool> done)
    {
        for (var i = 0; i < 100 && !done(); i++) await Task.Delay(100);
        Assert.True(done());
    }

    private sealed class TileView : ISingleMandantView
    {
        public IViewModelFirst ViewModel { get; set; }
    }

    private sealed class PickerView : IMandantenView
    {
        public IViewModelFirst ViewModel { get; set; }
    }
}
