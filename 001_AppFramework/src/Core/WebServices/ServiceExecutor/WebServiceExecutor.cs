using System.Net.Http.Headers;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.Extensions;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AppFramework.Core.WebServices.ServiceExecutor;

/// <summary>
/// Sends requests through named HttpClients from the factory: "Authenticated_Client" for calls
/// built from a ServiceToken, "Anonymous_Client" for absolute URLs with no token. Every method
/// throws HttpRequestException on a non-success status and returns the body as a string, or
/// deserialized with Newtonsoft.Json.
/// </summary>
public class WebServiceExecutor : IServiceExecutor
{
    private readonly IHttpClientFactory _httpClientFactory;

    public WebServiceExecutor(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public async Task<string> GetAsync(string relativeUrl, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Get, relativeUrl, serviceToken);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> PostAsync<TRequestBody>(string relativeUrl, TRequestBody body, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Post, relativeUrl, serviceToken);

        // The serialized body is null when body is null, so the request carries the text "null"
        // rather than an empty body.
        string jsonBody = JsonConvert.SerializeObject(body);
        httpRequestMessage.Content = new StringContent(jsonBody);
        httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> PostAsync(string relativeUrl, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Post, relativeUrl, serviceToken);

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> DeleteAsync<TRequestBody>(string relativeUrl, TRequestBody body, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Delete, relativeUrl, serviceToken);

        string jsonBody = JsonConvert.SerializeObject(body);
        httpRequestMessage.Content = new StringContent(jsonBody);
        httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> DeleteAsync(string relativeUrl, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Delete, relativeUrl, serviceToken);

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<T> GetAsync<T>(string relativeUrl, ServiceToken serviceToken)
    {
        // CreateClient with "Authenticated_Client" name - 
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");

        // Some method params given, created HttpRequestMessage, including MCAS automated header amendments and base Url setup
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Get, relativeUrl, serviceToken);

        // AuthenticatedHttpClient executes request
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  get the content of the response.
        var responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

        //  Converts the response body from JSON to the typed object
        var deserializedResult = JsonConvert.DeserializeObject<T>(responseContent);

        //  Return the strongly typed object
        return deserializedResult;
    }

    /// <summary>
    /// Only use this overload when the response dates come as "dd/MM/yyyy". With this converter, an
    /// ISO date string in the response is not parsed in the default format.
    /// </summary>
    public async Task<T> GetAsyncDateTimeConverter<T>(string relativeUrl, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Get, relativeUrl, serviceToken);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  get the content of the response.
        var responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

        //  Converts the response body from JSON to the typed object
        var deserializedResult = JsonConvert.DeserializeObject<T>(responseContent, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });

        //  Return the strongly typed object
        return deserializedResult;
    }

    public async Task<TResponse> PostAsync<TResponse>(string relativeUrl, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Post, relativeUrl, serviceToken);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  get the content of the response.
        var responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

        //  Converts the response body from JSON to the typed object
        var deserializedResult = JsonConvert.DeserializeObject<TResponse>(responseContent);

        //  Return the strongly typed object
        return deserializedResult;
    }

    public async Task<TResponse> PostAsync<TRequestBody, TResponse>(string relativeUrl, TRequestBody content, ServiceToken serviceToken)
    {
        var httpClient = _httpClientFactory.CreateClient("Authenticated_Client");
        var httpRequestMessage = CreateHttpRequestMessage(HttpMethod.Post, relativeUrl, serviceToken);

        string jsonBody = JsonConvert.SerializeObject(content);
        httpRequestMessage.Content = new StringContent(jsonBody);
        httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  get the content of the response.
        var responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

        //  Converts the response body from JSON to the typed object
        var deserializedResult = JsonConvert.DeserializeObject<TResponse>(responseContent);

        //  Return the strongly typed object
        return deserializedResult;
    }

    /// <summary>
    /// The url must be absolute. The anonymous paths send no token and add no base address or
    /// headers.
    /// </summary>
    public async Task<string> GetAnonymousAsync(string url)
    {
        var httpClient = _httpClientFactory.CreateClient("Anonymous_Client");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, url);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> PostAnonymousAsync<TRequestBody>(string url, TRequestBody body)
    {
        var httpClient = _httpClientFactory.CreateClient("Anonymous_Client");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, url);

        // The runtime type check decides the encoding: a FormUrlEncodedContent body is sent as
        // form fields, and anything else is serialized to JSON. The cast through object is needed
        // because TRequestBody is an open generic type.
        if (body is FormUrlEncodedContent)
        {
            httpRequestMessage.Content = (FormUrlEncodedContent)(object)body;
            httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
        else
        {
            string jsonBody = JsonConvert.SerializeObject(body);
            httpRequestMessage.Content = new StringContent(jsonBody);
            // Only the JSON body is labelled as JSON; form content keeps its form-urlencoded type.
            httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> PostAnonymousAsync(string url)
    {
        var httpClient = _httpClientFactory.CreateClient("Anonymous_Client");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, url);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> DeleteAnonymousAsync<TRequestBody>(string url, TRequestBody body)
    {
        var httpClient = _httpClientFactory.CreateClient("Anonymous_Client");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Delete, url);

        string jsonBody = JsonConvert.SerializeObject(body);
        httpRequestMessage.Content = new StringContent(jsonBody);
        httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }

    public async Task<string> DeleteAnonymousAsync(string url)
    {
        var httpClient = _httpClientFactory.CreateClient("Anonymous_Client");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Delete, url);
        var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

        //  throws an HTTPRequestException if the response is NOT a success
        httpResponseMessage.EnsureSuccessStatusCode();

        //  return the result as a string
        string result = await httpResponseMessage.Content.ReadAsStringAsync();
        return result;
    }


    //
    // Shared Method Helpers
    //

    private HttpRequestMessage CreateHttpRequestMessage(HttpMethod httpMethod, string relativeUrl, ServiceToken serviceToken)
    {
        // Ensure trailing / in base adddress:
        string baseAddress = serviceToken.AccessToken.BaseUrl;
        if (!baseAddress.EndsWith("/"))
        {
            baseAddress += "/";
        }

        var httpRequestMessage = new HttpRequestMessage(httpMethod, baseAddress + relativeUrl);

        //  New enhancement where BaseUrl and UserType is embedded in the service token, used by Authenticated_Client
        if (serviceToken.AccessToken.UserType == UserType.MCAS)
        {
            // LinkedUser is dereferenced only for MCAS tokens, so an MCAS ServiceToken must carry
            // a non-null LinkedUser or this line throws NullReferenceException.
            httpRequestMessage.Headers.Add("ContactID", serviceToken.LinkedUser.UserId.ToString());
            httpRequestMessage.Headers.Add("SchoolID", serviceToken.LinkedUser.SchoolId.ToString());

            // Handlers further down the pipeline can read the linked user from the request options
            // under the key "LinkedUser". The key string and type must match on both sides, or the
            // lookup silently finds nothing.
            httpRequestMessage.Options.Set(new HttpRequestOptionsKey<LinkedUser>("LinkedUser"), serviceToken.LinkedUser);
        }

        // Only MCAS and VLE get a ProxyType header. Any other UserType is sent without one.
        switch (serviceToken.AccessToken.UserType)
        {
            case UserType.MCAS:
                httpRequestMessage.Headers.Add("ProxyType", "mcas");
                break;
            case UserType.VLE:
                httpRequestMessage.Headers.Add("ProxyType", "VLE");
                break;
        }

        //  Pass the service token along to the handlers for logging.
        httpRequestMessage.Options.Set(new HttpRequestOptionsKey<ServiceToken>("ServiceToken"), serviceToken);

        //  Add the authorization header
        httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", serviceToken.AccessToken.Token);

        return httpRequestMessage;
    }
}
