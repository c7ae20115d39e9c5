using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using PCSC;
using PCSC.Iso7816;
using Prism.Events;

namespace SmartcardLibrary.Manager
{
    /// <summary>
    /// Lists the card readers of the PC/SC service; ActiveReaderName is the one in use.
    /// </summary>
    public class SmartCardManager : ISmartCardManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Timer _monitor;
        private bool _cardPresent;

        /// <summary>
        /// Watches the active reader once a second and tells the screens when a card is put on it
        /// (CardAttachedEvent) or taken off (CardEjectedEvent).
        /// </summary>
        public SmartCardManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _monitor = new Timer(_ => WatchCard(), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
        }

        public string ActiveReaderName { get; set; }

        public TerminalStatusEventArgs TerminalStatus { get; set; } = new TerminalStatusEventArgs();

        /// <summary>
        /// the names of the readers the PC/SC service knows; empty when it has none
        /// </summary>
        public List<string> GetListReaders()
        {
            using (ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System))
            {
                return context.GetReaders().ToList();
            }
        }

        public ISmartCardManager GetManager()
        {
            return this;
        }

        /// <summary>
        /// reads the readers again: the active reader stays while it is attached, otherwise the
        /// first reader becomes active (none when there is no reader)
        /// </summary>
        public void Reinitialize()
        {
            List<string> readers = GetListReaders();
            if (!readers.Contains(ActiveReaderName))
            {
                ActiveReaderName = readers.FirstOrDefault();
            }
        }

        private void WatchCard()
        {
            bool present = false;
            try
            {
                if (ActiveReaderName == null) Reinitialize();
                if (ActiveReaderName != null)
                {
                    using ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System);
                    using var reader = new IsoReader(context, ActiveReaderName, SCardShareMode.Shared, SCardProtocol.Any, false);
                    present = true;
                }
            }
            catch (PCSCException)
            {
            }
            if (present == _cardPresent) return;
            _cardPresent = present;
            if (present) _eventAggregator.GetEvent<CardAttachedEvent>().Publish();
            else _eventAggregator.GetEvent<CardEjectedEvent>().Publish();
        }
    }
}
