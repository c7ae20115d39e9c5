using System.Globalization;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using MongoDB.Entities;
using PelroRo.Services;
using Prism.Events;
using RegisterRound.ViewModels;
using RegisterRound.Views;
using static BrilaLia.Tests.Infrastructure.Databases;
using Price = PelroRo.MongoModels.Price;

namespace BrilaLia.Tests.RegisterRound;

/// <summary>
/// The register screen (jobs 6 to 9). No INavigationController can be built here (its ShowMessage
/// members carry WPF types), so RegisterViewModel runs without one where its paths need none: a
/// card shown and booked. The manual booking needs the controller (club, mandant), so it goes
/// through the DataService call its view model makes; the group booking and the record list are
/// the DataService tests' BookingAccess for a commission group and GetListData.
/// </summary>
[Xunit.Collection("Databases")]
public class RegisterTests
{
    private const int FenroLin = 23701002;

    private readonly IDataService _service = new DataService(null!, new WebApi());

    [Theory]
    [InlineData("3", "4", "18 Loch gebucht")]
    [InlineData("9", "4.5", "9 Loch gebucht")]
    public async Task Register_BooksHolesOnASoldCard(string holes, string rest, string message)
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));
        var vm = NewRegisterViewModel();

        await vm.ShowCard(Meta(card));
        Assert.True(vm.BookingEnabled);
        await vm.Book(holes);

        Assert.Equal(message, vm.Message);
        Assert.Equal(decimal.Parse(rest, CultureInfo.InvariantCulture), await _service.GetRestRounds(card, FenroLin));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Register_RefusesAClosedOrUsedUpCard(bool closed)
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card, closed: closed), Record(FenroLin, card, "V", 1, DateTime.Now.AddHours(-2), clubId: 99));
        if (!closed) await Add(Record(FenroLin, card, "3", 0, DateTime.Now.AddHours(-1), clubId: 99));
        var vm = NewRegisterViewModel();

        await vm.ShowCard(Meta(card));

        Assert.False(vm.BookingEnabled);
        Assert.False(vm.BookCommand.CanExecute());
        if (closed) Assert.StartsWith("Karte gesperrt", vm.Message);
    }

    [Fact]
    public async Task ManualBook_BooksATypedCardNumberThatTheRegisterThenShows()
    {
        var card = NextCardNumber();
        await Add(Card(FenroLin, card), Record(FenroLin, card, "V", 5, DateTime.Now.AddMinutes(-5)));

        // As ManualBookViewModel books "9 Loch": the chosen programme's acceptance, the typed number.
        Assert.True(await _service.SaveManuallAccess("9", "23701002", card.ToString(), 0, DateTime.Today, "Hand", "Hanna"));

        var vm = NewRegisterViewModel();
        await vm.ShowCard(Meta(card));
        Assert.Equal(4.5m, vm.CardNumberControl.CardStatus.RestRounds);
    }

    private RegisterViewModel NewRegisterViewModel() =>
        new(new ViewDouble(), new CardNumberControlViewModel(new ViewDouble()), null, new EventAggregator(), null, _service, null, null);

    private static CardMetaData Meta(int card) => new() { Acceptance = "23701002", CardNumber = card.ToString("00000000") };

    private sealed class ViewDouble : IRegisterView, ICardNumberControlView
    {
        public IViewModelFirst ViewModel { get; set; }
    }
}
