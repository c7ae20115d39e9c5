// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>
/// Base of all events handed out by <see cref="IEventAggregator"/>: keeps the subscriptions and
/// delivers a publish to each live one on the thread its <see cref="ThreadOption"/> asks for.
/// </summary>
public abstract class EventBase
{
    private readonly List<Subscription> _subscriptions = new();

    /// <summary>Context for <see cref="ThreadOption.UIThread"/> subscribers; set by the EventAggregator.</summary>
    public SynchronizationContext? SynchronizationContext { get; set; }

    /// <summary>Removes the subscription identified by <paramref name="token"/>.</summary>
    public virtual void Unsubscribe(SubscriptionToken token)
    {
        lock (_subscriptions)
        {
            _subscriptions.RemoveAll(s => s.Token.Equals(token));
        }
    }

    private protected SubscriptionToken AddSubscription(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
        if (action == null) throw new ArgumentNullException(nameof(action));
        var token = new SubscriptionToken(Unsubscribe);
        var subscription = new Subscription(
            token,
            new DelegateReference(action, keepSubscriberReferenceAlive),
            threadOption);
        lock (_subscriptions)
        {
            _subscriptions.Add(subscription);
        }
        return token;
    }

    private protected void RemoveSubscription(Delegate action)
    {
        lock (_subscriptions)
        {
            _subscriptions.RemoveAll(s => s.Action.Matches(action));
        }
    }

    /// <summary>
    /// Calls every live subscriber. Subscriptions whose target was collected are dropped.
    /// <paramref name="invoke"/> calls the action with the payload.
    /// </summary>
    private protected void PublishCore(Action<Delegate> invoke)
    {
        var toCall = new List<(Delegate Action, ThreadOption Option)>();
        lock (_subscriptions)
        {
            for (var i = _subscriptions.Count - 1; i >= 0; i--)
            {
                var s = _subscriptions[i];
                var action = s.Action.Target;
                if (action == null)
                {
                    _subscriptions.RemoveAt(i);
                    continue;
                }
                toCall.Insert(0, (action, s.ThreadOption));
            }
        }

        for (var i = 0; i < toCall.Count; i++)
        {
            var (action, option) = toCall[i];
            Deliver(() => invoke(action), option);
        }
    }

    private void Deliver(Action call, ThreadOption option)
    {
        switch (option)
        {
            case ThreadOption.UIThread:
                var context = SynchronizationContext;
                if (context == null)
                    call();
                else
                    context.Post(_ => call(), null);
                break;
            default:
                call();
                break;
        }
    }

    private sealed record Subscription(SubscriptionToken Token, DelegateReference Action, ThreadOption ThreadOption);
}
