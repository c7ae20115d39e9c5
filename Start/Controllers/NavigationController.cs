/*
 * Holds application-wide settings (club id, register number, baud rate, port, mandant, debug flag)
 * as bindable properties whose SetProperty setters raise change notifications. Assigning Mandant
 * also refreshes MandantLabel from the mandant's Name and publishes CurrentMandateChanged through
 * the event aggregator. The constructor does this once for FenroLin. Initialize fills club,
 * register, baud rate and debug flag in one call. ShowMessageBox marshals a message box onto the
 * dispatcher of MainThread, which must be assigned first or no box is shown.
 */
using ConverterLibrary;
using DataLibrary.Pelroro;
using Microsoft.Extensions.Configuration;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Start.Views;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Start.Controllers
{
    public class NavigationController : BindableBase, INavigationController
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IShellView _shellView;
        private int _clubId;
        /// <summary>
        /// ShowMessageBox looks up the dispatcher of this thread, so it has to be the UI thread.
        /// </summary>
        private Thread _mainThread;
        private MandantType _mandant;
        private string _mandantLabel;
        private string _oldAcceptance;
        private int _kasse;
        private ISmartCardManager _smartCardManager;

        public int Kasse
        {
            get => _kasse;
            set => SetProperty(ref _kasse, value);
        }
        public int ClubId
        {
            get => _clubId;
            set => SetProperty(ref _clubId, value);
        }
        public string OldCard { get; set; }

        public bool Is9RoundsAllowed
        {
            get => _is9RoundsAllowed;
            set => SetProperty(ref _is9RoundsAllowed, value);
        }
        public List<Tuple<int, MandantType>> MandantenList { get; set; }

        public Thread MainThread
        {
            get => _mainThread;
            set => SetProperty(ref _mainThread, value);
        }

        public MandantType Mandant
        {
            // UpdateMandantLabel runs even when SetProperty finds the value unchanged, so every
            // assignment publishes CurrentMandateChanged.
            get => _mandant; set
            {
                SetProperty(ref _mandant, value);
                UpdateMandantLabel();
            }
        }

        private void UpdateMandantLabel()
        {
            MandantLabel = _mandant.Name;
            _eventAggregator.GetEvent<CurrentMandateChanged>().Publish();
        }
        public string MandantLabel
        {
            get => _mandantLabel;
            set => SetProperty(ref _mandantLabel, value);
        }
        
        #region Alle Optionen die vor der ReadCard anstehen sind hier

        /// <summary>
        /// Starts as true, so nine rounds stay allowed until something sets the property to false.
        /// </summary>
        private bool _is9RoundsAllowed = true;
        #endregion
        /// <summary>
        /// Initialize restores this default when it is given a blank value.
        /// </summary>
        public string Baudrate { get; set; } = "115200";

        public NavigationController(IContainerProvider containerProvider, IEventAggregator eventAggregator, IShellView shellView)
        {
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _shellView = shellView;

            // Set through the property so the label is filled and the event published at
            // construction. This requires _eventAggregator to be assigned above, or
            // UpdateMandantLabel would throw.
            Mandant = MandantType.FenroLin;

        }

        /// <summary>
        /// Also true at runtime while no main window exists yet, not only inside a designer.
        /// </summary>
        public static bool IsInDesignMode => Application.Current.MainWindow == null || DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);

        public IConfigurationRoot ConfigurationRoot { get; set; }

        public string OldAcceptance
        {
            get => _oldAcceptance;
            set => SetProperty(ref _oldAcceptance, value);
        }

        public ITerminalReader TerminalService { get; set; }

        public string Port { get; set; }

        public string StartAction { get; set; }
        public ISmartCardManager SmartCardManager { get; set; }

        public MessageBoxResult ShowMessage(string msg, string title, MessageBoxButton buttons, MessageBoxImage icon)
        {
            // The resolved shell is cast to ShellView to act as the owner window, so the box stays
            // modal over it. Any other registration throws InvalidCastException.
            var shellView = (ShellView)_containerProvider.Resolve<IShellView>();
            return MessageBox.Show(shellView, msg, title, buttons, icon);
        }
        public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons, MessageBoxImage logo)
        {
            // FromThread yields null when the thread has no dispatcher. The message is then
            // skipped and OK returned, so callers treat it as confirmed.
            var mainDispatcher = Dispatcher.FromThread(_mainThread);
            if (mainDispatcher == null)
            {
                return MessageBoxResult.OK;
            }
            // Invoke blocks the caller until ShowMessage returns on the UI thread. The array
            // passes caption, buttons and logo after message as the delegate's remaining
            // arguments.
            return (MessageBoxResult)mainDispatcher.Invoke(DispatcherPriority.Normal,
                new ShowMessageBoxDelegate(ShowMessage), message,
                [caption, buttons, logo]);
        }

        public async void Initialize(int clubId, int kasse, string baudrate = "115200", bool debug = false)
        {
            // A blank or whitespace value falls back: Initialize(12, 2, " ") leaves Baudrate at
            // "115200".
            if (string.IsNullOrWhiteSpace(baudrate))
            {
                baudrate = "115200";
            }
            ClubId = clubId;
            Kasse = kasse;
            Baudrate = baudrate;
            DebugSoftware = debug;
        }

        public bool DebugSoftware { get; set; }

        /// <summary>
        /// Matches ShowMessage's signature so Dispatcher.Invoke can call it with the boxed
        /// arguments.
        /// </summary>
        private delegate MessageBoxResult ShowMessageBoxDelegate(string msg, string title, MessageBoxButton buttons, MessageBoxImage icon);

        public override string ToString()
        {
            // An unset Port or MandantLabel appears as empty text in this summary.
            return $"[AppController-Einstellungen] ClubId: {ClubId} - Kasse: {Kasse} - Baudrate: {Baudrate} - Port: {Port} - Mandant: {MandantLabel} - Is9RoundAllowed: {Is9RoundsAllowed}";
        }
    }
}
