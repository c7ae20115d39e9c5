/*
 * Smart card reader contract that lists reader names, tracks the active reader and terminal
 * status, returns a manager instance, and can be reinitialized.
 */
using BrilaLia.Base.Events;

namespace BrilaLia.Base.Interfaces;

public interface ISmartCardManager
{
    List<string> GetListReaders();
    
    ISmartCardManager GetManager();
    
    string ActiveReaderName { get; set; }

    public TerminalStatusEventArgs TerminalStatus { get; set; }
    
    void Reinitialize();
}
