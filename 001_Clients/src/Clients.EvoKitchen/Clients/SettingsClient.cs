/*
 * Fetches plugin settings with a GET request and types the response as SettingsData.
 */
using System;
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Response;
using LazyCache;
using RestSharp;
using Serilog;
using Clients.General.Extensions;

namespace Clients.EvoKitchen.Clients;

public class SettingsClient : BaseClient, ISettingsClient
{
    private const string UriPathApi = "api/v1/plugins/settings";

    public SettingsClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default) : base(evoKitchenConfig, logger, appCache) { }

    /// <summary>
    /// Returns the typed response from the Execute extension. If an exception is thrown, it is
    /// logged and the method falls through to return null, so callers must handle a null response.
    /// </summary>
    public RestResponse<SettingsData> GetSettings()
    {
        try
        {
            var request = new RestRequest
            {
                Resource = UriPathApi,
                Method = Method.Get
            };

            return RestClient.Execute<SettingsData>(request, Logger);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
        }

        return default;
    }
}
