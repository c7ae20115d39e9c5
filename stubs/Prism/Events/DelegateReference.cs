// Stand-in for the Prism library (only the members this program calls).
using System.Reflection;

namespace Prism.Events;

/// <summary>
/// Holds a subscriber's delegate either strongly or, by default, through a weak reference to its
/// target, so a subscription alone does not keep the subscriber alive. Static methods and
/// multicast delegates are always held strongly.
/// </summary>
internal sealed class DelegateReference
{
    private readonly Delegate? _strong;
    private readonly WeakReference? _target;
    private readonly MethodInfo? _method;
    private readonly Type? _delegateType;

    public DelegateReference(Delegate target, bool keepReferenceAlive)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        if (keepReferenceAlive || target.Target == null || target.GetInvocationList().Length > 1)
        {
            _strong = target;
        }
        else
        {
            _target = new WeakReference(target.Target);
            _method = target.Method;
            _delegateType = target.GetType();
        }
    }

    /// <summary>The delegate, or null once its target has been collected.</summary>
    public Delegate? Target
    {
        get
        {
            if (_strong != null) return _strong;
            var target = _target!.Target;
            return target == null ? null : _method!.CreateDelegate(_delegateType!, target);
        }
    }

    /// <summary>True when this reference stands for <paramref name="other"/>.</summary>
    public bool Matches(Delegate other)
    {
        if (_strong != null) return _strong.Equals(other);
        var target = _target!.Target;
        return target != null && ReferenceEquals(target, other.Target) && _method!.Equals(other.Method);
    }
}
