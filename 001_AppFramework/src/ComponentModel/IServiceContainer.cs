using System;

namespace AppFramework.ComponentModel
{
    /// <summary>
    /// The container interface that holds the service object.
    /// </summary>
    public interface IServiceContainer : IDisposable
    {
        /// <summary>
        /// Registers the service type <typeparamref name="T"/> and implementation class type
        /// <typeparamref name="TImple"/> with the container.
        /// </summary>
        /// <typeparam name="T">The service interface type to be registered.</typeparam>
        /// <typeparam name="TImple">The implementation class type to be registered. This type must be a derived class from interface <typeparamref name="T"/>.</typeparam>
        /// <param name="lifeTime">The life time of the registered service object.</param>
        /// <param name="overwrite">
        /// <c>true</c> to overwrite the existing setting for an already registered service type;
        /// <c>false</c> to return without being registered service.
        /// </param>
        void Register<T, TImple>(LifeTime lifeTime, bool overwrite = false)
            where TImple : T;

        /// <summary>
        /// Registers the service type <typeparamref name="T"/> with the container.
        /// </summary>
        /// <typeparam name="T">The interface type of the service to be registered.</typeparam>
        /// <param name="lifeTime">The life time of the registered service object.</param>
        /// <param name="func">
        /// A <see cref="Func{T}"/> that creates an instance of the <typeparamref name="T"/>.
        /// The value cannot be null.
        /// </param>
        /// <param name="overwrite">
        /// <c>true</c> to overwrite the existing setting for an already registered service type;
        /// <c>false</c> to return without being registered service.
        /// </param>
        void Register<T>(LifeTime lifeTime, Func<T> func, bool overwrite = false);

        /// <summary>
        /// Registers the service type <typeparamref name="T"/> with the container.
        /// </summary>
        /// <typeparam name="T">The interface type of the service to be registered.</typeparam>
        /// <param name="obj">
        /// A instance of the service that describes the contents of the new one.
        /// The value cannot be null.
        /// </param>
        /// <param name="overwrite">
        /// <c>true</c> to overwrite the existing setting for an already registered service type;
        /// <c>false</c> to return without being registered service.
        /// </param>
        void Register<T>(object obj, bool overwrite = false);

        /// <summary>
        /// Removes the registered service type <typeparamref name="T"/> from the container.
        /// </summary>
        /// <typeparam name="T">The service type to be removed.</typeparam>
        /// <param name="dispose">
        /// <c>true</c> to call <see cref="IDisposable.Dispose"/> method for disposing the service instance;
        /// otherwise, <c>false</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> to removing the service instance was successful;
        /// otherwise, <c>false</c> error occurred or the service instance does not exists.
        /// </returns>
        bool Remove<T>(bool dispose = true);

        /// <summary>
        /// Removes all of the registered service type from the container.
        /// </summary>
        /// <param name="dispose">
        /// <c>true</c> to call <see cref="IDisposable.Dispose"/> method for disposing the service instance;
        /// otherwise, <c>false</c>.
        /// </param>
        void RemoveAll(bool dispose = true);

        /// <summary>
        /// Gets a value indicating that the service is registered with the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <returns><c>true</c> if the container contains a service registration for the specified service type; otherwise, <c>false</c>.</returns>
        bool Contains<T>();

        /// <summary>
        /// Returns the service object of the specified service type that was registered with the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <returns>The service object that the container contained.</returns>
        /// <exception cref="TypeLoadException">Thrown when the specified service type <typeparamref name="T"/> was not registered with the container.</exception>
        T GetInstance<T>();

        /// <summary>
        /// Returns the service object of the specified service type that was registered with the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <param name="instance">
        /// When this method returns, contains the service object that was registered with the container,
        /// or null if the specified service type <typeparamref name="T"/> was not registered with the container;
        /// otherwise, false. This parameter is passed uninitialized.
        /// </param>
        /// <returns><c>true</c> if the specified service type was found otherwise, false.</returns>
        bool TryGetInstance<T>(out T instance);

        /// <summary>
        /// Gets the instance of the <typeparamref name="TImple"/> that specified to be
        /// registered with the service type of <typeparamref name="T"/> in the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <typeparam name="TImple">The implementation type of the service.</typeparam>
        /// <returns>The instance of the specified service type was obtained from the container.</returns>
        T CreateInstance<T, TImple>()
            where TImple : T;

        /// <summary>
        /// Gets the instance of the service type <typeparamref name="T"/> was registered in the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <returns>The instance of the specified service type was obtained from the container.</returns>
        T CreateInstance<T>();

        /// <summary>
        /// Gets the instance of the specified service type that was registered in the container.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <param name="implType">A <see cref="Type"/> of implementation class type derived to <typeparamref name="T"/>.</param>
        /// <returns>The instance of the specified service type was obtained from the container.</returns>
        T CreateInstance<T>(Type implType);
    }
}
