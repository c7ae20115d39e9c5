// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>Identifies one subscription; disposing it unsubscribes.</summary>
public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
{
    private readonly Guid _id = Guid.NewGuid();
    private Action<SubscriptionToken>? _unsubscribe;

    /// <summary>Creates a token; <paramref name="unsubscribe"/> is called once on Dispose.</summary>
    public SubscriptionToken(Action<SubscriptionToken>? unsubscribe)
    {
        _unsubscribe = unsubscribe;
    }

    /// <inheritdoc />
    public bool Equals(SubscriptionToken? other) => other is not null && other._id == _id;

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is SubscriptionToken other && Equals(other);

    /// <inheritdoc />
    public override int GetHashCode() => _id.GetHashCode();

    /// <summary>Removes the subscription.</summary>
    public void Dispose()
    {
        Interlocked.Exchange(ref _unsubscribe, null)?.Invoke(this);
    }
}
