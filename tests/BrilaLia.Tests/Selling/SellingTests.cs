/*
 * Drives the selling screen end to end against the test databases. A card is put on the test
 * reader, and a card-attached event makes the screen read it. A sell event, standing in for a
 * button press, then completes the sale through the dialog double. The sale is checked in the
 * relational context, and the test polls until the card's MongoDB document appears; the card is
 * then attached again and must be reported as sold. The event aggregator, buttons double and
 * dialogs double are fields used by the view model helper, and xUnit makes a new class instance
 * for each test, so no state carries over between tests.
 */
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using BuchungsbelegLibrary.Classes;
using MongoDB.Entities;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using PelroRo.Services;
using Prism.Dialogs;
using Prism.Events;
using Prism.Navigation.Regions;
using SellingCards.ViewModels;
using SellingCards.Views;
using MongoCard = PelroRo.MongoModels.Card;

namespace BrilaLia.Tests.Selling;

/// <summary>
/// Selling a card and the EAN-13 code of its booking receipt. The card is put
/// on the reader and the selling screen reads it when the reader tells of it, then sells it to
/// the customer with the card's owner and its MongoDB document; its buttons are the
/// ones SellingButtonRegionViewModel builds (WPF buttons, so a double takes the call), and the
/// customer dialog is answered by a double of the dialog service.
/// </summary>
[Xunit.Collection("Databases")]
public class SellingTests
{
    private const int Club = 43013;

    private readonly EventAggregator _events = new();
    private readonly Buttons _buttons = new();
    private readonly Dialogs _dialogs = new();

    [Theory]
    [InlineData(23701002, 3, "EnterNewCard", 11900, "KüstenCard", false)]
    [InlineData(23701002, 5, "EnterNewCard", 18500, "KüstenCard", false)]
    [InlineData(23701003, 5, "EnterNewFlexi", 9900, "KüstenCard flexi", true)]
    [InlineData(21379010, 4, "EnterNewCard", 13900, "Heide-Golf-Card", false)]
    [InlineData(43636301, 120, "EnterNewCard", 25000, "GardeVex Card", false)]
    public async Task Sale_SellsTheCardOnTheReaderByTheButtonPressed(int acceptance, int rounds, string dialog, int price, string label, bool stock)
    {
        // A fresh card number per case keeps the single-row lookups on acceptance and card number
        // unambiguous.
        var card = Databases.NextCardNumber();
        // Only the stocked case first stores the card with a "K" record dated yesterday; that
        // record carries the price the sale must end with.
        if (stock)
        {
            var stockRecord = Databases.Record(acceptance, card, "K", rounds, DateTime.Now.AddDays(-1));
            stockRecord.Price = price;
            await Databases.Add(Databases.Card(acceptance, card), stockRecord);
        }
        string shellLabel = null;
        // The third argument keeps a strong reference, so the capturing lambda is not collected
        // before the label arrives; it subscribes before the view model exists so no publication
        // is missed.
        _events.GetEvent<SetMandantLabelEvent>().Subscribe(t => shellLabel = t, ThreadOption.PublisherThread, true);
        var vm = NewSellingViewModel();

        Reader.Insert(acceptance.ToString(), card);
        // The screen reads the card only when this event arrives, so the card must be inserted
        // first.
        _events.GetEvent<CardAttachedEvent>().Publish();
        Assert.True(await Reader.WaitFor(() => vm.Message == "Bitte Kartentyp wählen"));
        // Acceptance reaches the buttons as a string, so the expected tuple converts it.
        Assert.Equal((acceptance.ToString(), Club), _buttons.Initialized);
        Assert.Equal(label, shellLabel);
        // Stands for a sell button; the rounds given as MaxRounds come back from the dialog double
        // and must appear on the sale.
        _events.GetEvent<SellMandantCardEvent>().Publish(new MetaTag { Acceptance = acceptance, MaxRounds = rounds, SellPrice = 250m });

        // The PIN is set only after the sale has been stored, so waiting for it orders the
        // database checks after the write.
        Assert.True(await Reader.WaitFor(() => !string.IsNullOrEmpty(vm.Pin)));
        Assert.Equal(dialog, _dialogs.Shown);
        await using (var context = new BrilaLiaContext())
        {
            var sale = context.Datas.Single(t => t.Acceptance == acceptance && t.CardNumber == card);
            Assert.Equal(("V", rounds, price, "Kunde"), (sale.DataType, sale.MaxRounds, sale.Price, sale.LastName));
            Assert.Equal((sale.KundenPin, $"Karte {card} verkauft"), (vm.Pin, vm.Message));
            var customer = context.Customers.Single(t => t.CustId == sale.CustId);
            Assert.Equal(("Kunde", "Karla", acceptance), (customer.LastName, customer.FirstName, customer.Acceptance));
            Assert.Equal("Kunde", context.Cards.Single(t => t.Acceptance == acceptance && t.CardNumber == card).LastName);
        }
        // The MongoDB document appears asynchronously, so it is polled; the predicate is
        // synchronous, hence the blocking GetResult.
        Assert.True(await Reader.WaitFor(() =>
            DB.Find<MongoCard>().Match(t => t.Acceptance == acceptance && t.CardNumber == card).ExecuteAnyAsync().GetAwaiter().GetResult()));

        // Put on the reader again, the card reads as sold.
        _events.GetEvent<CardAttachedEvent>().Publish();
        Assert.True(await Reader.WaitFor(() => vm.Message == "Karte ist bereits verkauft"));
    }

    [Fact]
    public void Ean13_GivesTheReceiptsCodeItsCheckDigitAndBars()
    {
        var ean = new Ean13();

        var bars = (string)ean.Create("40", "06381", "33393");

        // By the EAN-13 rule, digits of 400638133393 weighted 1 and 3 alternately sum to 20 plus
        // 69, which is 89, and 10 minus 9 gives 1.
        Assert.Equal("1", ean.ChecksumDigit);
        // The pattern is 3 guard modules, six digits of 7 modules, a 5-module middle guard, six
        // more digits and 3 end modules: 3+42+5+42+3 = 95.
        Assert.Equal(95, bars.Length);
        Assert.Equal("101", bars[..3]);
        // The middle guard starts after 3 + 6×7 = 45 modules.
        Assert.Equal("01010", bars.Substring(45, 5));
        Assert.Equal("101", bars[^3..]);
    }

    private SellingViewModel NewSellingViewModel()
    {
        // The same controller is handed to both the data service and the view model, so both work
        // with the card on the reader.
        var controller = Reader.Controller(_events, Club);
        var dataService = new DataService(controller, new WebApi());
        dataService.Initialize(Club);
        var view = new ViewDouble();
        var regionManager = new RegionManager();
        var region = new Region(KnownRegionNames.MainContentRegion);
        regionManager.Regions.Add(region);
        var vm = new SellingViewModel(view, _buttons, regionManager, _events, dataService, controller, _dialogs);
        // The view is added to the main content region and activated, so it is that region's
        // active view.
        region.Add(view, null, true);
        region.Activate(view);
        return vm;
    }

    private sealed class ViewDouble : ISellingView
    {
        public IViewModelFirst ViewModel { get; set; }
    }

    private sealed class Buttons : ISellingButtonRegionViewModel
    {
        /// <summary>
        /// Stays (null, 0) until the view model initializes the buttons.
        /// </summary>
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
            // The callback runs at once with OK. Rounds echoes the MaxRounds parameter, or 0 when
            // it is absent.
            callback(new DialogResult(ButtonResult.OK, new DialogParameters
            {
                { "Customer", new Customer { LastName = "Kunde", FirstName = "Karla", Email = "karla@example.org" } },
                { "Rounds", parameters.GetValue<int?>("MaxRounds") ?? 0 }
            }));
        }
    }
}
