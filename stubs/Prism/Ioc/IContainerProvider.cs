// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>Resolves registered services.</summary>
public interface IContainerProvider
{
    /// <summary>Resolves the default (unnamed) registration of <paramref name="type"/>.</summary>
    object Resolve(Type type);

    /// <summary>Resolves the registration of <paramref name="type"/> made under <paramref name="name"/>.</summary>
    object Resolve(Type type, string name);
}
