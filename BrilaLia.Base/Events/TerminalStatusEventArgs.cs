namespace BrilaLia.Base.Events;

/// <summary>
/// State of the card terminal as the smart card manager last saw it.
/// </summary>
public class TerminalStatusEventArgs : EventArgs
{
}
