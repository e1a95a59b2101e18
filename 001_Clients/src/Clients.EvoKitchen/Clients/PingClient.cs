/*
 * Posts an empty request to the ping endpoint.
 */
using System;
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using LazyCache;
using RestSharp;
using Serilog;
using Clients.General.Extensions;

namespace Clients.EvoKitchen.Clients;

public class PingClient : BaseClient, IPingClient
{
    private const string UriPathApi = "api/v1/plugins/ping";

    public PingClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default) : base(evoKitchenConfig, logger, appCache) { }

    /// <summary>
    /// The response is ignored and exceptions are only logged, so callers cannot see a failed ping.
    /// </summary>
    public void SendPing()
    {
        try
        {
            var request = new RestRequest
            {
                Resource = UriPathApi,
                Method = Method.Post
            };

            RestClient.Execute(request, Logger);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
        }
    }
}
