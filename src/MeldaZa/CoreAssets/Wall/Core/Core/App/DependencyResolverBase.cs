using System;
using System.Threading;
using MeldaZa.CoreAssets.Logger;
using SimpleInjector;
using WallInfrastructure;

namespace MeldaZa.CoreAssets.Wall.Core.Core.App;

/// <summary>
/// Provides basic tools for dependency injection.
/// </summary>
public abstract class DependencyResolverBase
{
    /// <summary>
    /// Gets the container.
    /// </summary>
    /// <value>The container.</value>
    protected Container Container { get; } = new Container();

    /// <summary>
    /// Any registration made without an explicit lifestyle is a single shared instance for the
    /// lifetime of this container.
    /// </summary>
    protected DependencyResolverBase()
    {
        Container.Options.DefaultLifestyle = Lifestyle.Singleton;
    }

    /// <summary>
    /// Verifies the registrations of this instance.
    /// </summary>
    public void Verify()
    {
        // Throws if any registration cannot be built, so configuration errors surface here instead
        // of at first resolve.
        Container.Verify();
    }

    /// <summary>
    /// Resolves registered implementation for specified type.
    /// </summary>
    public T Resolve<T>() where T : class
    {
        // In SimpleInjector the first resolve locks the container, so every registration must be
        // made before this is first called.
        return Container.GetInstance<T>();
    }

    /// <summary>
    /// Registers the specified type as a transient (with lifetime of resolve).
    /// </summary>
    /// <typeparam name="TService">The type of the service.</typeparam>
    /// <typeparam name="TImplementation">The type of the implementation.</typeparam>
    protected void RegisterTransient<TService, TImplementation>() where TService : class
        where TImplementation : class, TService
    {
        Container.Register<TService, TImplementation>(Lifestyle.Transient);
    }

    /// <summary>
    /// Registers the specified type as a singleton.
    /// </summary>
    /// <typeparam name="TService">The type of the service.</typeparam>
    /// <typeparam name="TImplementation">The type of the implementation.</typeparam>
    protected void SetActivationMode<TService, TImplementation>() where TService : class
        where TImplementation : class, TService
    {
        Container.Register<TService, TImplementation>(Lifestyle.Singleton);
    }

    /// <summary>
    /// Registers the specified type as lazy (with "singleton" lifestyle).
    /// </summary>
    /// <typeparam name="TService">The type of the service.</typeparam>
    /// <typeparam name="TImplementation">The type of the implementation.</typeparam>
    protected void SetViewFor<TService, TImplementation>() where TService : class
        where TImplementation : class, TService, new()
    {
        // The service is registered as Lazy<TService>, not TService, so consumers must depend on
        // the Lazy. The implementation is built on first Value, once, even when threads race.
        Container.Register(
            () => new Lazy<TService>(() => new TImplementation(), LazyThreadSafetyMode.ExecutionAndPublication),
            Lifestyle.Singleton);
    }

    /// <summary>
    /// Registers the specified object as a singleton.
    /// </summary>
    /// <typeparam name="TService">The type of the service.</typeparam>
    /// <param name="instance">The instance.</param>
    protected void Register<TService>(TService instance) where TService : class
    {
        // Registered under the static type TService, not the runtime type of the instance.
        Container.RegisterInstance(typeof(TService), instance);
    }

    /// <summary>
    /// Registers the specified function as a lazy singleton (with <see cref="Lifestyle.Singleton"/> lifestyle).
    /// </summary>
    /// <typeparam name="TService">The type of the service.</typeparam>
    /// <param name="func">The function.</param>
    protected void RegisterLazyFactory<TService>(Func<TService> func) where TService : class, IPanelView
    {
        // Lazy<T>(Func<T>) is thread-safe by default, so func runs at most once per container.
        Container.Register(() => new Lazy<TService>(func), Lifestyle.Singleton);
    }
}
