/*
 * Each test seeds Data rows through Row under its own club, mostly on the fixed Day, and then
 * drives one screen. The statistics tests build StatisticViewModel on a controller that knows two
 * programmes. Filter runs the filter command and waits for its completion message. The export test
 * finds its workbook by comparing the temp folder before and after. Prices are stored in
 * hundredths, so the totals shown are in whole units.
 */
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using BrilaLia.Tests.Infrastructure;
using ClosedXML.Excel;
using DataLibrary.Helpers;
using BrilaLia.Base.Regions;
using Prism.Events;
using StatisticViews.ViewModels;
using StatisticViews.Views;
using PelroRo.Models;
using PelroRo.Services;

namespace BrilaLia.Tests.Screens;

/// <summary>
/// Statistics and clearing print. The statistics screen filters, sums and
/// exports as its commands run; the clearing figures are worked out in a WPF view (ClearingSchein),
/// so the clearing test drives the DataService.GetData call that view makes with the arguments it
/// passes. Each test books its rows under a club of its own.
/// </summary>
[Collection("Databases")]
public class StatisticsAndClearingTests
{
    private const int KuestenCard = 23701002;
    private const int HeideGolfCard = 21379010;
    /// <summary>
    /// A fixed day in the past; the statistics range runs from it to the following day.
    /// </summary>
    private static readonly DateTime Day = new(2024, 5, 14);

    private readonly int _club = Random.Shared.Next(100000, 999999);

    [Fact]
    public async Task StatisticFilter_GivesTheRowsAndTotalsOfThePeriod()
    {
        // 1001, 1002 and 1003 fall in the range. 1004 lies past its end, 1005 is a "K", and 1006
        // belongs to the next club, so those three are excluded.
        await Databases.Add(
            Row(1001, "3", 4500, Day.AddHours(9)),
            Row(1002, "9", 2500, Day.AddDays(1).AddHours(17)),
            Row(1003, "V", 19900, Day.AddHours(11)),
            Row(1004, "3", 4500, Day.AddDays(2).AddHours(8)),   // after the period
            Row(1005, "K", 0, Day.AddHours(10)),                // not a round or sale
            Row(1006, "3", 4500, Day.AddHours(12), club: _club + 1));
        var vm = NewStatisticViewModel();

        await Filter(vm);

        // Newest first: 1002 on the second day, then 1003 at 11:00, then 1001 at 9:00.
        Assert.Equal(new int?[] { 1002, 1003, 1001 }, vm.FilterData.Select(t => t.CardNumber));
        // 4500 + 2500 + 19900 = 26900 hundredths, shown as 269.00 over 3 rows.
        Assert.Equal((269.00m, 3), (vm.Summe, vm.Anzahl));
    }

    [Fact]
    public async Task StatisticFilter_NarrowsToRecordTypeAndProgramme()
    {
        await Databases.Add(
            Row(2001, "3", 4500, Day.AddHours(9)),
            Row(2002, "9", 2500, Day.AddHours(10)),
            Row(2003, "3", 3000, Day.AddHours(11), acceptance: HeideGolfCard));
        var vm = NewStatisticViewModel();

        // The type value carries a trailing space; it keeps the 18-hole rows of both programmes,
        // newest first.
        vm.SatzArt = "3 ";
        await Filter(vm);
        Assert.Equal(new int?[] { 2003, 2001 }, vm.FilterData.Select(t => t.CardNumber));

        vm.SatzArt = " ";
        // " " stands for all types; PrinoLin maps to 21379010 through the controller's
        // MandantenList, so only the HeideGolfCard row is left.
        vm.SelectedItem = MandantType.PrinoLin.Name;
        await Filter(vm);
        Assert.Equal(new int?[] { 2003 }, vm.FilterData.Select(t => t.CardNumber));
    }

    [Fact]
    public async Task StatisticFilter_ReportsAClubThatIsNoNumberAndAQueryThatFailed()
    {
        var vm = NewStatisticViewModel();
        vm.ClubStart = "Deich";
        vm.ExecuteFilterCommand.Execute(null);
        // A non-numeric club is rejected at once, without any background work.
        Assert.Equal(("Club-Nr. ist keine Zahl", false), (vm.StatusMessage, vm.IsWorking));

        vm.ClubStart = _club.ToString();
        var connection = Environment.GetEnvironmentVariable("ConnectionStrings__BrilaLia");
        // Port 1 makes the query fail; the test relies on the connection string being read when
        // the query runs.
        Environment.SetEnvironmentVariable("ConnectionStrings__BrilaLia", "Host=127.0.0.1;Port=1;Username=postgres");
        try
        {
            vm.ExecuteFilterCommand.Execute(null);
            Assert.True(await Reader.WaitFor(() => !vm.IsWorking));
        }
        finally
        {
            // The real connection is restored even when an assertion fails, since the other tests
            // of the collection use it.
            Environment.SetEnvironmentVariable("ConnectionStrings__BrilaLia", connection);
        }
        Assert.StartsWith("Datenabruf fehlgeschlagen", vm.StatusMessage);
        // After a failure, the old rows are cleared and the count is 0.
        Assert.Equal((null, 0), (vm.FilterData, vm.Anzahl));
    }

    [Fact]
    public async Task ExcelExport_WritesTheMappedHeadingsAndOneRowPerRecord()
    {
        await Databases.Add(Row(4001, "3", 4500, Day.AddHours(9)), Row(4002, "V", 19900, Day.AddHours(8)));
        var vm = NewStatisticViewModel();
        await Filter(vm);
        // Exports already in the temp folder are recorded, so the new file can be told apart from
        // them.
        var before = Exports();

        vm.ExportCommand.Execute(null);

        // Exactly one new "Export_*.xlsx" must appear.
        string path = Assert.Single(Exports().Except(before));
        try
        {
            using XLWorkbook workbook = new(path);
            IXLWorksheet sheet = workbook.Worksheet(1);
            Assert.Equal(new[] { "Karte", "SA", "Name", "Vorname", "DGV", "Datum", "Preis" },
                sheet.Row(1).Cells(1, 7).Select(c => c.GetString()));
            // Each cell is read by its type, so numbers, dates and text compare. The DGV column
            // holds the club, and the price stays in hundredths. Row 2 is 4001 (9:00), above 4002
            // (8:00).
            Assert.Equal(new object[] { 4001.0, "3", "Muster", "Max", (double)_club, Day.AddHours(9), 4500.0 },
                sheet.Row(2).Cells(1, 7).Select(c => c.Value.IsDateTime ? c.Value.GetDateTime() : c.Value.IsNumber ? c.Value.GetNumber() : (object)c.Value.GetText()));
            Assert.Equal(4002.0, sheet.Cell(3, 1).GetDouble());
            // The fourth row is empty, so only the two records were written.
            Assert.True(sheet.Cell(4, 1).IsEmpty());
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task Clearing_GetsTheRoundsAndSalesOfTheProgrammeForTheDay()
    {
        await Databases.Add(
            Row(5001, "3", 4500, Day.AddHours(9)),
            Row(5002, "9", 2500, Day.AddHours(10)),
            Row(5003, "V", 19900, Day.AddHours(11)),
            Row(5004, "3", -4500, Day.AddHours(12)),            // a cancelled round
            Row(5005, "3", 4500, Day.AddDays(-1).AddHours(9)),  // the day before
            Row(5006, "3", 3000, Day.AddHours(9), acceptance: HeideGolfCard));

        // As ClearingSchein asks for the chosen programme's acceptance and the settlement type "Alle"
        // over one day from midnight to its end, the screen's default range for today.
        List<IData> rows = NewDataService().GetData(_club, KuestenCard, false, ClearingType.All.Value, Day, Day.EndOfDay());

        // 5001 to 5004 are the day's rows, newest first, the cancelled round included with its
        // negative price. The day before and the other programme are excluded.
        Assert.Equal(new int?[] { 5004, 5003, 5002, 5001 }, rows.Select(t => t.CardNumber));
        Assert.Equal(new[] { "3", "V", "9", "3" }, rows.Select(t => t.DataType));
        Assert.Equal(new int?[] { -4500, 19900, 2500, 4500 }, rows.Select(t => t.Price));
    }

    /// <summary>The statistics screen of the club, for the day of the rows and the day after.</summary>
    private StatisticViewModel NewStatisticViewModel()
    {
        // The controller is given both programmes, so the screen can map a programme name to its
        // acceptance.
        var controller = Reader.Controller(new EventAggregator(), _club);
        controller.MandantenList = [Tuple.Create(KuestenCard, MandantType.FenroLin), Tuple.Create(HeideGolfCard, MandantType.PrinoLin)];
        return new StatisticViewModel(new ViewDouble(), null, controller, new DataService(controller, new WebApi()))
        {
            DateStart = Day,
            DateEnd = Day.AddDays(1)
        };
    }

    /// <summary>Runs the filter command and waits for its background work to end.</summary>
    private static async Task Filter(StatisticViewModel vm)
    {
        // Clearing the message first keeps WaitFor from matching the "Vorgang beendet" of an
        // earlier Filter in the same test.
        vm.StatusMessage = null;
        vm.ExecuteFilterCommand.Execute(null);
        Assert.True(await Reader.WaitFor(() => vm.StatusMessage == "Vorgang beendet"));
    }

    /// <summary>
    /// The export lands in the temp folder under this pattern.
    /// </summary>
    private static string[] Exports() => Directory.GetFiles(Path.GetTempPath(), "Export_*.xlsx");

    /// <summary>
    /// The service gets no controller and no WebApi; the club is passed straight to GetData.
    /// </summary>
    private static DataService NewDataService() => new(null, null);

    private sealed class ViewDouble : IStatisticView
    {
        public IViewModelFirst ViewModel { get; set; }
    }

    private Data Row(int cardNumber, string dataType, int price, DateTime access, int acceptance = KuestenCard, int? club = null)
    {
        // Record takes no price, so the price is set afterwards; the rest is 0, and the club
        // defaults to the test's own.
        Data row = Databases.Record(acceptance, cardNumber, dataType, 0m, access, club ?? _club);
        row.Price = price;
        row.BillId = 0;
        return row;
    }
}
