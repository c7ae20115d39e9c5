/*
 * Backs the settings screen by listing smart card readers whose names start with CHERRY,
 * preselecting the reader stored in configuration, and loading the station to read its NinerRounds
 * value. All of this loading happens in the constructor, which also attaches itself to the
 * injected view as its DataContext. Saving writes the chosen reader back to configuration, pushes
 * NinerRounds to the station, the navigation controller and the data service, then publishes
 * EnterNewCardEvent so the module shows a completion dialog.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation.Regions;
using SettingViews.Messages;
using SettingViews.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BrilaLia.Base.Attributes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SettingViews.ViewModels
{
    public class SettingViewModel : ViewModelBase, ISettingViewModel
    {

        #region private fields

        private readonly IRegionManager _parentRegionManager;
        private readonly ISmartCardManager _smartCardManager;
        private readonly INavigationController _navigationController;
        private readonly IDataService _dataService;
        private readonly IEventAggregator _eventAggregator;
        private IRegionManager _scopedRegionManager;
        private ICommand _loadedCommand;
        private ICommand _saveProxyCommand;
        private List<string> _readers;
        private string _activeReader;
        private IStation _station;

        #endregion

        #region public properties

        /// <summary>
        /// Gets the settings save proxy command.
        /// </summary>
        /// <value>The settings save proxy command.</value>
        public ICommand SaveProxyCommand => _saveProxyCommand ?? (_saveProxyCommand = new DelegateCommand(SaveProxyExecute));

        /// <summary>
        /// Gets the loaded window command.
        /// </summary>
        /// <value>The loaded window command.</value>
        public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(LoadedExecute));

        /// <summary>
        /// The initializer value true is always overwritten in the constructor, becoming false when
        /// the station has no stored value.
        /// </summary>
        private bool _ninerRounds = true;

        #endregion

        #region ctor

        public SettingViewModel(ISettingView view, IRegionManager parentRegionManager, ISmartCardManager smartCardManager, INavigationController navigationController, IDataService dataService, IEventAggregator eventAggregator)
        {
            _parentRegionManager = parentRegionManager;
            _smartCardManager = smartCardManager;
            _navigationController = navigationController;
            _dataService = dataService;
            _eventAggregator = eventAggregator;
            View = view;
            // Setting ViewModel on the view assigns its DataContext, which the bindings and the
            // view's Loaded handler depend on.
            View.ViewModel = this;
            // Upper-casing makes the prefix test case-insensitive, so a reader named "Cherry ST"
            // is kept and any other name is dropped; the result is a fresh list, possibly empty.
            Readers = _smartCardManager.GetListReaders().Where(tc => tc.ToUpper().StartsWith("CHERRY")).ToList();
            ActiveReader = _navigationController.ConfigurationRoot["Terminal:Auswahl"];
            // Result blocks the constructor until the station arrives, and int.Parse throws if
            // Acceptance is not a whole number.
            _station = _dataService.GetStation(_navigationController.ClubId, int.Parse(_navigationController.Mandant.Acceptance)).Result;
            // A missing stored value shows as unchecked in the view.
            NinerRounds = _station.NinerRounds ?? false;
            // The register and manual booking screens follow a stored value; none keeps theirs.
            if (_station.NinerRounds != null) _navigationController.Is9RoundsAllowed = NinerRounds;
        }

        #endregion

        #region public properties

        public IStation Station
        {
            get => _station;
            set => SetProperty(ref _station, value);
        }

        public string ActiveReader
        {
            get => _activeReader;
            set => SetProperty(ref _activeReader, value);
        }

        public List<string> Readers
        {
            get => _readers;
            set => SetProperty(ref _readers, value);
        }
        /// <summary>
        /// Assigned once in the constructor; this plain property raises no change notification.
        /// </summary>
        public IView View { get; set; }

        public IRegionManager ScopedRegionManager
        {
            get { return _scopedRegionManager; }
            set { SetProperty(ref _scopedRegionManager, value); }
        }

        public bool NinerRounds
        {
            get => _ninerRounds;
            set => SetProperty(ref _ninerRounds, value);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Loaded execute.
        /// </summary>
        private void LoadedExecute()
        {
        }

        /// <summary>
        /// Settings save proxy command.
        /// </summary>
        private void SaveProxyExecute()
        {
            // The selected reader becomes the stored reader choice.
            _navigationController.ConfigurationRoot["Terminal:Auswahl"] = ActiveReader;
            // The station is updated before UpdateStation so the saved record carries the new
            // value, and the controller flag is updated too so other screens see it immediately.
            _station.NinerRounds = NinerRounds;
            _navigationController.Is9RoundsAllowed = NinerRounds;
            _dataService.UpdateStation(_station);
            // The module's handler reads only the message text from this parameter and shows it
            // with an OK button.
            _eventAggregator.GetEvent<EnterNewCardEvent>().Publish(new DialogMessageParameter
                ("Vorgang abgeschlossen!", 0, System.Windows.Visibility.Visible, true));
        }

        #endregion
    }
}
