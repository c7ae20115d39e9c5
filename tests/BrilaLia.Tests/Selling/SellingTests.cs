using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using BuchungsbelegLibrary.Classes;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using PelroRo.Services;
using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using SellingCards.ViewModels;
using SellingCards.Views;

namespace BrilaLia.Tests.Selling;

/// <summary>
/// Selling a card (job 10) and the EAN-13 code of its booking receipt (job 11). SellingViewModel runs without an
/// INavigationController (its members carry WPF types): the card is shown as CardInserted shows
/// what the reader gives, its buttons are the ones SellingButtonRegionViewModel builds (WPF
/// buttons, so a double takes the call), and the customer dialog is answered by a double of the
/// dialog service.
/// </summary>
[Collection("Databases")]
public class SellingTests
{
    private readonly IDataService _service = new DataService(null!, new WebApi());
    private readonly EventAggregator _events = new();
    private readonly Buttons _buttons = new();
    private readonly Dialogs _dialogs = new();

    [Theory]
    [InlineData(23701002, 3, "EnterNewCard", 11900)]
    [InlineData(23701002, 5, "EnterNewCard", 18500)]
    [InlineData(23701003, 7, "EnterNewFlexi", 9900)]
    [InlineData(21379010, 4, "EnterNewCard", 13900)]
    [InlineData(43636301, 120, "EnterNewCard", 25000)]
    public async Task Sale_SellsTheCardByTheButtonPressedAndShowsThePin(int acceptance, int rounds, string dialog, int price)
    {
        var card = Databases.NextCardNumber();
        var vm = NewSellingViewModel();
        await vm.ShowCard(new CardMetaData { Acceptance = acceptance.ToString(), CardNumber = card.ToString(), ClubId = 0 });

        _events.GetEvent<SellMandantCardEvent>().Publish(new MetaTag { Acceptance = acceptance, MaxRounds = rounds, SellPrice = 250m });

        Assert.True(await WaitFor(() => !string.IsNullOrEmpty(vm.Pin)));
        Assert.Equal(dialog, _dialogs.Shown);
        await using var context = new BrilaLiaContext();
        var sale = context.Datas.Single(t => t.Acceptance == acceptance && t.CardNumber == card);
        Assert.Equal(("V", rounds, price, "Kunde"), (sale.DataType, sale.MaxRounds, sale.Price, sale.LastName));
        Assert.Equal((sale.KundenPin, $"Karte {card} verkauft"), (vm.Pin, vm.Message));
    }

    [Fact]
    public async Task ShowCard_GivesTheButtonsAndLabelOfTheCardsProgramme()
    {
        var vm = NewSellingViewModel();
        string label = null;
        _events.GetEvent<SetMandantLabelEvent>().Subscribe(t => label = t, true);

        await vm.ShowCard(new CardMetaData { Acceptance = "43636301", CardNumber = Databases.NextCardNumber().ToString(), ClubId = 4711 });

        Assert.Equal(("43636301", 4711), _buttons.Initialized);
        Assert.Equal(("GardeVex Card", "GardeVex Card"), (label, vm.MandantLabel));
        Assert.Equal("Bitte Kartentyp wählen", vm.Message);
    }

    [Fact]
    public async Task Sale_RefusesACardAlreadySold()
    {
        var card = Databases.NextCardNumber();
        await Databases.Add(Databases.Card(21379010, card), Databases.Record(21379010, card, "V", 4, DateTime.Now.AddDays(-1)));
        var vm = NewSellingViewModel();

        await vm.ShowCard(new CardMetaData { Acceptance = "21379010", CardNumber = card.ToString() });
        _events.GetEvent<SellMandantCardEvent>().Publish(new MetaTag { Acceptance = 21379010, MaxRounds = 4 });

        Assert.Equal("Karte ist bereits verkauft", vm.Message);
        Assert.Null(_dialogs.Shown);
        await using var context = new BrilaLiaContext();
        Assert.Equal(1, context.Datas.Count(t => t.Acceptance == 21379010 && t.CardNumber == card));
    }

    [Theory]
    [InlineData("15", "71212", "34567", "2")]
    [InlineData("40", "06381", "33393", "1")]
    public void Ean13_GivesTheReceiptsCodeItsCheckDigitAndBars(string country, string manufacturer, string product, string checkDigit)
    {
        var ean = new Ean13();

        var bars = (string)ean.Create(country, manufacturer, product);

        Assert.Equal(checkDigit, ean.ChecksumDigit);
        Assert.Equal(95, bars.Length);
        Assert.Equal("101", bars[..3]);
        Assert.Equal("01010", bars.Substring(45, 5));
        Assert.Equal("101", bars[^3..]);
    }

    private SellingViewModel NewSellingViewModel()
    {
        var view = new ViewDouble();
        var regionManager = new RegionManager();
        var region = new Region(KnownRegionNames.MainContentRegion);
        regionManager.Regions.Add(region);
        var vm = new SellingViewModel(view, _buttons, regionManager, _events, _service, null, _dialogs);
        region.Add(view);
        region.Activate(view);
        return vm;
    }

    private static async Task<bool> WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 50; i++, await Task.Delay(100))
            if (condition()) return true;
        return false;
    }

    private sealed class ViewDouble : ISellingView
    {
        public IViewModelFirst ViewModel { get; set; }
    }

    private sealed class Buttons : ISellingButtonRegionViewModel
    {
        public (string, int) Initialized;

        public IView View { get; set; }

        public IRegionManager ScopedRegionManager { get; set; }

        public Task InitializeAsync(string acceptance, int clubId)
        {
            Initialized = (acceptance, clubId);
            return Task.CompletedTask;
        }
    }

    /// <summary>Answers the customer dialog with OK, a buyer and the rounds the button offers.</summary>
    private sealed class Dialogs : IDialogService
    {
        public string Shown;

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Shown = name;
            callback(new DialogResult(ButtonResult.OK, new DialogParameters
            {
                { "Customer", new Customer { LastName = "Kunde", FirstName = "Karla", Email = "karla@example.org" } },
                { "Rounds", parameters.GetValue<int?>("MaxRounds") ?? 0 }
            }));
        }
    }
}
