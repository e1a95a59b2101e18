/*
 * Wraps RestSharp's synchronous Execute so that a response that is not successful is logged as a
 * Serilog error, with its error message or else its body, and is still returned. SafeExecute also
 * logs a thrown exception and returns null.
 */
using System;
using RestSharp;
using Serilog;

namespace Clients.General.Extensions;

public static class RestClientExtensions
{
    public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger)
    {
        return LogFailure(client.Execute(request), logger);
    }

    public static RestResponse<T> Execute<T>(this RestClient client, RestRequest request, ILogger logger)
    {
        return LogFailure(client.Execute<T>(request), logger);
    }

    public static RestResponse<T> SafeExecute<T>(this RestClient client, RestRequest request, ILogger logger)
    {
        try
        {
            // Passing the logger selects the Execute<T> overload above, so failed responses are
            // logged there and not again here.
            return client.Execute<T>(request, logger);
        }
        catch (Exception ex)
        {
            logger.Error(ex, "Запрос {Resource} не выполнен: {Message}", request.Resource, ex.Message);
            // RestResponse<T> is a class, so the caller gets null and must check for it.
            return default;
        }
    }

    private static TResponse LogFailure<TResponse>(TResponse response, ILogger logger) where TResponse : RestResponse
    {
        if (!response.IsSuccessful)
        {
            logger.Error(response.ErrorException, "Запрос {Resource} не выполнен: {StatusCode} {Message}",
                response.Request?.Resource, response.StatusCode, response.ErrorMessage ?? response.Content);
        }

        return response;
    }
}
