using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Tests.Infrastructure;
using MandantenViews.ViewModels;
using MandantenViews.Views;
using PelroRo.Services;
using Prism.Container.Unity;
using Prism.Events;
using Prism.Ioc;
using Unity;

namespace BrilaLia.Tests.Screens;

/// <summary>
/// Choosing the card programme: the Mandant screen lists the club's programmes as tiles,
/// and the tile clicked becomes the controller's programme. The station settings are
/// shown on the register screen's choice, in RegisterTests. Each test works under a club of its own.
/// </summary>
[Collection("Databases")]
public class MandantenAndSettingsTests
{
    private readonly int _club = Random.Shared.Next(100000, 999999);
    private readonly EventAggregator _events = new();

    [Fact]
    public async Task ChoosingAProgramme_TheClickedTileOfTheClubBecomesTheProgramme()
    {
        await Databases.AddMandants((_club, 23701003, "KüstenCard flexi"), (_club, 21379010, "Heide-Golf-Card"),
            (_club + 1, 43636301, "GardeVex Card"));
        var controller = Reader.Controller(_events, _club);
        var vm = NewMandantenViewModel(controller);

        vm.LoadedCommand.Execute(null);
        Assert.True(await Reader.WaitFor(() => vm.MandantList?.Count == 2));
        var flexi = vm.MandantList.Single(t => t.Acceptance == "23701003");
        Assert.Equal("https://www.cardvendor.example/images/cardtypes/23701003.jpg", flexi.Path);
        flexi.SelectMandateExecute();

        Assert.Equal(MandantType.FenroLinFlexi, controller.Mandant);
        Assert.Equal("KüstenCard flexi gewählt", vm.Message);
    }

    [Fact]
    public void ChoosingAProgramme_UnknownAcceptanceThrowsAfterTheMessage()
    {
        var controller = Reader.Controller(_events, _club);
        var vm = NewMandantenViewModel(controller);
        var tile = new SingleMandantViewModel(new ViewDouble(), _events) { Acceptance = "12345678", Name = "Fremd" };

        Assert.Throws<ArgumentOutOfRangeException>(tile.SelectMandateExecute);
        Assert.Equal("Fremd gewählt", vm.Message);
        Assert.Equal(MandantType.FenroLin, controller.Mandant);
    }

    /// <summary>The Mandant screen as the shell opens it; its tiles come from the container.</summary>
    private MandantenViewModel NewMandantenViewModel(INavigationController controller)
    {
        var container = new UnityContainerExtension();
        container.Instance.RegisterInstance<IEventAggregator>(_events);
        container.Register<ISingleMandantViewModel, SingleMandantViewModel>();
        container.Register<ISingleMandantView, ViewDouble>();
        ContainerLocator.SetContainerExtension(container);
        return new MandantenViewModel(new ViewDouble(), null, controller, new DataService(controller, new WebApi()), _events);
    }

    private sealed class ViewDouble : IMandantenView, ISingleMandantView
    {
        public IViewModelFirst ViewModel { get; set; }
    }
}
