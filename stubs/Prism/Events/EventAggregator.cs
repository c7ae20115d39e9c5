// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>Hands out one shared instance per event type.</summary>
public interface IEventAggregator
{
    /// <summary>The single instance of <typeparamref name="TEventType"/>, created on first request.</summary>
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}

/// <summary>
/// Keeps one instance per event type. The synchronization context current on the thread that
/// creates the aggregator (the dispatcher's, when created on the WPF UI thread) is given to every
/// event for its <see cref="ThreadOption.UIThread"/> subscribers.
/// </summary>
public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, EventBase> _events = new();
    private readonly SynchronizationContext? _synchronizationContext = SynchronizationContext.Current;

    /// <inheritdoc />
    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
        lock (_events)
        {
            if (!_events.TryGetValue(typeof(TEventType), out var existing))
            {
                existing = new TEventType { SynchronizationContext = _synchronizationContext };
                _events[typeof(TEventType)] = existing;
            }
            return (TEventType)existing;
        }
    }
}
