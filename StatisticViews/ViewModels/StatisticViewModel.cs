/*
 * View model for the statistics screen. It holds the filter inputs (client, date range, card
 * number range, club, SatzArt) and runs the data query on a BackgroundWorker. It exposes the
 * result list with its count and price sum for binding, export and printing. The constructor links
 * itself to the view and fills the legend and client list from INavigationController. Export and
 * print both read FilterData, so they reflect the last completed query, or nothing if it failed.
 */
using StatisticViews.Views;
using StatisticViews.ViewModels;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using BrilaLia.Base.Regions;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using ExcelExport;
using ClearingViews.Classes;

namespace StatisticViews.ViewModels
{
    /// <summary>
    /// One legend entry, pairing an SA code with its description text. FillLegend creates the
    /// entries.
    /// </summary>
    public class Legend
    {
        public string SA { get; set; }
        public string Description { get; set; }
    }

    public partial class StatisticViewModel : ViewModelBase, IStatisticViewModel
    {
        #region assignments
        private readonly IRegionManager _parentRegionManager;
        private readonly INavigationController _navigationController;
        private readonly IDataService _dataService;
        #endregion

        #region public members
        public IRegionManager ScopedRegionManager
        {
            get => _scopedRegionManager;
            set => SetProperty(ref _scopedRegionManager, value);
        }

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every binding
        /// gets the same instance.
        /// </summary>
        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(ResetExecute));
        public ICommand ExecuteFilterCommand => _executeFilterCommand ?? (_executeFilterCommand = new DelegateCommand(ExecuteFilterExecute));
        public ICommand ExportCommand => _exportCommand ?? (_exportCommand = new DelegateCommand(ExportExecute));
        public ICommand ShowHelpCommand => _showHelpCommand ?? (_showHelpCommand = new DelegateCommand(ShowHelpExecute));
        public ICommand PrintCommand => _printCommand ?? (_printCommand = new DelegateCommand(PrintExecute));

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value);
        }
        #endregion

        #region private members
        private Prism.Navigation.Regions.IRegionManager _scopedRegionManager;
        private ICommand _resetCommand;
        private ICommand _executeFilterCommand;
        private ICommand _exportCommand;
        private ICommand _showHelpCommand;
        private ICommand _printCommand;
        private bool _isWorking;
        /// <summary>
        /// The date range defaults to today with the time part stripped, the same values
        /// ResetExecute restores.
        /// </summary>
        private DateTime _dateStart = DateTime.Now.Date;
        private DateTime _dateEnd = DateTime.Now.Date;
        private List<IData> _filterData;
        private List<Legend> _legends;
        private decimal _summe;
        private int _anzahl;
        private int? _cardNumberStart;
        private int? _cardNumberEnd;
        private List<string> _mandantenSource;
        private object _selectedItem;
        private string _clubStart;
        private string _statusMessage;
        /// <summary>
        /// The default is a single space. It is trimmed before the query, so the service receives
        /// an empty string.
        /// </summary>
        private string _satzArt = " ";
        #endregion

        #region constructor
        public StatisticViewModel(IStatisticView view, IRegionManager parentRegionManager,
            INavigationController navigationController, IDataService dataService)
        {
            _parentRegionManager = parentRegionManager;
            _navigationController = navigationController;
            _dataService = dataService;
            // "Alle" matches the first entry InitializeMandanten adds. It is set on the field, so
            // no change notification fires at this point.
            _selectedItem = "Alle";
            FillLegend();
            View = view;
            // Assigning View.ViewModel makes this instance the view's DataContext.
            View.ViewModel = this;
            InitializeMandanten();
        }
        #endregion

        #region private functions

        private void InitializeMandanten()
        {
            // Each tuple carries a client id in Item1 and an object with a Name in Item2. The list
            // shows only the names, and ExecuteFilterExecute maps the chosen name back to Item1.
            List<Tuple<int, MandantType>> mandanten = _navigationController.MandantenList;
            MandantenSource = new List<string>();
            // "Alle" is always the first entry, and ExecuteFilterExecute turns it into client id
            // 0.
            MandantenSource.Add("Alle");
            foreach (var mandant in mandanten)
            {
                MandantenSource.Add(mandant.Item2.Name);
            }
        }

        private void FillLegend()
        {
            Legends = new List<Legend>();
            Legend legend = new Legend() { Description = "Runden 18-Loch", SA = "3" };
            // This adds to _legends directly, which is the list just assigned through Legends.
            _legends.Add(legend);
            legend = new Legend() { Description = "Runden 9-Loch", SA = "9" };
            _legends.Add(legend);
            legend = new Legend() { Description = "Verkaufte Karten", SA = "V" };
            _legends.Add(legend);
            // The club filter starts out as the controller's own club id, the same value
            // ResetExecute restores.
            ClubStart = _navigationController.ClubId.ToString();
        }

        private void ResetExecute()
        {
            SelectedItem = "Alle";
            DateStart = DateTime.Now.Date;
            DateEnd = DateTime.Now.Date;
            CardNumberStart = null;
            CardNumberEnd = null;
            ClubStart = _navigationController.ClubId.ToString();
            SatzArt = " ";
        }

        /// <summary>
        /// Validates the inputs, clears the old results, then runs the query on a worker thread.
        /// The completion handler publishes the list, count, sum and status.
        /// </summary>
        private void ExecuteFilterExecute()
        {
            StatusMessage = "Datenabruf läuft...";
            IsWorking = true;
            // Old results are cleared first, so bound views and the count and sum show nothing
            // stale while the query runs.
            FilterData = null;
            Summe = 0.00M;
            Anzahl = 0;
            // The client id becomes 0 for "Alle", the first matching Item1 for a named client, or
            // stays -1 if no name matches. It is passed on as is.
            int auswahlMandant = -1;
            if(SelectedItem.ToString() == "Alle")
            {
                auswahlMandant = 0;
            }
            else
            {
                foreach(var item in _navigationController.MandantenList)
                {
                    if(item.Item2.Name == SelectedItem.ToString())
                    {
                        auswahlMandant = item.Item1;
                        break;
                    }
                }
            }
            int? club = null;
            // Empty or whitespace club text leaves club null, and null is what gets passed.
            if(!String.IsNullOrWhiteSpace(ClubStart))
            {
                // Non-numeric club text stops the filter before any query starts.
                if (!int.TryParse(ClubStart, out var clubNr))
                {
                    StatusMessage = "Club-Nr. ist keine Zahl";
                    IsWorking = false;
                    return;
                }
                club = clubNr;
            }
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.DoWork += (sender, e) => 
                {
                    // The lambda reads the filter properties when DoWork runs on the worker
                    // thread. The same club value goes into both of the last two arguments.
                    e.Result = _dataService.GetListData(SatzArt.Trim(), auswahlMandant, CardNumberStart, CardNumberEnd,
                        DateStart, DateEnd, club, club);
                };
                worker.WorkerSupportsCancellation = true;
                // BackgroundWorker raises this on the thread that started it when that thread has
                // a synchronization context, here the WPF UI thread. So the bound properties are
                // set from the UI thread.
                worker.RunWorkerCompleted += (s, e) =>
                {
                    // `as` yields null for any other result type, and the else branch then shows
                    // zero count and sum; so does a failed query, whose error is shown.
                    FilterData = e.Error == null ? e.Result as List<IData> : null;
                    if(FilterData != null)
                    {
                        // Prices are summed and divided by 100. For example, prices 1250 and 750
                        // sum to 2000, giving Summe 20.00.
                        Summe = FilterData.Sum(em => em.Price) == null ? 0.00M : (decimal)FilterData.Sum(em => em.Price) / 100.00M;
                        Anzahl = FilterData.Count();
                    }
                    else
                    {
                        Summe = 0.00M;
                        Anzahl = 0;
                    }
                    StatusMessage = e.Error == null ? "Vorgang beendet" : "Datenabruf fehlgeschlagen: " + e.Error.Message;
                    IsWorking = false;
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The export runs synchronously on the UI thread. IsWorking is set and cleared within this
        /// one call, and the message box appears only after ExportExcel returns.
        /// </summary>
        private void ExportExecute()
        {
            IsWorking = true;
            ExportExcel(@"C:\");
            IsWorking = false;
            MessageBox.Show("Export ist beendet!", "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ShowHelpExecute()
        {

        }

        /// <summary>
        /// Opens the print preview as a modal, maximized window. It builds its pages from this
        /// instance's current FilterData.
        /// </summary>
        private void PrintExecute()
        {
            StatisticPrintViewer viewer = new StatisticPrintViewer(this);
            viewer.WindowState= WindowState.Maximized;
            viewer.ShowDialog();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Set in the constructor to the injected view.
        /// </summary>
        public IView View { get; set; }
        #endregion

        public List<string> MandantenSource
        {
            get => _mandantenSource;
            set => SetProperty(ref _mandantenSource, value);
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }
        public bool IsWorking
        {
            get => _isWorking;
            set => SetProperty(ref _isWorking, value);
        }
        public List<Legend> Legends
        {
            get => _legends;
            set => SetProperty(ref _legends, value);
        }

        public decimal Summe
        {
            get => _summe;
            set => SetProperty(ref _summe, value);
        }

        public int Anzahl
        {
            get => _anzahl;
            set => SetProperty(ref _anzahl, value);
        }

        public string SatzArt
        {
            get => _satzArt;
            set => SetProperty(ref _satzArt, value);
        }
        public int? CardNumberStart
        {
            get => _cardNumberStart;
            set => SetProperty(ref _cardNumberStart, value);
        }

        public int? CardNumberEnd
        {
            get => _cardNumberEnd;
            set => SetProperty(ref _cardNumberEnd, value);
        }

        public string ClubStart
        {
            get => _clubStart;
            set => SetProperty(ref _clubStart, value);
        }

        public DateTime DateStart
        {
            get => _dateStart;
            set => SetProperty(ref _dateStart, value);
        }

        public DateTime DateEnd
        {
            get => _dateEnd;
            set => SetProperty(ref _dateEnd, value);
        }

        /// <summary>
        /// The result of the last query. It is null before the first query and after a failed one,
        /// and StatisticPrintView replaces null with an empty list.
        /// </summary>
        public List<IData> FilterData { get => _filterData; set => SetProperty(ref _filterData, value); }
    }
}
