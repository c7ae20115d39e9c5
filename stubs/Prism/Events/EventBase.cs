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

    /// <summary>True while the subscription identified by <paramref name="token"/> exists.</summary>
    public virtual bool Contains(SubscriptionToken token)
    {
        lock (_subscriptions)
        {
            return _subscriptions.Any(s => s.Token.Equals(token));
        }
    }

    private protected SubscriptionToken AddSubscription(Delegate action, Delegate? filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
        if (action == null) throw new ArgumentNullException(nameof(action));
        var token = new SubscriptionToken(Unsubscribe);
        var subscription = new Subscription(
            token,
            new DelegateReference(action, keepSubscriberReferenceAlive),
            filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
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

    private protected bool ContainsSubscription(Delegate action)
    {
        lock (_subscriptions)
        {
            return _subscriptions.Any(s => s.Action.Matches(action));
        }
    }

    /// <summary>
    /// Calls every live subscriber whose filter accepts the payload. Subscriptions whose target
    /// was collected are dropped. <paramref name="invoke"/> calls the action with the payload and
    /// <paramref name="accepts"/> runs the filter (on the publishing thread).
    /// </summary>
    private protected void PublishCore(Action<Delegate> invoke, Func<Delegate, bool>? accepts)
    {
        var toCall = new List<(Delegate Action, ThreadOption Option)>();
        var filters = new List<Delegate?>();
        lock (_subscriptions)
        {
            for (var i = _subscriptions.Count - 1; i >= 0; i--)
            {
                var s = _subscriptions[i];
                var action = s.Action.Target;
                Delegate? filter = null;
                if (s.Filter != null)
                {
                    filter = s.Filter.Target;
                    if (filter == null) action = null;
                }
                if (action == null)
                {
                    _subscriptions.RemoveAt(i);
                    continue;
                }
                toCall.Insert(0, (action, s.ThreadOption));
                filters.Insert(0, filter);
            }
        }

        for (var i = 0; i < toCall.Count; i++)
        {
            var (action, option) = toCall[i];
            var filter = filters[i];
            if (filter != null && accepts != null && !accepts(filter)) continue;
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
            case ThreadOption.BackgroundThread:
                Task.Run(call);
                break;
            default:
                call();
                break;
        }
    }

    private sealed record Subscription(SubscriptionToken Token, DelegateReference Action, DelegateReference? Filter, ThreadOption ThreadOption);
}
