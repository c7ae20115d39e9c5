// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>An event without payload. Subscribers are held weakly.</summary>
public class PubSubEvent : EventBase
{
    /// <summary>Subscribes on the publisher's thread.</summary>
    public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

    /// <summary>Subscribes on the given thread.</summary>
    public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        => AddSubscription(action, threadOption, false);

    /// <summary>Removes every subscription of <paramref name="subscriber"/>.</summary>
    public virtual void Unsubscribe(Action subscriber) => RemoveSubscription(subscriber);

    /// <summary>Calls every subscriber.</summary>
    public virtual void Publish() => PublishCore(d => ((Action)d)());
}

/// <summary>An event with a payload of type <typeparamref name="TPayload"/>.</summary>
public class PubSubEvent<TPayload> : EventBase
{
    /// <summary>Subscribes on the publisher's thread.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false);

    /// <summary>Subscribes on the given thread.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

    /// <summary>Subscribes on the given thread, optionally holding the subscriber strongly.</summary>
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        => AddSubscription(action, threadOption, keepSubscriberReferenceAlive);

    /// <summary>Calls every subscriber.</summary>
    public virtual void Publish(TPayload payload)
        => PublishCore(d => ((Action<TPayload>)d)(payload));
}
