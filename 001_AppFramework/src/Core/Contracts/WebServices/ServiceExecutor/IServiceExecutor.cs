/*
 * Issues GET, POST and DELETE calls to relative URLs with a service token, returning either the
 * raw response text or a deserialized typed result. A matching anonymous set takes full URLs and
 * no token and returns text only. Request bodies are generic, and separate overloads cover calls
 * that send no body.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.ServiceExecutor;

public interface IServiceExecutor
{
    Task<string> GetAsync(string relativeUrl, ServiceToken serviceToken);

    Task<string> PostAsync<TRequestBody>(string relativeUrl, TRequestBody body, ServiceToken serviceToken);
    Task<string> PostAsync(string relativeUrl, ServiceToken serviceToken);
    Task<string> DeleteAsync<TRequestBody>(string relativeUrl, TRequestBody body, ServiceToken serviceToken);

    Task<string> DeleteAsync(string relativeUrl, ServiceToken serviceToken);

    Task<T> GetAsync<T>(string relativeUrl, ServiceToken serviceToken);
    /// <summary>
    /// Same signature as GetAsync&lt;T&gt;; only the name marks a separate date-time converter
    /// path.
    /// </summary>
    Task<T> GetAsyncDateTimeConverter<T>(string relativeUrl, ServiceToken serviceToken);

    Task<TResponse> PostAsync<TRequestBody, TResponse>(string relativeUrl, TRequestBody body,
        ServiceToken serviceToken);

    Task<TResponse> PostAsync<TResponse>(string relativeUrl, ServiceToken serviceToken);

    Task<string> GetAnonymousAsync(string url);
    Task<string> PostAnonymousAsync<TRequestBody>(string url, TRequestBody body);
    Task<string> PostAnonymousAsync(string url);
    Task<string> DeleteAnonymousAsync<TRequestBody>(string url, TRequestBody body);
    Task<string> DeleteAnonymousAsync(string url);
}
