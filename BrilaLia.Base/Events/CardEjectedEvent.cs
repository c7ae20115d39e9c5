using Prism.Events;

namespace BrilaLia.Base.Events;

/// <summary>
/// Raised when the card leaves the reader. It carries no card data.
/// </summary>
public class CardEjectedEvent : PubSubEvent;
