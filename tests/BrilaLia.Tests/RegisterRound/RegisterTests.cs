/*
 * The view models are built on the same controller and DataService that the shell would give them,
 * for a club picked at random per test. A card read is simulated in two steps: Reader.Insert
 * writes the card and sets the environment, then CardAttachedEvent is published. The screens
 * finish their work in the background, so assertions poll with Reader.WaitFor. ViewDouble fills
 * every view interface, and ChooseRound records what the register offered in the dialog.
 */
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using GroupBooking.ViewModels;
using GroupBooking.Views;
using PelroRo.Services;
using Prism.Container.Unity;
using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using RegisterRound.ViewModels;
using RegisterRound.Views;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using SettingViews.ViewModels;
using SettingViews.Views;
using SmartcardLibrary.Manager;
using Start.Controllers;
using static BrilaLia.Tests.Infrastructure.Databases;

namespace BrilaLia.Tests.RegisterRound;

/// <summary>
/// The register screen reads the card put on the reader and books on it; the manual
/// booking books on a typed card number; the group booking lists a programme's
/// groups; the station settings decide whether the register offers 9 holes. The round is
/// chosen in the ChooseRound dialog, answered by a double of the dialog service. Each test works
/// under a club of its own.
/// </summary>
[Xunit.Collection("Databases")]
public class RegisterTests
{
    private const int FenroLin = 23701002;

    /// <summary>
    /// A six-digit club keeps this test's mandants and stations apart from those of other tests.
    /// The settings test also uses the next number as a neighbouring club.
    /// </summary>
    private readonly int _club = Random.Shared.Next(100000, 999999);
    private readonly EventAggregator _events = new();
    private readonly ChooseRound _dialogs = new();
    private readonly NavigationController _controller;
    private readonly DataService _service;

    public RegisterTests()
    {
        // The service is given the controller and initialised for the test's club, unlike the
        // club-0 service of DataServiceTests.
        _controller = Reader.Controller(_events, _club);
        _service = new DataService(_controller, new WebApi());
        _service.Initialize(_club);
    }

    [Fact]
    public async Task Register_BooksTheRoundChosenOnTheCardOnTheReader()
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));
        string shellLabel = null;
        // keepSubscriberReferenceAlive is true, so Prism holds the lambda strongly and it cannot
        // be collected before the label arrives.
        _events.GetEvent<SetMandantLabelEvent>().Subscribe(t => shellLabel = t, ThreadOption.PublisherThread, true);
        var vm = NewRegisterViewModel();

        // The card file must be in place before the event, because the reader is read in response
        // to it.
        Reader.Insert(FenroLin.ToString(), card);
        _events.GetEvent<CardAttachedEvent>().Publish();
        Assert.True(await Reader.WaitFor(() => vm.BookingEnabled));
        Assert.Equal("KüstenCard", shellLabel);
        vm.BookCommand.Execute();

        // The dialog double answers "3", so 18 holes are booked and the rest drops from 5 to 4. No
        // Station rows exist for this club, yet 9 holes are still offered.
        Assert.True(await Reader.WaitFor(() => vm.Message == "18 Loch gebucht"));
        Assert.Equal((true, true), (_dialogs.Is18Allowed, _dialogs.Is9Allowed));
        Assert.Equal(4m, await _service.GetRestRounds(card, FenroLin));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Register_RefusesAClosedOrUsedUpCard(bool closed)
    {
        var card = NextCardNumber();
        // closed=true gives a closed card with 1 round left. closed=false gives an open card whose
        // newest record, added next, leaves 0.
        await Add(Card(FenroLin, card, closed: closed), Record(FenroLin, card, "V", 1, DateTime.Now.AddHours(-2), clubId: 99));
        if (!closed) await Add(Record(FenroLin, card, "3", 0, DateTime.Now.AddHours(-1), clubId: 99));
        var vm = NewRegisterViewModel();

        Reader.Insert(FenroLin.ToString(), card);
        _events.GetEvent<CardAttachedEvent>().Publish();
        // CardStatus being set marks the end of the card read; only then are the disabled states
        // checked.
        Assert.True(await Reader.WaitFor(() => vm.CardNumberControl.CardStatus != null));

        Assert.False(vm.BookingEnabled);
        Assert.False(vm.BookCommand.CanExecute());
        if (closed) Assert.StartsWith("Karte gesperrt", vm.Message);
    }

    [Fact]
    public async Task ManualBook_BooksATypedCardNumberAndReturnsToTheRegister()
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));
        // Two programmes for this club; the first one selected must be 23701002.
        await AddMandants((_club, FenroLin, "KüstenCard"), (_club, 21379010, "Heide-Golf-Card"));
        // The container handed to the screen knows the tile view model and view types it asks for.
        var container = new UnityContainerExtension();
        container.Register<ISingleMandantBookViewModel, SingleMandantBookViewModel>();
        container.Register<ISingleMandantBookView, ViewDouble>();
        var returned = false;
        _events.GetEvent<GotoRegisterRoundEvent>().Subscribe(() => returned = true, ThreadOption.PublisherThread);
        var vm = new ManualBookViewModel(new ViewDouble(), container, _service, _controller, _events);

        vm.SetGlobalParameter();
        Assert.True(await Reader.WaitFor(() => vm.SelectedMandant != null));
        Assert.Equal("23701002", vm.SelectedMandant.Acceptance);
        vm.TextChangedExecute(card.ToString());
        // Book9 on 5 rounds leaves 4.5.
        vm.Book9Command.Execute(null);

        Assert.True(await Reader.WaitFor(() => vm.Message == $"Karte {card}: 9 Loch gebucht"));
        Assert.Equal(4.5m, await _service.GetRestRounds(card, FenroLin));
        // The subscription uses PublisherThread, so the return event has already run when Cancel
        // returns, and no waiting is needed.
        vm.CancelCommand.Execute(null);
        Assert.True(returned);
    }

    [Fact]
    public async Task Settings_TheStationsNinerRoundsDecideTheRegistersNineHoleChoice()
    {
        // This club gets one station with NinerRounds false and one with null; the neighbouring
        // club's false station must stay untouched.
        await Add(Station(_club, "23701002", false), Station(_club, "21379010", null), Station(_club + 1, "23701002", false));
        var card = NextCardNumber();
        await Add(Card(FenroLin, card), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));
        _controller.ConfigurationRoot["Terminal:Auswahl"] = "Cherry Smartcard Terminal TC 13xx-CL 0";
        var register = NewRegisterViewModel();
        Reader.Insert(FenroLin.ToString(), card);
        _events.GetEvent<CardAttachedEvent>().Publish();
        Assert.True(await Reader.WaitFor(() => register.BookingEnabled));
        // Cancel keeps the following BookCommand runs from booking, so only the dialog flags are
        // observed.
        _dialogs.Answer = ButtonResult.Cancel;

        var settings = new SettingViewModel(new ViewDouble(), null, new SmartCardManager(_events), _controller, _service, _events);
        // The settings screen starts from this club's stations, none of which allows 9 holes.
        Assert.False(settings.NinerRounds);
        register.BookCommand.Execute();
        Assert.False(_dialogs.Is9Allowed);

        settings.NinerRounds = true;
        settings.ActiveReader = "Cherry Smartcard Terminal TC 13xx-CL 1";
        settings.SaveProxyCommand.Execute(null);
        // The next booking already offers 9 holes, before the stations are written, which is only
        // awaited below.
        register.BookCommand.Execute();
        Assert.True(_dialogs.Is9Allowed);
        Assert.Equal("Cherry Smartcard Terminal TC 13xx-CL 1", _controller.ConfigurationRoot["Terminal:Auswahl"]);
        // Saving runs in the background. Afterwards every station of the club, the null one
        // included, holds true, while the neighbour keeps false.
        Assert.True(await Reader.WaitFor(() => NinerRounds(_club).All(t => t == true)));
        Assert.Equal(new bool?[] { false }, NinerRounds(_club + 1));
    }

    [Fact]
    public async Task GroupBooking_ListsTheGroupBelowItsCaptionAndInvertsItsGuests()
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card, groupNr: _club), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));
        var vm = new GroupBookingViewModel(new ViewDouble(), null, _events, null, _service, _controller);

        // The reset runs first, so the counter starts at 0 before the groups load.
        vm.ResetCommand.Execute(null);
        await vm.InitializeCommissionGroups();
        // The first entry is a caption named "Gruppenname", and selecting it counts no cards.
        vm.SelectedGroup = vm.Groups[0];
        Assert.Equal(("Gruppenname", "Auswahl (0) umkehren"), (vm.SelectedGroup.GroupName, vm.SelectionCounter));

        vm.SelectedGroup = vm.Groups.Single(t => t.GroupNr == _club);
        Assert.Equal([card.ToString()], vm.SelectedGroup.Groups.Select(t => t.CardNumber));
        // The test's group holds only its one card, so the invert label counts 1, and the reset
        // brings it back to 0.
        Assert.Equal("Auswahl (1) umkehren", vm.SelectionCounter);
        vm.ResetCommand.Execute(null);
        Assert.Equal("Auswahl (0) umkehren", vm.SelectionCounter);
    }

    private RegisterViewModel NewRegisterViewModel()
    {
        var view = new ViewDouble();
        var regionManager = new RegionManager();
        // A MainContentRegion is registered for the view model to work with.
        var region = new Region(KnownRegionNames.MainContentRegion);
        regionManager.Regions.Add(region);
        var vm = new RegisterViewModel(view, new CardNumberControlViewModel(new ViewDouble()), regionManager, _events, null,
            _service, _controller, _dialogs);
        // The view is added and activated in the region only after the view model has been built.
        region.Add(view, null, true);
        region.Activate(view);
        return vm;
    }

    /// <summary>
    /// Every station is active with ActiveYears "2024"; only the club, the acceptance and
    /// NinerRounds vary.
    /// </summary>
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
        // A fresh context reads what the settings screen has saved.
        return context.Stations.Where(t => t.ClubId == club).Select(t => t.NinerRounds).ToList();
    }

    /// <summary>
    /// One class fills all view interfaces the screens under test take; only the ViewModel property
    /// is needed.
    /// </summary>
    private sealed class ViewDouble : IRegisterView, ICardNumberControlView, IManualBookView, ISingleMandantBookView, ISettingView, IGroupBookingView
    {
        public IViewModelFirst ViewModel { get; set; }
    }

    /// <summary>Answers the ChooseRound dialog (with OK and 18 holes unless told), keeping what it offered.</summary>
    private sealed class ChooseRound : IDialogService
    {
        public ButtonResult Answer = ButtonResult.OK;
        public bool Is18Allowed;
        public bool Is9Allowed;

        /// <summary>
        /// The callback runs inside ShowDialog, so the register goes on with the answer before
        /// BookCommand.Execute returns. The type is always "3", whatever Answer is.
        /// </summary>
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Is18Allowed = parameters.GetValue<bool>("Is18Allowed");
            Is9Allowed = parameters.GetValue<bool>("Is9Allowed");
            callback(new DialogResult(Answer, new DialogParameters { { "DataType", "3" } }));
        }
    }
}
