using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using BrilaLia.Base.Events;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using BuchungsbelegLibrary;
using BuchungsbelegLibrary.Classes;
using BuchungsbelegLibrary.Selling;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Models;
using PelroRo.Services;
using Prism.Container.Unity;
using Prism.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using SellingCards.ViewModels;
using SellingCards.Views;

namespace BrilaLia.Tests.Selling;

/// <summary>
/// Selling a card (job 10) and its booking receipt (job 11). SellingViewModel runs without an
/// INavigationController (its members carry WPF types): the card is shown as CardInserted shows
/// what the reader gives, its buttons are the ones SellingButtonRegionViewModel builds (WPF
/// buttons, so a double takes the call), and the customer dialog is answered by a double of the
/// dialog service. The receipt goes through the container as BuchungsbelegModule registers it.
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

    [Fact]
    public async Task BookingReceipt_WritesThePdfWithTheCardNumbersAndTheirEanCodes()
    {
        var customer = new Customer { CustId = Guid.NewGuid().ToString(), LastName = "Beleg", FirstName = "Berta", Street = "Weg 1", PostCode = 12345, City = "Musterstadt" };
        await Databases.Add(customer);
        var folder = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("Templates", Path.Combine(AppContext.BaseDirectory, "Templates"));
        Environment.SetEnvironmentVariable("BookingReceiptPath", folder);
        GlobalFontSettings.FontResolver ??= new DejaVuFonts();
        var container = new UnityContainerExtension();
        container.RegisterInstance(typeof(IDataService), _service);
        new BuchungsbelegModule().RegisterTypes(container);
        var receipt = (SellingBookingReceipt)container.Resolve<ISellingBookingReceipt>();
        receipt.Source = new ObservableCollection<TempClass>
        {
            new() { Aktiv = true, AuftragsNr = 1, KundenNr = customer.Id, Kartentyp = "KüstenCard", Artikeltyp = "Karte", Menge = 2,
                    Karten1 = 1234567, Karten2 = 1234568, Mandant = 23701002, Vorgang = "Beleg-1" }
        };

        receipt.CreateBookingReceipt();

        var page = PdfReader.Open(Path.Combine(folder, "Beleg-1.pdf"), PdfDocumentOpenMode.Import).Pages[0];
        var text = PageText(page);
        Assert.Contains("Berta Beleg", text);
        Assert.Contains("Karten-Nr.: 1234567", text);
        Assert.Contains("App-Code: 1571 2123 4567", text);
        Assert.Contains("Karten-Nr.: 1234568", text);
        Assert.Contains("App-Code: 1571 2123 4568", text);
        // The bars: one rectangle per dark module of each card's EAN-13. 157121234567 weighs 88, so
        // its check digit is 2.
        var ean = container.Resolve<IEan13>();
        var dark = ((string)ean.Create("15", "71212", "34567")).Count(t => t == '1');
        Assert.Equal("2", ean.ChecksumDigit);
        dark += ((string)ean.Create("15", "71212", "34568")).Count(t => t == '1');
        Assert.Equal(dark, ContentReader.ReadContent(page).OfType<COperator>().Count(t => t.OpCode.Name == "re"));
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

    /// <summary>
    /// The text lines of the first page: the receipt's Unicode fonts write glyph numbers, which the
    /// font's ToUnicode map turns back into characters.
    /// </summary>
    private static string PageText(PdfPage page)
    {
        var fonts = page.Resources.Elements.GetDictionary("/Font");
        Dictionary<int, char> toUnicode = null;
        var text = new System.Text.StringBuilder();
        foreach (var op in ContentReader.ReadContent(page).OfType<COperator>())
        {
            if (op.OpCode.Name == "Tf")
            {
                var map = fonts.Elements.GetDictionary(((CName)op.Operands[0]).Name)?.Elements.GetDictionary("/ToUnicode");
                toUnicode = map == null ? null : Regex.Matches(Encoding.ASCII.GetString(map.Stream.UnfilteredValue), "<([0-9A-Fa-f]{4})>\\s*<([0-9A-Fa-f]{4})>\\s*<([0-9A-Fa-f]{4})>")
                    .SelectMany(m => Enumerable.Range(0, Convert.ToInt32(m.Groups[2].Value, 16) - Convert.ToInt32(m.Groups[1].Value, 16) + 1)
                        .Select(i => (Code: Convert.ToInt32(m.Groups[1].Value, 16) + i, Char: (char)(Convert.ToInt32(m.Groups[3].Value, 16) + i))))
                    .ToDictionary(t => t.Code, t => t.Char);
            }
            else if (op.OpCode.Name == "Tj")
            {
                var value = ((CString)op.Operands[0]).Value;
                text.Append(toUnicode == null ? value : string.Concat(value.Chunk(2).Select(t => toUnicode[t[0] << 8 | t[1]]))).Append('\n');
            }
        }
        return text.ToString();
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

    /// <summary>Linux has no Arial: every face the receipt asks for is DejaVu Sans.</summary>
    private sealed class DejaVuFonts : IFontResolver
    {
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new(bold ? "DejaVuSans-Bold" : "DejaVuSans");

        public byte[] GetFont(string faceName) => File.ReadAllBytes($"/usr/share/fonts/truetype/dejavu/{faceName}.ttf");
    }
}
