/*
 * Prism event that passes a single bool payload to its subscribers.
 */
using Prism.Events;

namespace BrilaLia.Base.Events;

public class ValidReaderAttachedEvent : PubSubEvent<bool>;
