// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>An event without payload. Subscribers are held weakly unless asked otherwise.</summary>
public class PubSubEvent : EventBase
{
    /// <summary>Subscribes on the publisher's thread.</summary>
    public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

    /// <summary>Subscribes on the given thread.</summary>
    public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

    /// <summary>Subscribes on the publisher's thread, optionally holding the subscriber strongly.</summary>
    public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

    /// <summary>Subscribes on the given thread, optionally holding the subscriber strongly.</summary>
    public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        => AddSubscription(action, null, threadOption, keepSubscriberReferenceAlive);

    /// <summary>Removes every subscription of <paramref name="subscriber"/>.</summary>
    public virtual void Unsubscribe(Action subscriber) => RemoveSubscription(subscriber);

    /// <summary>True while <paramref name="subscriber"/> is subscribed.</summary>
    public virtual bool Contains(Action subscriber) => ContainsSubscription(subscriber);

    /// <summary>Calls every subscriber.</summary>
    public virtual void Publish() => PublishCore(d => ((Action)d)(), null);
}

/// <summary>An event with a payload of type <typeparamref name="TPayload"/>.</summary>
public class PubSubEvent<TPayload> : EventBase
{
    /// <summary>Subscribes on the publisher's thread.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

    /// <summary>Subscribes on the publisher's thread; <paramref name="filter"/> decides per payload.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter) => Subscribe(action, ThreadOption.PublisherThread, false, filter);

    /// <summary>Subscribes on the given thread.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

    /// <summary>Subscribes on the publisher's thread, optionally holding the subscriber strongly.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

    /// <summary>Subscribes on the given thread, optionally holding the subscriber strongly.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

    /// <summary>Subscribes on the given thread; a non-null <paramref name="filter"/> decides per payload.</summary>
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload>? filter)
        => AddSubscription(action, filter, threadOption, keepSubscriberReferenceAlive);

    /// <summary>Removes every subscription of <paramref name="subscriber"/>.</summary>
    public virtual void Unsubscribe(Action<TPayload> subscriber) => RemoveSubscription(subscriber);

    /// <summary>True while <paramref name="subscriber"/> is subscribed.</summary>
    public virtual bool Contains(Action<TPayload> subscriber) => ContainsSubscription(subscriber);

    /// <summary>Calls every subscriber whose filter accepts <paramref name="payload"/>.</summary>
    public virtual void Publish(TPayload payload)
        => PublishCore(d => ((Action<TPayload>)d)(payload), f => ((Predicate<TPayload>)f)(payload));
}
