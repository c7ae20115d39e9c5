using Prism.Events;

namespace BrilaLia.Base.Events;

/// <summary>
/// Asks the active screen to read the card in the reader. It carries no card data.
/// </summary>
public class CardInsertedEvent : PubSubEvent;
