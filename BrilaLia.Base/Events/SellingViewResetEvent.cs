/*
 * Prism event with no payload; publishing it only signals its subscribers.
 */
using Prism.Events;

namespace BrilaLia.Base.Events;

public class SellingViewResetEvent : PubSubEvent;
