/*
 * Builds the RestSharp client shared by every EvoKitchen client. The base URL comes from the
 * config's Server, each request passes through an Authenticator built from the config and logger,
 * and bodies use Newtonsoft JSON.
 */
using System;
using System.Net;
using Clients.EvoKitchen.Models;
using LazyCache;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;

namespace Clients.EvoKitchen.Base;

public abstract class BaseClient
{
    public RestClient RestClient { get; set; }
    
    public EvoKitchenConfig EvoKitchenConfig { get; private set; }
    
    public ILogger Logger { get; private set; }

    public IAppCache AppCache { get; private set; }
    
    protected BaseClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default)
    {
        EvoKitchenConfig = evoKitchenConfig;
        Logger = logger;

        // A null cache is replaced by a new CachingService, so AppCache is never null after
        // construction.
        AppCache = appCache ?? new CachingService();
        // This is a process-wide static setting, and it is set again on every construction.
        ServicePointManager.UseNagleAlgorithm = false;
        
        // The timeout is 20 seconds, or 20000 ms. Server must be an absolute URI, or new Uri
        // throws.
        var options = new RestClientOptions
        {
            BaseUrl = new Uri(EvoKitchenConfig.Server),
            MaxTimeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds,
            FollowRedirects = true,
            MaxRedirects = 1,
            ThrowOnDeserializationError = false,
            Expect100Continue = true
        };
        
        RestClient = new RestClient(options)
        {
            Authenticator = new Authenticator(evoKitchenConfig, Logger)
        }; 
        
        RestClient.UseNewtonsoftJson();
    }
}
