/*
 * Prism event whose publishers hand a MetaTag payload to its subscribers.
 */
using Prism.Events;

namespace BrilaLia.Base.Events;

public class SellMandantCardEvent : PubSubEvent<MetaTag>;
