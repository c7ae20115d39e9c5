/*
 * Holds the Mandants of the current club and turns the user's pick into the shared navigation
 * controller's Mandant. The view's Loaded event runs LoadedCommand, which fills MandantList with
 * one SingleMandantViewModel per mandate from the data service. A pick arrives in one of two ways:
 * as a MandateChanged event published by an entry and handled in the constructor's subscription,
 * or as a tag passed to SelectMandantExecute. Both ways map an acceptance code to a MandantType.
 */
using System;
using Prism.Commands;
using System.Windows.Input;
using Prism.Navigation.Regions;
using Prism.Ioc;
using BrilaLia.Base.Regions;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Events;
using Prism.Events;
using System.Collections.ObjectModel;
using System.Linq;
using MandantenViews.Views;
using BrilaLia.Base.Classes;
using Enumerations = BrilaLia.Base.Enumerations;

namespace MandantenViews.ViewModels
{
    public class MandantenViewModel : ViewModelBase, IMandantenViewModel, IMandatViewModel
    {
        private readonly IRegionManager _parentRegionManager;
        private readonly INavigationController _navigationController;
        private readonly IDataService _dataService;
        private readonly IEventAggregator _eventAggregator;
        private IRegionManager _scopedRegionManager;
        private ICommand _selectMandantCommand;
        private ICommand _loadedCommand;
        private string _message;
        private bool _is21379010;
        private bool _is23701002;
        private bool _is23701003;

        private ObservableCollection<ISingleMandantViewModel> _mandantList;

        #region Commands
        /// <summary>
        /// Each command is created on first read and then cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand SelectMandantCommand => _selectMandantCommand ?? (_selectMandantCommand = new DelegateCommand<object>(SelectMandantExecute));
        public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(LoadedExecute));

        /// <summary>
        /// This is async void, so callers cannot await it. The old list stays bound until the fetch
        /// completes, because MandantList is replaced only after the await.
        /// </summary>
        private async void LoadedExecute()
        {
            var mandates = await _dataService.GetMandates(_navigationController.ClubId);

            MandantList = new ObservableCollection<ISingleMandantViewModel>();

            foreach (var mandate in mandates)
            {
                // Each Resolve gives a new entry view model, whose constructor attaches its own
                // new view. Path is filled from the mandate's Title.
                var singleMandant = ContainerLocator.Container.Resolve<ISingleMandantViewModel>();
                singleMandant.Acceptance = mandate.Acceptance;
                singleMandant.Name = mandate.Name ;
                singleMandant.Path = mandate.Title;
                MandantList.Add(singleMandant);
            }

        }

        #endregion

        #region Properties
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        #endregion

        #region Functions

        public void SelectMandantExecute(object mandantObj)
        {
            // Convert.ToInt32 turns a null tag into 0 and throws on text that is not a number. A 0
            // or any unlisted code hits the default arm and sets Mandant to null. Message then
            // reads "Mandant  wurde gewählt" with an empty name.
            var acceptance =ConvertToMandantId(mandantObj);
            _navigationController.Mandant = acceptance switch
            {
                23701002 => Enumerations.MandantType.FenroLin,
                23701003 => Enumerations.MandantType.FenroLinFlexi,
                21379010 => Enumerations.MandantType.PrinoLin,
                _ => null
            };
            Message = "Mandant " + _navigationController.Mandant?.Name + " wurde gewählt";
            // The close event is published whatever the match gave, null included.
            _eventAggregator.GetEvent<CloseMandatenWindowEvent>().Publish();
        }

        private int ConvertToMandantId(object mandantObj)
        {
            return Convert.ToInt32(mandantObj);
        }
        #endregion

        #region Constructor
        public MandantenViewModel(IMandantenView view, IRegionManager parentRegionManager, INavigationController navigationController, IDataService dataService, IEventAggregator eventAggregator)
        {
            _parentRegionManager = parentRegionManager;
            _navigationController = navigationController;
            _dataService = dataService;
            _eventAggregator = eventAggregator;

            // The view model links itself into the view, which keeps it as its DataContext.
            View = view;
            View.ViewModel = this;
            // Entries publish Acceptance as a string, so this match uses string codes and also
            // accepts "43636301". Any other value throws ArgumentOutOfRangeException inside the
            // handler. Message has already been set by then, but Mandant is left unchanged.
            _eventAggregator.GetEvent<MandateChanged>().Subscribe(t =>
            {
                Message = t.Name + " gewählt";
                var mandant= t.Acceptance switch
                {
                    "23701002" => Enumerations.MandantType.FenroLin,
                    "23701003" => Enumerations.MandantType.FenroLinFlexi,
                    "21379010" => Enumerations.MandantType.PrinoLin,
                    "43636301" => Enumerations.MandantType.GardeVex,
                    _ => throw new ArgumentOutOfRangeException()
                };
                _navigationController.Mandant = mandant;
            });
        }

        private bool HasMandant(int acceptance)
        {
            return _navigationController.MandantenList.Any(item => item.Item1 == acceptance);
        }
        #endregion

        #region IViewModelFirst Members
        public IView View { get; set; }
        #endregion
        #region IMandantenViewModel Members
        public IRegionManager ScopedRegionManager
        {
            get => _scopedRegionManager;
            set => SetProperty(ref _scopedRegionManager, value);
        }

        public bool Is21379010
        {
            get => _is21379010;
            set => SetProperty(ref _is21379010, value);
        }

        public bool Is23701002
        {
            get => _is23701002;
            set => SetProperty(ref _is23701002, value);
        }

        public bool Is23701003
        {
            get => _is23701003;
            set => SetProperty(ref _is23701003, value);
        }

        public ObservableCollection<ISingleMandantViewModel> MandantList
        {
            get => _mandantList;
            set => SetProperty(ref _mandantList, value);
        }

        #endregion
    }
}
