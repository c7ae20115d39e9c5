// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Ioc;

/// <summary>Generic shorthands over <see cref="IContainerProvider"/>.</summary>
public static class ContainerProviderExtensions
{
    /// <summary>Resolves the default registration of <typeparamref name="T"/>.</summary>
    public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
}

/// <summary>Generic shorthands over <see cref="IContainerRegistry"/>.</summary>
public static class ContainerRegistryExtensions
{
    /// <summary>Transient: a new <typeparamref name="TTo"/> on every resolve of <typeparamref name="TFrom"/>.</summary>
    public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        => registry.Register(typeof(TFrom), typeof(TTo));

    /// <summary>Transient registration under a name.</summary>
    public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry, string name) where TTo : TFrom
        => registry.Register(typeof(TFrom), typeof(TTo), name);

    /// <summary>Transient registration of a concrete type.</summary>
    public static IContainerRegistry Register<T>(this IContainerRegistry registry)
        => registry.Register(typeof(T), typeof(T));

    /// <summary>Singleton: one shared <typeparamref name="TTo"/> for <typeparamref name="TFrom"/>.</summary>
    public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

    /// <summary>Singleton through a factory that runs on the first resolve.</summary>
    public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry, Func<IContainerProvider, T> factory)
        => registry.RegisterSingleton(typeof(T), c => factory(c)!);

    /// <summary>One instance per scope of a concrete type.</summary>
    public static IContainerRegistry RegisterScoped<T>(this IContainerRegistry registry)
        => registry.RegisterScoped(typeof(T), typeof(T));
}
