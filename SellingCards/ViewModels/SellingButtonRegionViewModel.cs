/*
 * Builds a list of selling buttons from metadata fetched for an acceptance code and announces a
 * card sale when one is clicked. The constructor links the view to this view model. Awaiting
 * InitializeAsync fills ItemsSource, and each button's click publishes a tag built from its own
 * meta through the event aggregator.
 */
using CommonControlLibrary;
using PelroRo.Services;
using Prism.Events;
using Prism.Navigation.Regions;
using SellingCards.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SellingCards.ViewModels
{
    public class SellingButtonRegionViewModel : ViewModelBase, ISellingButtonRegionViewModel, IViewModelFirst
    {
        private readonly IDataService _dataService;
        private readonly IWebApi _webApi;
        private readonly IEventAggregator _eventAggregator;

        private IRegionManager _scopedRegionManager;
        private ObservableCollection<ButtonSelling> _itemsSource;

        public IView View { get; set; }

        public IRegionManager ScopedRegionManager
        {
            get => _scopedRegionManager;
            set => SetProperty(ref _scopedRegionManager, value);
        }

        public async Task InitializeAsync(string acceptance, int clubId)
        {
            // The collection is replaced before the await, so bound views show an empty list while
            // data loads. Calling this again drops the earlier buttons.
            ItemsSource = new ObservableCollection<ButtonSelling>();

            // int.Parse throws a FormatException if acceptance is not numeric. The club id is only
            // sent when acceptance equals the GardeVex acceptance; otherwise null is passed.
            var metas = await _dataService.GetMeta(int.Parse(acceptance), false, acceptance == MandantType.GardeVex.Acceptance ? clubId : null);

            foreach (var meta in metas)
            {
                // Tag keeps the whole meta on the button, and the top margin of 8 spaces the
                // stacked buttons.
                var button = new ButtonSelling
                {
                    Text1 = meta.soft,
                    Text2 = meta.hard,
                    Text3 = meta.cardType,
                    Margin = new Thickness(0, 8, 0, 0),
                    Tag = meta
                };
                // The handler captures this iteration's meta, since each foreach pass has its own
                // variable. It runs on release of any mouse button.
                button.PreviewMouseUp += async (s, e) =>
                {
                    // Acceptance is taken from the meta's acceptance, not from the code passed to
                    // InitializeAsync. RoundPrice comes from maxAmount (the 18-hole price), MaxRounds
                    // from the tuple's mandant field, which carries the price's MaxRounds.
                    var tag = new MetaTag()
                    {
                        Acceptance = meta.acceptance,
                        RoundPrice = meta.maxAmount,
                        MaxRounds = meta.mandant,
                        SellPrice = meta.sellingAmount,
                        DiscountedPrice = meta.restAmount
                    };
                    _eventAggregator.GetEvent<SellMandantCardEvent>().Publish(tag);
                };
                ItemsSource.Add(button);
            }
        }

        public ObservableCollection<ButtonSelling> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }
        public SellingButtonRegionViewModel(ISellingButtonRegionView view, IDataService dataService, IWebApi webApi, IEventAggregator eventAggregator)
        {
            _dataService = dataService;
            _webApi = webApi;
            _eventAggregator = eventAggregator;

            // View is assigned first so that the view's ViewModel can be set to this instance.
            View = view;
            View.ViewModel = this;
        }
    }
}
