/*
 * Puts the configured token into the Authorization header of each request RestSharp authenticates,
 * replacing any value already there. A null client or request is skipped.
 */
using System;
using System.Threading.Tasks;
using Clients.EvoKitchen.Models;
using Serilog;
using RestSharp;
using RestSharp.Authenticators;

namespace Clients.EvoKitchen.Base;

public class Authenticator : IAuthenticator
{
    private const string AuthHeaderName = "Authorization";
    private readonly ILogger _logger;
    private readonly EvoKitchenConfig _config;

    public Authenticator(EvoKitchenConfig config, ILogger logger)
    {
        _logger = logger;
        _config = config;
    }
    
    public ValueTask Authenticate(RestClient client, RestRequest request)
    {
        if (client == null || request == null) return default;
        
        try
        {
            request.AddOrUpdateHeader(AuthHeaderName, _config.Token);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, ex.Message);

            return default;
        }

        return default;
    }

}
