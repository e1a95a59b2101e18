/*
 * Pushes menu categories and menu items to the server as PUT requests whose bodies are strings the
 * caller has already built. Both methods build the request the same way and pass it to
 * SafeExecute. They discard its result, so callers get no status back.
 */
using System;
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Response;
using LazyCache;
using RestSharp;
using Serilog;
using Clients.General.Extensions;

namespace Clients.EvoKitchen.Clients;

internal class NomenclatureClient : BaseClient
{
    private const string UriPathApiCategories = "api/v1/plugins/menu/categories";
    private const string UriPathApiItems = "api/v1/plugins/menu/items";
    
    public NomenclatureClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default) : base(evoKitchenConfig, logger, appCache) { }
    
    /// <summary>
    /// Any exception while building or sending the request is logged with its message and
    /// swallowed, never rethrown, so a failed upload cannot be detected here.
    /// </summary>
    public void SendCategories(string categories)
    {
        try
        {
            var request = new RestRequest
            {
                Resource = UriPathApiCategories,
                Method = Method.Put
            }.AddBody(categories);

            RestClient.SafeExecute<SettingsData>(request, Logger);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Works the same way as SendCategories and differs only in the resource path.
    /// </summary>
    public void SendItems(string items)
    {
        try
        {
            var request = new RestRequest
            {
                Resource = UriPathApiItems,
                Method = Method.Put
            }.AddBody(items);

            RestClient.SafeExecute<SettingsData>(request, Logger);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
        }
    }
}
