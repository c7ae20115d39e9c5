/*
 * Each test seeds rows through the Databases helpers or saves MongoDB entities, calls one
 * DataService method, and checks the result or reads the stored rows back through a fresh
 * BrilaLiaContext or DB.Find. The tests share their databases with the rest of the "Databases"
 * collection. Each test therefore takes its card numbers from Databases.NextCardNumber, so its
 * rows do not mix with those of other tests. Prices are seeded once and awaited by every test that
 * books or sells, because the amounts they assert are derived from those Price documents.
 */
using System.Globalization;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Tests.Infrastructure;
using MongoDB.Entities;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Contexts.Golfverwaltung;
using PelroRo.Models;
using PelroRo.Services;
using CommissionGroup = BrilaLia.Base.Classes.CommissionGroup;
using EnumDataType = PelroRo.MongoModels.EnumDataType;
using MongoData = PelroRo.MongoModels.Data;
using Price = PelroRo.MongoModels.Price;
using DiscountedPrice = PelroRo.MongoModels.DiscountedPrice;
using SoftwareState = PelroRo.MongoModels.SoftwareState;
using VerwaltungMandant = PelroRo.ModelsVerwaltung.Mandant;

namespace BrilaLia.Tests.PelroRo;

/// <summary>
/// The rules of DataService that the screens rest on, against PostgreSQL and the MongoDB stand-in:
/// the start-up programmes and update check, sale buttons, card status, bookings of a card, a
/// group and a typed number, a card's records, groups, rest rounds, buyers and a card change. The
/// service runs as one not yet initialised: for club 0.
/// </summary>
[Xunit.Collection("Databases")]
public class DataServiceTests
{
    /// <summary>
    /// The acceptance as a number; several calls pass it as the string "23701002" instead, so the
    /// two forms must stay equal.
    /// </summary>
    private const int FenroLin = 23701002;
    /// <summary>
    /// Lazy and static, so SeedPrices runs only on the first await across all tests of the class,
    /// and later tests await the same finished task instead of saving the three Price documents
    /// again.
    /// </summary>
    private static readonly Lazy<Task> Prices = new(SeedPrices);

    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own service, built
    /// with no controller.
    /// </summary>
    private readonly IDataService _service = new DataService(null!, new WebApi());

    [Fact]
    public async Task GetMandantenList_lists_the_known_card_programmes_of_the_club()
    {
        // Three mandates are saved, but only two come back: 12345678 is dropped and the other two
        // are mapped to their MandantType, in the order asserted below.
        await new GolfCustomer
        {
            CustomerId = 1, DgvNr = 0, Company1 = "Golfclub", Company2 = "", ShortName = "GC",
            Mandates = [new Mandate { Acceptance = FenroLin }, new Mandate { Acceptance = 43636301 }, new Mandate { Acceptance = 12345678 }]
        }.SaveAsync();

        var list = _service.GetMandantenList();

        Assert.Equal([(FenroLin, MandantType.FenroLin), (43636301, MandantType.GardeVex)], list.Select(t => (t.Item1, t.Item2)));
    }

    [Fact]
    public async Task CheckUpdate_offers_an_update_only_once_it_is_enabled_for_the_instance()
    {
        // The first call must leave exactly one SoftwareState for club 31, because
        // ExecuteSingleAsync below reads it and the test edits it.
        var first = await _service.CheckUpdate(31, 2);
        var state = await DB.Find<SoftwareState>().Match(t => t.ClubId == 31).ExecuteSingleAsync();
        // Both flags are set together, so this test does not tell which of them gates the offer.
        state.IsUpdateAvailable = true;
        state.IsEnabled = true;
        state.UpdateUrl = "https://updates.example/pelroro.zip";
        await state.SaveAsync();

        // The second call re-reads the edited document and now returns true with the stored
        // UpdateUrl.
        var second = await _service.CheckUpdate(31, 2);

        Assert.False(first.Item1);
        Assert.Null(first.Item2);
        Assert.True(second.Item1);
        Assert.Equal("https://updates.example/pelroro.zip", second.Item2.UpdateUrl);
    }

    [Theory]
    [InlineData(21379010, null, "139")]
    [InlineData(43636301, 4711, "199.50")]
    [InlineData(43636301, 4712, null)]
    public async Task GetMeta_gives_the_sale_buttons_with_the_club_price(int acceptance, int? clubId, string? price)
    {
        // Every case needs the seeded Price documents.
        await Prices.Value;

        // Case 21379010 without a club gives its SellingPrice of 139. Case 43636301 for club 4711
        // gives the discounted 199.50 instead of the 249.50 list price. Club 4712 has no discount
        // entry and gets no button at all.
        var metas = await _service.GetMeta(acceptance, false, clubId);

        // An empty expectation means no buttons; otherwise exactly one, whose restAmount is the
        // price. The price is parsed with the invariant culture because attributes cannot hold
        // decimals.
        Assert.Equal(price == null ? [] : new[] { decimal.Parse(price, CultureInfo.InvariantCulture) }, metas.Select(t => t.restAmount));
        // Every button carries the DisplayRow1 text of its Price and the acceptance that was asked
        // for.
        Assert.All(metas, t => Assert.Equal(("Zeile 1", acceptance), (t.soft, t.acceptance)));
    }

    [Theory]
    [InlineData("V", "5", true, true)]
    [InlineData("K", "5", true, false)]
    [InlineData("3", "0", false, true)]
    public async Task GetCardMetaData_reports_sold_unsold_and_used_up_cards(string newest, string rest, bool accessAllowed, bool sold)
    {
        // Case "V" with 5 rounds is sold and open. Case "K" with 5 is open but unsold. Case "3"
        // with 0 is sold (its earlier "V") but used up, so access is refused.
        var card = Databases.NextCardNumber();
        var restRounds = decimal.Parse(rest, CultureInfo.InvariantCulture);
        await Databases.Add(Databases.Card(FenroLin, card));
        // The extra sale lies an hour before the round, so the round stays the newest record.
        if (newest == "3") await Databases.Add(Databases.Record(FenroLin, card, "V", 1, DateTime.Now.AddHours(-2), clubId: 99));
        await Databases.Add(Databases.Record(FenroLin, card, newest, restRounds, DateTime.Now.AddHours(-1), clubId: 99));

        var response = await _service.GetCardMetaData(new CardMetaData { Acceptance = "23701002", CardNumber = card.ToString() });

        // RestRounds comes from the newest record, so it equals the rest seeded on it.
        Assert.Equal((accessAllowed, sold, restRounds), (response.IsAccessAllowed, response.ExistSoldData, response.RestRounds));
    }

    [Fact]
    public async Task GetCardMetaData_takes_a_card_without_a_validity_date_as_not_expired()
    {
        var card = Databases.NextCardNumber();
        var row = Databases.Card(FenroLin, card);
        // Databases.Card would set a date, so the validity is cleared before saving.
        row.ValidTill = null;
        await Databases.Add(row, Databases.Record(FenroLin, card, "V", 5, DateTime.Now.AddHours(-1), clubId: 99));

        var response = await _service.GetCardMetaData(new CardMetaData { Acceptance = "23701002", CardNumber = card.ToString() });

        Assert.True(response.IsAccessAllowed);
    }

    /// <summary>9 holes cost the 9-hole price and half a round; the register test books 18.</summary>
    [Fact]
    public async Task BookingAccess_for_a_card_records_9_holes_as_half_a_round()
    {
        await Prices.Value;
        var card = Databases.NextCardNumber();
        // The sale lies five minutes back, so the booking made below is the newest record.
        await Databases.Add(Databases.Card(FenroLin, card), Databases.Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));

        Assert.True(await _service.BookingAccess(card.ToString(), "9", "Muster", "Max", "max@example.org", FenroLin));

        var booking = Newest(FenroLin, card);
        // The price is stored in hundredths: Round9Price 25 becomes 2500, and 5 rounds minus a
        // half leave 4.5.
        Assert.Equal(("9", 2500), (booking.DataType, booking.Price));
        Assert.Equal(4.5m, await _service.GetRestRounds(card, FenroLin));
    }

    [Fact]
    public async Task BookingAccess_for_a_commission_group_records_the_round_and_counts_down()
    {
        await Prices.Value;
        var card = Databases.NextCardNumber();
        await Databases.Add(Databases.Card(FenroLin, card), Databases.Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));

        // "3" is the 18-hole type; the given last name is written onto the booking.
        Assert.True(await _service.BookingAccess(new CommissionGroup { CardNumber = card.ToString() }, "3", "Gruppe", "Gast", MandantType.FenroLin));

        var booking = Newest(FenroLin, card);
        // Round18Price 45.50 is stored as 4550 and the rest drops from 5 to 4.
        Assert.Equal(("3", 4550, "Gruppe"), (booking.DataType, booking.Price, booking.LastName));
        Assert.Equal(4m, await _service.GetRestRounds(card, FenroLin));
    }

    [Fact]
    public async Task SaveManuallAccess_sells_an_unsold_card_and_books_the_round()
    {
        await Prices.Value;
        var card = Databases.NextCardNumber();
        await Databases.Add(Databases.Card(FenroLin, card), Databases.Record(FenroLin, card, "K", 5, DateTime.Now.AddDays(-1)));

        // The card's only record is a "K" (unsold), so this call has to sell the card and book the
        // round.
        Assert.True(await _service.SaveManuallAccess("3", "23701002", card.ToString(), 0, DateTime.Today, "Hand", "Hanna"));

        await using var context = new BrilaLiaContext();
        var records = context.Datas.Where(t => t.Acceptance == FenroLin && t.CardNumber == card).OrderBy(t => t.AccessDate).ToList();
        // The "K" record does not remain: afterwards the card holds exactly a sale with 5 rounds,
        // followed by the round that leaves 4.
        Assert.Equal([("V", 5m), ("3", 4m)], records.Select(t => (t.DataType, t.RestRounds)));
    }

    [Theory]
    [InlineData("3", EnumDataType.FullRound)]
    [InlineData("9", EnumDataType.HalfRound)]
    public async Task SaveManuallAccess_records_the_round_and_its_price_in_euros_in_the_document_store(string holes, EnumDataType expected)
    {
        await Prices.Value;
        var card = Databases.NextCardNumber();
        await Databases.Add(Databases.Card(FenroLin, card), Databases.Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));

        await _service.SaveManuallAccess(holes, "23701002", card.ToString(), 0, DateTime.Today, "Hand", "Hanna");

        // Each booking is mirrored into MongoDB, where PId holds the relational Id. Its price
        // there is in euros, so 4550 hundredths must appear as 45.50.
        var booking = Newest(FenroLin, card);
        var mirrored = await DB.Find<MongoData>().Match(t => t.PId == booking.Id).ExecuteSingleAsync();
        Assert.Equal((expected, booking.Price / 100m), (mirrored.DataType, mirrored.Price));
    }

    [Theory]
    [InlineData("", new[] { "9", "3", "V" })]
    [InlineData("3", new[] { "3" })]
    public async Task GetListData_lists_a_card_bookings_and_sales_newest_first(string dataType, string[] expected)
    {
        var card = Databases.NextCardNumber();
        var day = new DateTime(2020, 6, 15, 10, 0, 0);
        // Card records at 10:00 (K), 11:00 (V), 12:00 (3) and 13:00 (9) on one day, plus a "3"
        // five days later that falls outside the range.
        await Databases.Add(Databases.Record(FenroLin, card, "K", 5, day), Databases.Record(FenroLin, card, "V", 5, day.AddHours(1)),
                  Databases.Record(FenroLin, card, "3", 4, day.AddHours(2)), Databases.Record(FenroLin, card, "9", 3.5m, day.AddHours(3)),
                  Databases.Record(FenroLin, card, "3", 2.5m, day.AddDays(5)));

        // Both date bounds are the midnight of that day, yet records up to 13:00 come back, so the
        // end bound covers the whole day. The card number is passed as both card arguments.
        var list = _service.GetListData(dataType, FenroLin, card, card, day.Date, day.Date, null, null);

        // An empty type gives 9, 3, V newest first, without the "K". Type "3" gives only that
        // day's round.
        Assert.Equal(expected, list.Select(t => t.DataType));
    }

    [Fact]
    public async Task GetGroups_lists_each_group_with_its_cards_in_order()
    {
        const int acceptance = 99000001;
        // Cards 502, 501 and the closed 503 are in group 9101, 601 is in 9102, and 701 is in no
        // group.
        await Databases.Add(Databases.Card(acceptance, 502, 9101), Databases.Card(acceptance, 501, 9101), Databases.Card(acceptance, 503, 9101, closed: true),
                  Databases.Card(acceptance, 601, 9102), Databases.Card(acceptance, 701));

        var groups = await _service.GetGroups(acceptance);

        // The card without a group is absent, and the closed card is still listed here. The cards
        // are sorted ascending and named "Gruppe " plus the number. The groups are sorted by the
        // test, so the service's group order is not checked.
        Assert.Equal([(9101, "Gruppe 9101", "501 502 503"), (9102, "Gruppe 9102", "601")],
            groups.OrderBy(t => t.GroupNr).Select(t => (t.GroupNr.Value, t.GroupName, string.Join(" ", t.Cards))));
    }

    [Fact]
    public async Task GetCardsByGroup_returns_the_open_cards_of_the_group_in_order()
    {
        // GetCardsByGroup is given no acceptance, so groups 9201 and 9202 must not be used by
        // cards of other tests.
        await Databases.Add(Databases.Card(FenroLin, 802, 9201), Databases.Card(FenroLin, 801, 9201), Databases.Card(FenroLin, 803, 9201, closed: true),
                  Databases.Card(FenroLin, 804, 9202));

        var cards = await _service.GetCardsByGroup(9201);

        // The closed 803 and 804 from another group drop out; the rest come back in ascending
        // order.
        Assert.Equal([801, 802], cards.Select(t => t.CardNumber));
    }

    [Theory]
    [InlineData(23701002, false, "4")]
    [InlineData(23701002, true, "4")]
    [InlineData(43636301, false, "4")]
    [InlineData(43636301, true, "0")]
    public async Task GetRestRounds_reads_the_newest_record_and_for_GardeVex_only_this_year(int acceptance, bool lastYear, string expected)
    {
        var card = Databases.NextCardNumber();
        // The newest record (rest 4) lands one hour ago, or at 1 June plus an hour of the previous
        // year.
        var time = lastYear ? new DateTime(DateTime.Now.Year - 1, 6, 1) : DateTime.Now.AddHours(-2);
        await Databases.Add(Databases.Record(acceptance, card, "V", 5, time), Databases.Record(acceptance, card, "3", 4, time.AddHours(1)));

        // 23701002 gives 4 in either year. For 43636301, last year's records count as 0 and this
        // year's give 4.
        Assert.Equal(decimal.Parse(expected, CultureInfo.InvariantCulture), await _service.GetRestRounds(card, acceptance));
    }

    [Theory]
    [InlineData("V", "Neu", "Musterstadt")]
    [InlineData("K", null, null)]
    public async Task GetCustomerByCard_returns_the_buyer_named_as_on_the_sale(string dataType, string? lastName, string? city)
    {
        var card = Databases.NextCardNumber();
        var custId = Guid.NewGuid().ToString();
        var record = Databases.Record(FenroLin, card, dataType, 5, DateTime.Now);
        (record.CustId, record.LastName) = (custId, "Neu");
        await Databases.Add(new Customer { CustId = custId, LastName = "Alt", FirstName = "Anna", Street = "", City = "Musterstadt" }, record);

        var customer = await _service.GetCustomerByCard(card.ToString(), MandantType.FenroLin);

        // For a sale, the last name comes from the record and the city from the Customer. For "K",
        // the result is a customer object whose fields are null, not null itself.
        Assert.Equal((lastName, city), (customer.LastName, customer.City));
    }

    [Fact]
    public async Task ChangeCardData_moves_the_records_to_the_new_card_and_closes_the_old_one()
    {
        var (oldCard, newCard) = (Databases.NextCardNumber(), Databases.NextCardNumber());
        // The new card's own "K" lies three days back; the old card's sale and round lie two and
        // one day back.
        await Databases.Add(Databases.Card(FenroLin, oldCard), Databases.Card(FenroLin, newCard),
                  Databases.Record(FenroLin, oldCard, "V", 5, DateTime.Now.AddDays(-2)), Databases.Record(FenroLin, oldCard, "3", 4, DateTime.Now.AddDays(-1)),
                  Databases.Record(FenroLin, newCard, "K", 5, DateTime.Now.AddDays(-3)));

        Assert.True(await _service.ChangeCardData(oldCard.ToString(), newCard.ToString(), "23701002"));

        await using var context = new BrilaLiaContext();
        // The old card stays but is closed, with the new card number formatted as eight digits as
        // its reason.
        Assert.Equal($"{newCard:00000000}", context.Cards.Single(t => t.Acceptance == FenroLin && t.CardNumber == oldCard).ClosedReason);
        Assert.False(context.Datas.Any(t => t.CardNumber == oldCard));
        // The new card ends with exactly the two moved records, its own "K" gone, each remarked
        // with the old number followed by a space.
        Assert.Equal([("V", $"{oldCard} "), ("3", $"{oldCard} ")],
            context.Datas.Where(t => t.CardNumber == newCard).OrderBy(t => t.AccessDate).Select(t => new { t.DataType, t.Remarks }).AsEnumerable().Select(t => (t.DataType, t.Remarks)));
    }

    private static Data Newest(int acceptance, int card)
    {
        using var context = new BrilaLiaContext();
        // Ties on AccessDate are broken by the higher Id. A new context per call sees what the
        // service has committed.
        return context.Datas.Where(t => t.Acceptance == acceptance && t.CardNumber == card).OrderByDescending(t => t.AccessDate).ThenByDescending(t => t.Id).First();
    }

    private static async Task SeedPrices()
    {
        // FenroLin's round prices drive the booking amounts above: 45.50 for 18 holes and 25 for
        // 9.
        await new Price { Acceptance = FenroLin, SellingPrice = 119m, Round18Price = 45.50m, Round9Price = 25m, DisplayRow1 = "Zeile 1", MaxRounds = 3 }.SaveAsync();
        await new Price { Acceptance = 21379010, SellingPrice = 139m, Round18Price = 40m, Round9Price = 22m, DisplayRow1 = "Zeile 1", MaxRounds = 4 }.SaveAsync();
        // No round prices here, and a discount only for club 4711, which drives the GetMeta cases.
        await new Price
        {
            Acceptance = 43636301, SellingPrice = 249.50m, DisplayRow1 = "Zeile 1", MaxRounds = 120,
            DiscountPrice = [new DiscountedPrice { ClubId = 4711, Price = 199.50m }]
        }.SaveAsync();
    }
}
