using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using PCSC;

namespace SmartcardLibrary.Manager
{
    /// <summary>
    /// Lists the card readers of the PC/SC service; ActiveReaderName is the one in use.
    /// </summary>
    public class SmartCardManager : ISmartCardManager
    {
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
    }
}
