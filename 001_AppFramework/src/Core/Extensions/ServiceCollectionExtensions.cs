/*
 * Registers the framework core services in a dependency injection container with one call. It adds
 * optional options, the authentication, address and web service executor types, and two named
 * HttpClients with a retry policy and a logging handler. It also adds the object stores and a
 * singleton base address store. GetHttpRetryPolicy is called once per client, so each client gets
 * its own policy instance.
 */
using AppFramework.Core.Constants;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Persistence;
using AppFramework.Core.WebServices.ServiceExecutor;
using AppFramework.Core.WebServices.Authentication;
using AppFramework.Core.WebServices.HttpHandlers;
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Environment;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Polly.Extensions.Http;

namespace AppFramework.Core.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers application services including webservices execution.
    /// </summary>
    /// <returns>The app framework core services service collection.</returns>
    /// <param name="serviceCollection">Service collection.</param>
    /// <param name="configureOptions">Configure options.</param>
    public static IServiceCollection UseAppFrameworkCoreServices(this IServiceCollection serviceCollection, Action<AppFrameworkOptions>? configureOptions = null)
    {
        // When no callback is given, no configuration for AppFrameworkOptions is added here.
        if (configureOptions != null)
        {
            serviceCollection.Configure(configureOptions);
        }

        // AddHttpMessageHandler<LogHandler> resolves the handler from the container, so it must be
        // registered. It is transient because each handler pipeline needs its own instance.
        serviceCollection.AddTransient<LogHandler>();

        // Webservice Access

        serviceCollection.AddTransient<IAuthenticationService, AuthenticationService>();
        serviceCollection.AddTransient<IBaseAddressProvider, BaseAddressProvider>();
        serviceCollection.AddTransient<IIPAddressProvider, IPAddressProvider>();
        serviceCollection.AddTransient<IServiceExecutor, WebServiceExecutor>();

        // The policy handler is added before LogHandler, so it sits outside LogHandler and every
        // retry attempt passes through LogHandler again.
        serviceCollection.AddHttpClient(WSConstants.AnonymousHttpClient).AddPolicyHandler(GetHttpRetryPolicy())
            .AddHttpMessageHandler<LogHandler>();

        serviceCollection.AddHttpClient(WSConstants.AuthenticatedHttpClient).AddPolicyHandler(GetHttpRetryPolicy())
            .AddHttpMessageHandler<LogHandler>();


        // Storage

        serviceCollection.AddTransient<IPersistentObjectStore, PersistentObjectStore>();
        // Both object stores are transient, so each consumer receives a new store instance.
        serviceCollection.AddTransient<ICacheObjectStore, CacheObjectStore>();

        // Environment

        serviceCollection.AddSingleton<IBaseAddressStore, BaseAddressStore>();

        // The same collection is returned so that registration calls can be chained.
        return serviceCollection;
    }

    // http://www.thepollyproject.org/2018/03/06/polly-using-httpclientfactory-with-polly-to-transparently-retry-http-requests/
    /// <summary>
    /// Setup the Polly Policy to be used in the application.
    /// </summary>
    /// <returns>The http retry policy.</returns>
    static IAsyncPolicy<HttpResponseMessage> GetHttpRetryPolicy()
    {
        // HandleTransientHttpError matches HttpRequestException, 5xx and 408 responses. With a
        // retry count of 1 and a 2 second wait, a failing request is sent at most twice, about two
        // seconds apart, and the second result is returned.
        return HttpPolicyExtensions.HandleTransientHttpError()
                .WaitAndRetryAsync(1, retryAttempt => TimeSpan.FromSeconds(2));
    }
}
