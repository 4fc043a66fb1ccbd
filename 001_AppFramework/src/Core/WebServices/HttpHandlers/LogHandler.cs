/*
 * Sits in the HttpClient pipeline as a DelegatingHandler. It times each request through the inner
 * handlers and writes one Serilog Information event, tagged HttpTransaction on completion or
 * FailedHttpTransaction when an exception escapes, and then rethrows the exception. Request and
 * response details are attached as context properties through the Add* helpers. Bodies are read
 * and logged only when the ServiceToken stored in the request options has EnableEnhancedLogging
 * set. The executor stores that option only for authenticated requests, so its anonymous calls
 * never log bodies here.
 */
using System.Diagnostics;
using Serilog;
using AppFramework.Core.Constants;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Logging;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.WebServices.HttpHandlers;

public class LogHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
    {
        // Extract Services from requestMessage
        requestMessage.Options.TryGetValue(new HttpRequestOptionsKey<ServiceToken>("ServiceToken"), out var serviceToken);
        // A missing ServiceToken option leaves serviceToken null, so enhanced logging is off.
        var isEnableEnhancedLogging = serviceToken?.EnableEnhancedLogging ?? false;

        // Handle Http Request / Response with Stop Watch Timer
        Stopwatch? stopwatch = null;
        // Declared outside the try so the catch can see it. It is non-null there only when the
        // exception came after base.SendAsync, for example from TrackHttpEventAsync, and the
        // failed event then includes the status.
        HttpResponseMessage? responseMessage = null;

        try
        {
            stopwatch = Stopwatch.StartNew();
            responseMessage = await base.SendAsync(requestMessage, cancellationToken);
            stopwatch.Stop();

            var elapsedMilliseconds = stopwatch.ElapsedMilliseconds;

            await TrackHttpEventAsync(requestMessage, responseMessage, elapsedMilliseconds, isEnableEnhancedLogging);

            return responseMessage;
        }
        catch (Exception ex)
        {
            stopwatch?.Stop();
            // Falls back to 0 when no stopwatch was created.
            var elapsedMilliseconds = stopwatch?.ElapsedMilliseconds ?? 0;

            await TrackFailedHttpEvent(ex, requestMessage, responseMessage, elapsedMilliseconds, isEnableEnhancedLogging);

            // The bare throw keeps the original stack trace after logging.
            throw;
        }
    }

    private async Task TrackHttpEventAsync(HttpRequestMessage requestMessage, HttpResponseMessage responseMessage, long elapsedMilliseconds, bool isEnableEnhancedLogging)
    {
        // Handle logger:
        var logger = Log.Logger.AppEvent(AppEvent.HttpTransaction);
        logger = logger.ForContext("ElapsedMilliseconds", elapsedMilliseconds);
        logger = await AddRequestMessage(requestMessage, isEnableEnhancedLogging, logger);
        logger = await AddResponseMessage(responseMessage, isEnableEnhancedLogging, logger);
        // The template takes no arguments; each placeholder names a property added through
        // ForContext above. ElapsedMilliseconds is rendered as a bare number.
        logger.Information("{HttpMethod} {AbsolutePath} executed with status code {StatusCode} in {ElapsedMilliseconds}");
    }

    private async Task TrackFailedHttpEvent(Exception exception, HttpRequestMessage requestMessage, HttpResponseMessage? responseMessage, long elapsedMilliseconds, bool isEnableEnhancedLogging)
    {
        // Handle logger:
        var logger = Log.Logger.AppEvent(AppEvent.FailedHttpTransaction);
        logger = logger.ForContext("ElapsedMilliseconds", elapsedMilliseconds);
        logger = await AddRequestMessage(requestMessage, isEnableEnhancedLogging, logger);

        if (responseMessage is not null)
        {
            logger = await AddResponseMessage(responseMessage, isEnableEnhancedLogging, logger);
        }

        // The exception is attached as a JSON string property rather than passed to Serilog as an
        // exception. The event stays at Information level.
        var serializableException = new SerializableException(exception);
        var serializedException = Newtonsoft.Json.JsonConvert.SerializeObject(serializableException);
        logger = logger.ForContext("Exception", serializedException);

        if (responseMessage is not null)
        {
            logger.Information("{HttpMethod} {AbsolutePath} failed with status code {StatusCode} in {ElapsedMilliseconds}");
        }
        else
        {
            // No response exists, so this template leaves out StatusCode.
            logger.Information("{HttpMethod} {AbsolutePath} failed in {ElapsedMilliseconds}");
        }
    }

    private async Task<ILogger> AddRequestMessage(HttpRequestMessage requestMessage, bool isEnableEnhancedLogging, ILogger logger)
    {
        // Handle request message
        if (requestMessage.RequestUri != null)
        {
            // These three properties are skipped when RequestUri is null.
            logger = logger.ForContext("AbsoluteUri", requestMessage.RequestUri.AbsoluteUri);
            logger = logger.ForContext("Host", requestMessage.RequestUri.Host);
            logger = logger.ForContext("AbsolutePath", requestMessage.RequestUri.AbsolutePath);
        }
        logger = logger.ForContext("HttpMethod", requestMessage.Method.ToString());

        if (requestMessage.Content is not null)
        {
            if (isEnableEnhancedLogging)
            {
                // The request has already been sent when this reads its content for logging.
                var content = await requestMessage.Content.ReadAsStringAsync();
                logger = logger.ForContext("HttpRequestContent", content);
            }

        }

        return logger;
    }

    private async Task<ILogger> AddResponseMessage(HttpResponseMessage responseMessage, bool isEnableEnhancedLogging, ILogger logger)
    {
        // Handle response message
        logger = logger.ForContext("IsSuccessStatusCode", responseMessage.IsSuccessStatusCode);
        // Cast to int so the numeric code is logged, for example 404 rather than NotFound.
        logger = logger.ForContext("StatusCode", (int)responseMessage.StatusCode);
        if (responseMessage.ReasonPhrase != null)
        {
            logger = logger.ForContext("ReasonPhrase", responseMessage.ReasonPhrase);
        }
        if (isEnableEnhancedLogging)
        {
            // The full response body is read into the log, whatever its size.
            var content = await responseMessage.Content.ReadAsStringAsync();
            logger = logger.ForContext("HttpResponseContent", content);
        }
        return logger;
    }
}
