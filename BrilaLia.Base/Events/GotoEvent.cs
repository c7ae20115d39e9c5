using Prism.Events;

namespace BrilaLia.Base.Events;

/// <summary>
/// Sends the shell to the selling screen, which then reads the inserted card.
/// </summary>
public class GotoEvent : PubSubEvent;
