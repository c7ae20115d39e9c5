/*
 * Backs the group booking screen: it loads the hotel's commission groups, lets the user pick one
 * group and toggle its guests, then hands the pick to the register screen.
 * InitializeCommissionGroups adds a caption row and then appends the containers built by
 * GetCommissionGroups. That method asks the data service for the groups of the current mandant's
 * acceptance and, for each group, for its cards, card metadata, rest rounds and customers.
 * SelectedGroup, ResetExecute and SelectionCounter all work on the selected container's guest
 * list, so the invert-button label stays in step with it. Cancel and Apply both replace the main
 * content region with the register view, and only Apply passes the selected group and starts
 * booking there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataLibrary.Pelroro;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Regions;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using IView = BrilaLia.Base.Regions.IView;

namespace GroupBooking.ViewModels
{
    public class GroupBookingViewModel : ViewModelBase, IGroupBookingViewModel
    {
        private readonly IRegionManager _parentRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContainerProvider _containerProvider;
        private readonly IDataService _dataService;
        private readonly INavigationController _navigationController;
        private IRegionManager _scopedRegionManager;
        /// <summary>
        /// Acceptance codes matched against each card in MakeCommissionGroupContainers to pick its
        /// MandantType.
        /// </summary>
        private const int FenroLin = 23701002;
        private const int FenroLinFlexi = 23701003;
        private const int PrinoLin = 21379010;
        public GroupBookingViewModel(Views.IGroupBookingView view, IRegionManager parentRegionManager,
            IEventAggregator eventAggregator, IContainerProvider containerProvider, IDataService dataService,
            INavigationController navigationController)
        {
            _parentRegionManager = parentRegionManager;
            _eventAggregator = eventAggregator;
            _containerProvider = containerProvider;
            _dataService = dataService;
            _navigationController = navigationController;
            // The view's ViewModel setter puts this object into its DataContext, which is how the
            // XAML bindings reach these properties.
            View = view;
            View.ViewModel = this;
            Message = "Hotelmodus aktiv";
            // Groups starts empty rather than null, so bindings and the Add calls in
            // InitializeCommissionGroups have a collection from the start.
            Groups = [];
        }

        public async Task InitializeCommissionGroups()
        {
            // Caption row: its GroupNr stays unset, so CommissionGroupTemplateSelector draws it
            // with the header template. It is added before the first await, so it shows before any
            // data arrives.
            Groups.Add(new CommissionGroupContainer()
            {
                CardLabel = "Kartentyp",
                GroupName = "Gruppenname",
                Commissioner = "Hotel",
            });
            var containers = await GetCommissionGroups();
            foreach (var container in containers) Groups.Add(container);
        }

        private ICommand _cancelCommand;
        private ICommand _applyCommand;
        private ICommand _resetCommand;
        private string _message;
        private ObservableCollection<CommissionGroupContainer> _groups;
        private CommissionGroupContainer _selectedGroup;
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelExecute));
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyExecute));
        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(ResetExecute));

        public string SelectionCounter
        {
            get => _selectionCounter;
            set => SetProperty(ref _selectionCounter, value);
        }

        private string _selectionCounter = "Auswahl umkehren";

        private void ResetExecute()
        {
            // cnt stays 0, so val is read from each guest in turn and every checkbox is flipped on
            // its own rather than set to one shared value. With no group (or the caption row)
            // selected there is nothing to flip.
            var groups = SelectedGroup?.Groups;
            if (groups == null) return;
            var val = false;
            var cnt = 0;
            foreach (var group in groups)
            {
                if (cnt == 0)
                {
                    val = group.IsCustomerChecked;
                }

                group.IsCustomerChecked = !val;
            }

            // Worked example: guests checked true, false, true become false, true, false, so the
            // label reads Auswahl (1) umkehren.
            SelectionCounter = $"Auswahl ({groups.Where(t => t.IsCustomerChecked).Count()}) umkehren";
        }

        private async Task<IEnumerable<CommissionGroupContainer>> GetCommissionGroups()
        {
            // Mandant.Acceptance must hold a decimal integer string; otherwise int.Parse throws
            // and no groups load.
            var groups = await _dataService.GetGroups(int.Parse(_navigationController.Mandant.Acceptance));
            return await MakeCommissionGroupContainers(groups);
        }

        private async Task<List<CommissionGroupContainer>>
            MakeCommissionGroupContainers(List<IGroup> groups)
        {
            var containers = new List<CommissionGroupContainer>();
            // Groups come in GroupNr order. In LINQ ordering a null number sorts first, and it is
            // then stored as 0.
            foreach (var group in groups.OrderBy(t => t.GroupNr))
            {
                var container = new CommissionGroupContainer()
                {
                    GroupNr = group.GroupNr.GetValueOrDefault(),
                    GroupName = group.GroupName ?? string.Empty,
                    Groups = new List<CommissionGroup>()
                };
                var cards = await _dataService.GetCardsByGroup(group.GroupNr.GetValueOrDefault());
                var nr = 0;
                foreach (var card in cards)
                {
                    // These container fields are rewritten for every card, so Commissioner comes
                    // from the last card that reaches this point.
                    container.Commissioner = card.ClubName ?? string.Empty;
                    container.GroupNr = group.GroupNr.GetValueOrDefault();
                    container.GroupName = group.GroupName ?? string.Empty;
                    // Card numbers are zero-padded to eight digits for the metadata and customer
                    // lookups, so 1234 becomes 00001234; the guest's own CardNumber keeps the
                    // unpadded form.
                    var cardMeta = await _dataService.GetCardMetaData(new CardMetaData()
                    {
                        Acceptance = card.Acceptance.ToString(),
                        CardNumber = card.CardNumber.ToString().PadLeft(8, '0'),
                        ClubId = _navigationController.ClubId
                    }, false);
                    var mandant = default(MandantType);
                    var restRounds = await _dataService.GetRestRounds(card.CardNumber, card.Acceptance.GetValueOrDefault());
                    // A card with no rest rounds is dropped before it can set the card label or
                    // add a guest.
                    if (restRounds == 0)
                    {
                        continue;
                    }

                    // Worked example: acceptance 23701002 with 5 rest rounds maps to FenroLinMaxi,
                    // and with 3 rest rounds to FenroLinMini. Codes outside the three constants
                    // leave mandant at its default.
                    switch (card.Acceptance)
                    {
                        case FenroLin:
                            mandant = restRounds == 5 ? MandantType.FenroLinMaxi : MandantType.FenroLinMini;
                            break;
                        case FenroLinFlexi:
                            mandant = MandantType.FenroLinFlexi;
                            break;
                        case PrinoLin:
                            mandant = MandantType.PrinoLin;
                            break;
                    }

                    // Like Commissioner, the label ends up coming from the last card that got past
                    // the rest-round check.
                    container.CardLabel = mandant?.Name;

                    var customer = await _dataService.GetCustomerByCard(card.CardNumber.ToString().PadLeft(8, '0'), mandant);
                    // When a customer record exists, the guest name comes from the card metadata;
                    // otherwise it comes from the card's own first and last name.
                    if (customer != null)
                    {
                        // A guest is pre-checked only when the metadata reports rest rounds above
                        // zero.
                        var commissionGroup = new CommissionGroup()
                        {
                            CardNumber = card.CardNumber.ToString(),
                            Name = (cardMeta.FirstName + " " + cardMeta.Name).Trim(),
                            IsActive = true,
                            IsCustomerChecked = cardMeta.RestRounds.GetValueOrDefault() > 0.00M,
                            RestRoundsLocal = cardMeta.MaxClubAccesses,
                            RestRoundsTotal = cardMeta.RestRounds.GetValueOrDefault(),
                            Title = "KüstenCard"
                        };
                        // Only this branch skips a guest whose metadata total is 0; the branch
                        // without a customer adds such a guest.
                        if (commissionGroup.RestRoundsTotal == 0)
                        {
                            continue;
                        }
                        // Nr is raised only for guests actually added, so skipped cards leave no
                        // gap: if cards A is added, B is skipped and C is added, they are numbered
                        // 1 and 2.
                        commissionGroup.Nr = ++nr;
                        container.Groups.Add(commissionGroup);
                    }
                    else
                    {
                        container.Groups.Add(new CommissionGroup()
                        {
                            CardNumber = card.CardNumber.ToString(),
                            Name = (card.FirstName + " " + card.LastName).Trim(),
                            IsActive = true,
                            IsCustomerChecked = cardMeta.RestRounds.GetValueOrDefault() > 0.00M,
                            Nr = ++nr,
                            RestRoundsLocal = cardMeta.MaxClubAccesses,
                            RestRoundsTotal = cardMeta.RestRounds.GetValueOrDefault(),
                            Title = "KüstenCard"
                        });
                    }
                }
                
                // Groups with no remaining guest are not shown at all.
                if (container.Groups.Count > 0)
                {
                    containers.Add(container);
                }
            }
            return containers;
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public ObservableCollection<CommissionGroupContainer> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

        /// <summary>
        /// Setting a group refreshes the count on the invert button; no group or the caption row
        /// (which has no guests) counts 0.
        /// </summary>
        public CommissionGroupContainer SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                SetProperty(ref _selectedGroup, value);
                SelectionCounter = $"Auswahl ({value?.Groups?.Where(t => t.IsCustomerChecked).Count() ?? 0}) umkehren";
            }
        }


        public IView View { get; set; }

        public IRegionManager ScopedRegionManager
        {
            get => _scopedRegionManager;
            set => SetProperty(ref _scopedRegionManager, value);
        }
        private void CancelExecute()
        {
            var vm = _containerProvider.Resolve<IRegisterViewModel>();

            var region = _parentRegionManager.Regions[KnownRegionNames.MainContentRegion];
            // Existing views are deactivated before the register view is added and activated, so
            // only one view stays active in the main content region.
            ViewsHelper.DeactivateActiveViews(region);
            // The true argument asks Prism for a new scoped region manager for this view. It is
            // handed to the register view model so that view's own regions stay separate from the
            // parent's.
            var scopedRegionManager = region.Add(vm.View, null, true);
            region.Activate(vm.View);

            vm.ScopedRegionManager = scopedRegionManager;
        }

        private void ApplyExecute()
        {
            var vm = _containerProvider.Resolve<IRegisterViewModel>();

            var region = _parentRegionManager.Regions[KnownRegionNames.MainContentRegion];
            ViewsHelper.DeactivateActiveViews(region);
            var scopedRegionManager = region.Add(vm.View, null, true);
            region.Activate(vm.View);

            vm.ScopedRegionManager = scopedRegionManager;
            // From here on Apply differs from Cancel: the register screen receives the selected
            // container and is switched into group booking with booking enabled.
            vm.CommissionGroupContainer = SelectedGroup;
            vm.GroupBookingStarted = true;
            vm.ShowMessage("Hotelmodus gestartet");
            vm.BookingEnabled = true;
        }
    }
}
