using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using BrilaLia.Tests.Infrastructure;
using ClosedXML.Excel;
using DataLibrary.Helpers;
using ExcelExport;
using PelroRo.Models;
using PelroRo.Services;

namespace BrilaLia.Tests.Screens;

/// <summary>
/// Statistics (job 14) and clearing print (job 15). Their view models and ClearingSchein need an
/// INavigationController, whose members carry WPF types, and the clearing figures are worked out
/// in a WPF view, so these tests drive the non-WPF code the screens call with the arguments they
/// pass: DataService.GetListData (the filter), Export (the Excel export) and DataService.GetData
/// (the clearing). Each test books its rows under a club of its own.
/// </summary>
[Collection("Databases")]
public class StatisticsAndClearingTests
{
    private const int KuestenCard = 23701002;
    private const int HeideGolfCard = 21379010;
    private static readonly DateTime Day = new(2024, 5, 14);

    private readonly int _club = Random.Shared.Next(100000, 999999);

    [Fact]
    public async Task StatisticFilter_GivesTheRowsAndTotalsOfThePeriod()
    {
        await Databases.Add(
            Row(1001, "3", 4500, Day.AddHours(9)),
            Row(1002, "9", 2500, Day.AddDays(1).AddHours(17)),
            Row(1003, "V", 19900, Day.AddHours(11)),
            Row(1004, "3", 4500, Day.AddDays(2).AddHours(8)),   // after the period
            Row(1005, "K", 0, Day.AddHours(10)),                // not a round or sale
            Row(1006, "3", 4500, Day.AddHours(12), club: _club + 1));

        // As StatisticViewModel filters with "Alle", no card numbers and the record type " ".
        List<IData> rows = Filter(" ", mandant: 0, cardStart: null, cardEnd: null);

        Assert.Equal(new int?[] { 1002, 1003, 1001 }, rows.Select(t => t.CardNumber));
        Assert.Equal(269.00m, (decimal)rows.Sum(t => t.Price) / 100.00M);
    }

    [Fact]
    public async Task StatisticFilter_NarrowsToRecordTypeProgrammeAndCardNumbers()
    {
        await Databases.Add(
            Row(2001, "3", 4500, Day.AddHours(9)),
            Row(2002, "9", 2500, Day.AddHours(10)),
            Row(2003, "3", 3000, Day.AddHours(11), acceptance: HeideGolfCard),
            Row(3001, "3", 4500, Day.AddHours(12)));

        Assert.Equal(new int?[] { 3001, 2003, 2001 }, Filter("3 ", 0, null, null).Select(t => t.CardNumber));
        Assert.Equal(new int?[] { 2003 }, Filter(" ", HeideGolfCard, null, null).Select(t => t.CardNumber));
        Assert.Equal(new int?[] { 2003, 2002, 2001 }, Filter(" ", 0, 2000, 2999).Select(t => t.CardNumber));
    }

    [Fact]
    public async Task ExcelExport_WritesTheMappedHeadingsAndOneRowPerRecord()
    {
        await Databases.Add(Row(4001, "3", 4500, Day.AddHours(9)), Row(4002, "V", 19900, Day.AddHours(8)));
        List<IData> rows = Filter(" ", 0, null, null);

        // The assignment of StatisticViewModel.ExportExcel.
        Dictionary<string, string> assignment = new()
        {
            { nameof(IData.CardNumber), "Karte" },
            { nameof(IData.DataType), "SA" },
            { nameof(IData.LastName), "Name" },
            { nameof(IData.FirstName), "Vorname" },
            { nameof(IData.ClubId), "DGV" },
            { nameof(IData.AccessDate), "Datum" },
            { nameof(IData.Price), "Preis" }
        };
        string path = new Export().ExportGenericListToExcel(rows, ExportStyle.Column, assignment);

        try
        {
            using XLWorkbook workbook = new(path);
            IXLWorksheet sheet = workbook.Worksheet(1);
            Assert.Equal(new[] { "Karte", "SA", "Name", "Vorname", "DGV", "Datum", "Preis" },
                sheet.Row(1).Cells(1, 7).Select(c => c.GetString()));
            Assert.Equal(new object[] { 4001.0, "3", "Muster", "Max", (double)_club, Day.AddHours(9), 4500.0 },
                sheet.Row(2).Cells(1, 7).Select(c => c.Value.IsDateTime ? c.Value.GetDateTime() : c.Value.IsNumber ? c.Value.GetNumber() : (object)c.Value.GetText()));
            Assert.Equal(4002.0, sheet.Cell(3, 1).GetDouble());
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

        Assert.Equal(new int?[] { 5004, 5003, 5002, 5001 }, rows.Select(t => t.CardNumber));
        Assert.Equal(new[] { "3", "V", "9", "3" }, rows.Select(t => t.DataType));
        Assert.Equal(new int?[] { -4500, 19900, 2500, 4500 }, rows.Select(t => t.Price));
    }

    private List<IData> Filter(string satzArt, int mandant, int? cardStart, int? cardEnd)
    {
        return NewDataService().GetListData(satzArt.Trim(), mandant, cardStart, cardEnd, Day, Day.AddDays(1), _club, _club);
    }

    private static DataService NewDataService() => new(null, null);

    private Data Row(int cardNumber, string dataType, int price, DateTime access, int acceptance = KuestenCard, int? club = null)
    {
        Data row = Databases.Record(acceptance, cardNumber, dataType, 0m, access, club ?? _club);
        row.Price = price;
        row.BillId = 0;
        return row;
    }
}
